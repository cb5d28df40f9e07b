/*
 * Gives each chat request an optional company through a nullable, indexed CompanyId foreign key to
 * Companies.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class CompanyOwnedChatRequest : DbMigration
    {
        public override void Up()
        {
            // The column must exist before the index and key that name it, and existing rows start
            // as null.
            AddColumn("dbo.ChatRequests", "CompanyId", c => c.Int());
            CreateIndex("dbo.ChatRequests", "CompanyId");
            AddForeignKey("dbo.ChatRequests", "CompanyId", "dbo.Companies", "Id");
        }
        
        public override void Down()
        {
            // The key and index depend on the column, so they are removed first.
            DropForeignKey("dbo.ChatRequests", "CompanyId", "dbo.Companies");
            DropIndex("dbo.ChatRequests", new[] { "CompanyId" });
            DropColumn("dbo.ChatRequests", "CompanyId");
        }
    }
}
