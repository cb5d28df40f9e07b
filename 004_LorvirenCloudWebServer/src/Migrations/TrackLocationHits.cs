namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class TrackLocationHits : DbMigration {
        public override void Up() {
            AddColumn("dbo.Locations", "Hits", c => c.Int(nullable: false));
            Sql("CREATE INDEX Locations_DeviceId ON Locations (DeviceId);");
        }
        
        public override void Down() {
            DropColumn("dbo.Locations", "Hits");
            Sql("DROP INDEX Locations_DeviceId ON Locations");
        }
    }
}
