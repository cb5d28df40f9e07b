/*
 * Lets a device point to one pinned session through a nullable, indexed PinnedSessionId foreign
 * key to Sessions, and adds a nullable IsAvailableAdHoc flag.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DeviceSessions : DbMigration
    {
        public override void Up()
        {
            // Both columns are nullable, so existing device rows remain valid with null values.
            AddColumn("dbo.Devices", "PinnedSessionId", c => c.Int());
            AddColumn("dbo.Devices", "IsAvailableAdHoc", c => c.Boolean());
            CreateIndex("dbo.Devices", "PinnedSessionId");
            AddForeignKey("dbo.Devices", "PinnedSessionId", "dbo.Sessions", "Id");
        }
        
        public override void Down()
        {
            // The key and index reference PinnedSessionId, so they go before it, while
            // IsAvailableAdHoc has no dependents.
            DropForeignKey("dbo.Devices", "PinnedSessionId", "dbo.Sessions");
            DropIndex("dbo.Devices", new[] { "PinnedSessionId" });
            DropColumn("dbo.Devices", "IsAvailableAdHoc");
            DropColumn("dbo.Devices", "PinnedSessionId");
        }
    }
}
