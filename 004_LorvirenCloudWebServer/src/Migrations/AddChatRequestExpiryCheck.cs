namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class AddChatRequestExpiryCheck : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddChatRequestExpiryCheck));
        
        string IMigrationMetadata.Id {
            get { return "201510142328149_AddChatRequestExpiryCheck"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            AddColumn("dbo.ChatRequests", "ExpireAt", c => c.DateTime(precision: 0));
            DropColumn("dbo.Locations", "Direction");
        }
        
        public override void Down() {
            AddColumn("dbo.Locations", "Direction", c => c.Int());
            DropColumn("dbo.ChatRequests", "ExpireAt");
        }
    }
}
