/*
 * Up adds nullable, non-Unicode FirstName, LastName and AcceptTerms text columns to ChatRequests;
 * Down drops them in reverse order.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ChatRequestAddNames : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ChatRequests", "FirstName", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "LastName", c => c.String(unicode: false));
            // AcceptTerms is stored as text, not as a boolean, and existing rows get null because
            // no default is given.
            AddColumn("dbo.ChatRequests", "AcceptTerms", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ChatRequests", "AcceptTerms");
            DropColumn("dbo.ChatRequests", "LastName");
            DropColumn("dbo.ChatRequests", "FirstName");
        }
    }
}
