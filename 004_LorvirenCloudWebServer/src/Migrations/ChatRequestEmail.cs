/*
 * Adds a nullable non-Unicode Identifier string column to ChatRequests, and rolling back drops it
 * along with any stored values.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChatRequestEmail : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ChatRequests", "Identifier", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ChatRequests", "Identifier");
        }
    }
}
