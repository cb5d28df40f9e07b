/*
 * Creates the EVisitLinks table owned by Companies and adds two default-section string columns to
 * Companies. Down drops the foreign key, index and columns before the table itself.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class SingleCompanyMode_EvisitLinks_DefaultSectionDefaultCollageSection : DbMigration
    {
        public override void Up()
        {
            // Each link needs a company because CompanyId is non-nullable and indexed. The cascade
            // delete removes a company's links when that company row is deleted.
            CreateTable(
                "dbo.EVisitLinks",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Enabled = c.Boolean(nullable: false),
                        LinkPath = c.String(unicode: false),
                        CompanyId = c.Int(nullable: false),
                        CreatedByIp = c.String(unicode: false),
                        CreatedDateTime = c.DateTime(precision: 0),
                        CreatedByUsername = c.String(unicode: false),
                        EditedDateTime = c.DateTime(precision: 0),
                        Deleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Companies", t => t.CompanyId, cascadeDelete: true)
                .Index(t => t.CompanyId);
            
            // Both Companies columns are nullable, so existing companies start with no default
            // section.
            AddColumn("dbo.Companies", "DefaultSection", c => c.String(unicode: false));
            AddColumn("dbo.Companies", "DefaultCollageSection", c => c.String(unicode: false));
        }
        
        public override void Down()
        {
            // The constraint and index come off before the table drop, which mirrors Up in
            // reverse.
            DropForeignKey("dbo.EVisitLinks", "CompanyId", "dbo.Companies");
            DropIndex("dbo.EVisitLinks", new[] { "CompanyId" });
            DropColumn("dbo.Companies", "DefaultCollageSection");
            DropColumn("dbo.Companies", "DefaultSection");
            DropTable("dbo.EVisitLinks");
        }
    }
}
