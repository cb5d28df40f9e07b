namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Resources;

    /// <summary>
    /// Defines the <see cref="SupportServers" />.
    /// </summary>
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class SupportServers : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Lorviren.Cloud.Web.Server.Migrations.SupportServers));

        /// <summary>
        /// Updates the database to the next version.
        /// </summary>
        public override void Up()
        {
            this.CreateTable(
                "dbo.SupportServers",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ServerName = c.String(nullable: false),
                        FriendlyName = c.String(nullable: false),
                        Port = c.Int(nullable: false),
                        CompanyId = c.Int(),
                        ProtocolId = c.String(nullable: false),
                        CreatedOn = c.DateTime(precision: 0),
                        CreatedById = c.String(nullable: false),
                        UpdatedOn = c.DateTime(precision: 0),
                        WantsRecording = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Companies", t => t.CompanyId)
                .Index(t => t.CompanyId);

        }

        /// <summary>
        /// Rolls back the database to the previous version.
        /// </summary>
        public override void Down()
        {
            this.DropForeignKey("dbo.SupportServers", "CompanyId", "dbo.Companies");
            this.DropIndex("dbo.SupportServers", new[] { "CompanyId" });
            this.DropTable("dbo.SupportServers");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201608262255028_SupportServers"; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return this.Resources.GetString("Target"); }
        }
    }
}
