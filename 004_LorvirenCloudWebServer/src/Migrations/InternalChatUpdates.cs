/*
 * Entity Framework schema migration: Up adds two required integer columns, User1 and User2, to
 * dbo.InternalChats, and Down drops them again in reverse order.
 */
using System.Data.Entity.Migrations;

namespace Lorviren.Cloud.Web.Server.Migrations
{
    public partial class InternalChatUpdates : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InternalChats", "User1", c => c.Int(nullable: false));
            AddColumn("dbo.InternalChats", "User2", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.InternalChats", "User2");
            DropColumn("dbo.InternalChats", "User1");
        }
    }
}
