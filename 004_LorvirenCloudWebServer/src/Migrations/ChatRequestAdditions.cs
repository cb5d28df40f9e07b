/*
 * Adds three non-Unicode string columns to ChatRequests for an identifier type, a workflow and
 * extra JSON, and Down drops them in reverse order.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChatRequestAdditions : DbMigration
    {
        public override void Up()
        {
            // Strings without a nullable flag are nullable, so existing rows get nulls.
            AddColumn("dbo.ChatRequests", "IdentifierType", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "Workflow", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "ExtraJson", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ChatRequests", "ExtraJson");
            DropColumn("dbo.ChatRequests", "Workflow");
            DropColumn("dbo.ChatRequests", "IdentifierType");
        }
    }
}
