/*
 * Up and Down are both empty, so applying or reverting this migration changes no schema.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class MiscStuff : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
