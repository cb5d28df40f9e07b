namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class AddWaitingRoomConfigProperty : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddWaitingRoomConfigProperty));
        
        string IMigrationMetadata.Id {
            get { return "201510151805422_AddWaitingRoomConfigProperty"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            AddColumn("dbo.Companies", "ChatRemoteCanStartVideo", c => c.Boolean(nullable: false));
        }
        
        public override void Down() {
            DropColumn("dbo.Companies", "ChatRemoteCanStartVideo");
        }
    }
}
