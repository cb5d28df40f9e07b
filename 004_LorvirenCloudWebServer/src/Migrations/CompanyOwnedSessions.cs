/*
 * Gives each session an optional owning company through a nullable, indexed CompanyId foreign key
 * to Companies.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class CompanyOwnedSessions : DbMigration
    {
        public override void Up()
        {
            // Existing sessions get null here, which the foreign key accepts.
            AddColumn("dbo.Sessions", "CompanyId", c => c.Int());
            CreateIndex("dbo.Sessions", "CompanyId");
            AddForeignKey("dbo.Sessions", "CompanyId", "dbo.Companies", "Id");
        }
        
        public override void Down()
        {
            // Down reverses Up: the key goes first, then the index, then the column they
            // reference.
            DropForeignKey("dbo.Sessions", "CompanyId", "dbo.Companies");
            DropIndex("dbo.Sessions", new[] { "CompanyId" });
            DropColumn("dbo.Sessions", "CompanyId");
        }
    }
}
