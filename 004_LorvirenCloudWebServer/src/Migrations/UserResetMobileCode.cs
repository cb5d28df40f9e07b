/*
 * Up adds a nullable six-character MobileResetCode column to dbo.Users, unique through
 * UQ_MobileResetCode, so no two users hold the same non-null code; Down removes index, then
 * column.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UserResetMobileCode : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Users", "MobileResetCode", c => c.String(true, 6));
            CreateIndex("dbo.Users", "MobileResetCode", unique: true, name: "UQ_MobileResetCode");
        }
        
        public override void Down()
        {
            DropIndex("dbo.Users", "UQ_MobileResetCode"); 
            DropColumn("dbo.Users", "MobileResetCode");
        }
    }
}
