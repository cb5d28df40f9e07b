namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class CompanyOwnedDevices : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(CompanyOwnedDevices));
        
        string IMigrationMetadata.Id {
            get { return "201512072012014_CompanyOwnedDevices"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            AddColumn("dbo.Devices", "CompanyId", c => c.Int());
            CreateIndex("dbo.Devices", "CompanyId");
            AddForeignKey("dbo.Devices", "CompanyId", "dbo.Companies", "Id");
        }
        
        public override void Down() {
            DropForeignKey("dbo.Devices", "CompanyId", "dbo.Companies");
            DropIndex("dbo.Devices", new[] { "CompanyId" });
            DropColumn("dbo.Devices", "CompanyId");
        }
    }
}
