/*
 * Up adds a nullable Companies.TwilioPhoneNumber column, at most 20 characters, under unique index
 * UQ_TwilioPhoneNumber; Down reverses this.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CompanyTwilioPhoneNumber : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Companies", "TwilioPhoneNumber", c => c.String(true, 20));
            CreateIndex("dbo.Companies", "TwilioPhoneNumber", unique: true, name: "UQ_TwilioPhoneNumber");
        }
        
        public override void Down()
        {
            // The index goes first, since a column an index still covers cannot be dropped.
            DropIndex("dbo.Companies", "UQ_TwilioPhoneNumber");
            DropColumn("dbo.Companies", "TwilioPhoneNumber");
        }
    }
}
