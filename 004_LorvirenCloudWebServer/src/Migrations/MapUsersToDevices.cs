namespace Lorviren.Cloud.Web.Server.Migrations {
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class MapUsersToDevices : DbMigration {
        public override void Up() {
        }
        
        public override void Down() {
        }
    }
}
