namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DevicesInSessions : DbMigration
    {
        /// <summary>
        /// Makes IsAvailableAdHoc nullable and adds a nullable InSession flag.
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.Devices", "InSession", c => c.Boolean());
            AlterColumn("dbo.Devices", "IsAvailableAdHoc", c => c.Boolean());
        }
        
        public override void Down()
        {
            // Rolling back to non-nullable fails or coerces if any row holds a null flag.
            AlterColumn("dbo.Devices", "IsAvailableAdHoc", c => c.Boolean(nullable: false));
            DropColumn("dbo.Devices", "InSession");
        }
    }
}
