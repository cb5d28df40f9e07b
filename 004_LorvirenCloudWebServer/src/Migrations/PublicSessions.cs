namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class PublicSessions : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PublicSessions));
        
        string IMigrationMetadata.Id {
            get { return "201510232113047_PublicSessions"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            AddColumn("dbo.Sessions", "Public", c => c.Boolean(nullable: false));
            Sql("UPDATE Sessions SET Public = 1 WHERE Pinned = 1");
        }
        
        public override void Down() {
            DropColumn("dbo.Sessions", "Public");
        }
    }
}
