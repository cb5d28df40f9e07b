/*
 * Makes company subdomains unique by capping Subdomain at 255 characters and adding the unique
 * index UQ_Subdomain.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UniqueSubdomain : DbMigration
    {
        public override void Up()
        {
            // Up fails if existing companies share a subdomain, because the unique index cannot be
            // built over duplicates.
            AlterColumn("dbo.Companies", "Subdomain", c => c.String(nullable: true, maxLength: 255));
            CreateIndex("dbo.Companies", "Subdomain", unique: true, name: "UQ_Subdomain");
        }
        
        public override void Down()
        {
            // The index is removed before the column returns to an unbounded string, which
            // reverses Up.
            DropIndex("dbo.Companies", "UQ_Subdomain");
            AlterColumn("dbo.Companies", "Subdomain", c => c.String());
        }
    }
}
