/*
 * Up caps Users.Username at 255 nullable characters and makes it unique through UQ_Username; Down
 * drops that index, then restores an unbounded string column.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UniqueUserNames : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Users", "Username", c => c.String(true, 255));
            CreateIndex("dbo.Users", "Username", unique: true, name: "UQ_Username");
        }
        
        public override void Down()
        {
            DropIndex("dbo.Users", "UQ_Username");
            AlterColumn("dbo.Users", "Username", c => c.String());
        }
    }
}
