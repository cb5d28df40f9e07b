namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class LocationUpdates : DbMigration {
        public override void Up() {
            AddColumn("dbo.Locations", "UniqueDeviceId", c => c.String(unicode: false));
            AlterColumn("dbo.Locations", "Latitude", c => c.Decimal(nullable: false, precision: 18, scale: 6));
            AlterColumn("dbo.Locations", "Longitude", c => c.Decimal(nullable: false, precision: 18, scale: 6));
            DropColumn("dbo.Locations", "DeviceId");
        }
        
        public override void Down() {
            AddColumn("dbo.Locations", "DeviceId", c => c.Int(nullable: false));
            AlterColumn("dbo.Locations", "Longitude", c => c.Int(nullable: false));
            AlterColumn("dbo.Locations", "Latitude", c => c.Int(nullable: false));
            DropColumn("dbo.Locations", "UniqueDeviceId");
        }
    }
}
