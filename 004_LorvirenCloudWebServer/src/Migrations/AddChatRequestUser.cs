/*
 * Adds an indexed UserId column on ChatRequests that references Users, and Down reverses each
 * step.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddChatRequestUser : DbMigration
    {
        public override void Up()
        {
            // Int() is nullable by default, so existing chat requests keep a null UserId.
            AddColumn("dbo.ChatRequests", "UserId", c => c.Int());
            CreateIndex("dbo.ChatRequests", "UserId");
            AddForeignKey("dbo.ChatRequests", "UserId", "dbo.Users", "Id");
        }
        
        public override void Down()
        {
            // Dropping the foreign key first frees the column for removal.
            DropForeignKey("dbo.ChatRequests", "UserId", "dbo.Users");
            DropIndex("dbo.ChatRequests", new[] { "UserId" });
            DropColumn("dbo.ChatRequests", "UserId");
        }
    }
}
