namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class BackToDeviceID : DbMigration {
        public override void Up() {
            AddColumn("dbo.Locations", "DeviceId", c => c.Int(nullable: false));
            DropColumn("dbo.Locations", "UniqueDeviceId");
        }
        
        public override void Down() {
            AddColumn("dbo.Locations", "UniqueDeviceId", c => c.String(unicode: false));
            DropColumn("dbo.Locations", "DeviceId");
        }
    }
}
