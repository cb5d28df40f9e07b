/*
 * Adds six nullable non-Unicode string columns to the Hosts table, one per named module, and
 * removes them again on rollback.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddModuleNamesToHost : DbMigration
    {
        public override void Up()
        {
            // None of these columns has a default, so every existing Host row gets null in each
            // new column.
            AddColumn("dbo.Hosts", "CollageName", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "EVisitName", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "MyLorvirenName", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "InternalChatName", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "LookingGlassName", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "VitalsPlusName", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse order of Up, and any names stored in them are
            // lost.
            DropColumn("dbo.Hosts", "VitalsPlusName");
            DropColumn("dbo.Hosts", "LookingGlassName");
            DropColumn("dbo.Hosts", "InternalChatName");
            DropColumn("dbo.Hosts", "MyLorvirenName");
            DropColumn("dbo.Hosts", "EVisitName");
            DropColumn("dbo.Hosts", "CollageName");
        }
    }
}
