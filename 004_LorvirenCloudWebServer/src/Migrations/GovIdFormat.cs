namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Resources;

    /// <summary>
    /// Defines the <see cref="GovIdFormat" />.
    /// </summary>
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class GovIdFormat : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Lorviren.Cloud.Web.Server.Migrations.GovIdFormat));

        /// <summary>
        /// Updates the database to the next version.
        /// </summary>
        public override void Up()
        {
            this.AddColumn("dbo.Companies", "GovIdFormat", (c => c.String(nullable: false)));
        }

        /// <summary>
        /// Rolls back the database to the previous version.
        /// </summary>
        public override void Down()
        {
            this.DropColumn("dbo.Companies", "GovIdFormat");
        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201608221800509_GovIdFormat"; }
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
