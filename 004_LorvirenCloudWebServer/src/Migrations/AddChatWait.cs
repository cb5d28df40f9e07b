/*
 * Up adds non-Unicode ChatWaitSection and LogoUrl text columns to Companies, and Down drops them
 * in reverse order.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddChatWait : DbMigration
    {
        public override void Up()
        {
            // The empty-string default gives existing rows "" rather than null, and LogoUrl below
            // does the same.
            AddColumn("dbo.Companies", "ChatWaitSection", c => c.String(unicode: false, defaultValue: ""));
            AddColumn("dbo.Companies", "LogoUrl", c => c.String(unicode: false, defaultValue: ""));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Companies", "LogoUrl");
            DropColumn("dbo.Companies", "ChatWaitSection");
        }
    }
}
