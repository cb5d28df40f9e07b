namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Resources;

    /// <summary>
    /// Defines the <see cref="qq" />.
    /// </summary>
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class qq : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Lorviren.Cloud.Web.Server.Migrations.qq));

        /// <summary>
        /// Updates the database to the next version.
        /// </summary>
        public override void Up()
        {

        }

        /// <summary>
        /// Rolls back the database to the previous version.
        /// </summary>
        public override void Down()
        {

        }

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201701042048084_qq"; }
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
