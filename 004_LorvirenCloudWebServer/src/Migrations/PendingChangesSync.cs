/*
 * Migration whose Up and Down are empty, so applying or reverting it changes no table.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class PendingChangesSync : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
