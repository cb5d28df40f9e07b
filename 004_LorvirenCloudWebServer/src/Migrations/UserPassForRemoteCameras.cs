/*
 * Adds nullable Username and Password string columns to RemoteCameras, and Down drops them in the
 * opposite order.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UserPassForRemoteCameras : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.RemoteCameras", "Username", c => c.String(unicode: false));
            // Existing cameras receive null for both columns until values are written.
            AddColumn("dbo.RemoteCameras", "Password", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.RemoteCameras", "Password");
            DropColumn("dbo.RemoteCameras", "Username");
        }
    }
}
