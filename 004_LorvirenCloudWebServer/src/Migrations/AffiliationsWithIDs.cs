/*
 * Up creates the Affiliations table, which links users to companies and optionally to departments
 * under its own identity Id; Down removes it in reverse order.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AffiliationsWithIDs : DbMigration
    {
        public override void Up()
        {
            // UserId and CompanyId are required and cascade, so deleting a user or company deletes
            // its affiliations. DepartmentId is nullable and has no cascade. Each foreign key
            // column gets its own index, and DateTime precision 0 stores whole seconds.
            CreateTable(
                "dbo.Affiliations",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        CompanyId = c.Int(nullable: false),
                        DepartmentId = c.Int(),
                        UserName = c.String(unicode: false),
                        ReportingStartDateUtc = c.DateTime(precision: 0),
                        Title = c.String(unicode: false),
                        TitleStartUtc = c.DateTime(precision: 0),
                        IsIndependent = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Companies", t => t.CompanyId, cascadeDelete: true)
                .ForeignKey("dbo.Departments", t => t.DepartmentId)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId)
                .Index(t => t.CompanyId)
                .Index(t => t.DepartmentId);
            
        }
        
        public override void Down()
        {
            // Foreign keys are removed before their indexes and the table, the reverse of how Up
            // built them.
            DropForeignKey("dbo.Affiliations", "UserId", "dbo.Users");
            DropForeignKey("dbo.Affiliations", "DepartmentId", "dbo.Departments");
            DropForeignKey("dbo.Affiliations", "CompanyId", "dbo.Companies");
            DropIndex("dbo.Affiliations", new[] { "DepartmentId" });
            DropIndex("dbo.Affiliations", new[] { "CompanyId" });
            DropIndex("dbo.Affiliations", new[] { "UserId" });
            DropTable("dbo.Affiliations");
        }
    }
}
