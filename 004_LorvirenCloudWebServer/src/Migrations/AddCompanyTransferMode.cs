/*
 * Up adds a nullable, non-Unicode TransferMode text column to Companies with no default, so
 * existing rows hold null; Down drops it.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddCompanyTransferMode : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Companies", "TransferMode", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Companies", "TransferMode");
        }
    }
}
