/*
 * Entity Framework schema migration: Up adds a required integer Presence column to dbo.Users, and
 * Down removes it again.
 */
using System.Data.Entity.Migrations;

namespace Lorviren.Cloud.Web.Server.Migrations
{
    public partial class Presence : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Users", "Presence", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Users", "Presence");
        }
    }
}
