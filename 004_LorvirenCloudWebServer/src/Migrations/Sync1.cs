namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class Sync1 : DbMigration {
        public override void Up() {
            CreateTable(
                    "dbo.Locations",
                    c => new
                        {
                            Id = c.Int(nullable: false, identity: true),
                            DeviceId = c.Int(nullable: false),
                            Latitude = c.Int(nullable: false),
                            Longitude = c.Int(nullable: false),
                            Floor = c.Int(nullable: false),
                            Direction = c.Int(),
                            Accuracy = c.String(unicode: false),
                            Distance = c.String(unicode: false),
                            Date = c.DateTime(precision: 0),
                            Type = c.String(unicode: false),
                            DateAdded = c.DateTime(precision: 0),
                            Ambiguous = c.Boolean(nullable: false),
                        })
                .PrimaryKey(t => t.Id);
            
            AddColumn("dbo.Devices", "UniqueId", c => c.String(unicode: false));
            AddColumn("dbo.Devices", "LocationId", c => c.Int());
            AddColumn("dbo.Devices", "Presence", c => c.Int(nullable: false));
            CreateIndex("dbo.Devices", "LocationId");
            AddForeignKey("dbo.Devices", "LocationId", "dbo.Locations", "Id");
        }
        
        public override void Down() {
            DropForeignKey("dbo.Devices", "LocationId", "dbo.Locations");
            DropIndex("dbo.Devices", new[] { "LocationId" });
            DropColumn("dbo.Devices", "Presence");
            DropColumn("dbo.Devices", "LocationId");
            DropColumn("dbo.Devices", "UniqueId");
            DropTable("dbo.Locations");
        }
    }
}
