/*
 * Adds a nullable non-Unicode Name column to EVisitLinks, which Down removes again.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class EVisitLinkName : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.EVisitLinks", "Name", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            // Dropping the column discards any stored names.
            DropColumn("dbo.EVisitLinks", "Name");
        }
    }
}
