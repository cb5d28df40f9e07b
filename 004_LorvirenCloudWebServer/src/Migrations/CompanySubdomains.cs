/*
 * Up adds a nullable, non-Unicode Subdomain column to Companies, which is null for existing rows
 * because no default is set; Down drops it.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CompanySubdomains : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Companies", "Subdomain", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Companies", "Subdomain");
        }
    }
}
