/*
 * Adds a nullable InSession flag to Devices and restates IsAvailableAdHoc as a nullable boolean.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DevicesInSessions : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Devices", "InSession", c => c.Boolean());
            // This uses the same definition that DeviceSessions created, so the column keeps its
            // boolean type.
            AlterColumn("dbo.Devices", "IsAvailableAdHoc", c => c.Boolean());
        }
        
        public override void Down()
        {
            // DeviceSessions added the flag as nullable, so rolling back keeps it nullable.
            AlterColumn("dbo.Devices", "IsAvailableAdHoc", c => c.Boolean());
            // No index or key references InSession, so it can be dropped directly.
            DropColumn("dbo.Devices", "InSession");
        }
    }
}
