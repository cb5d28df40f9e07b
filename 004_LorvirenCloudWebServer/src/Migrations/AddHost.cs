namespace Lorviren.Cloud.Web.Server.Migrations {
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed class AddHost : DbMigration, IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddHost));
        
        string IMigrationMetadata.Id {
            get { return "201512101822573_AddHost"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up() {
            CreateTable(
                "dbo.Hosts",
                c => new {
                    Id = c.Int(nullable: false, identity: true),
                    Name = c.String(unicode: false),
                    LogoUrl = c.String(unicode: false),
                    WelcomeMessage = c.String(unicode: false),
                    FooterText = c.String(unicode: false),
                    BackgroundColor = c.String(unicode: false),
                    ImageColor = c.String(unicode: false),
                    TextColor = c.String(unicode: false),
                    CustomCss = c.String(unicode: false),
                    CreateDate = c.DateTime(precision: 0),
                    CreatedBy = c.String(unicode: false),
                    DateLastModified = c.DateTime(precision: 0),
                    DeletePending = c.Boolean(nullable: false),
                })
                .PrimaryKey(t => t.Id);
            
            AddColumn("dbo.Companies", "HostId", c => c.Int());
            CreateIndex("dbo.Companies", "HostId");
            AddForeignKey("dbo.Companies", "HostId", "dbo.Hosts", "Id");
        }
        
        public override void Down() {
            DropForeignKey("dbo.Companies", "HostId", "dbo.Hosts");
            DropIndex("dbo.Companies", new[] { "HostId" });
            DropColumn("dbo.Companies", "HostId");
            DropTable("dbo.Hosts");
        }
    }
}
