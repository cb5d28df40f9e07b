/*
 * Entity Framework schema migration creating dbo.CompanyDomains, where each row holds a required
 * domain string tied to one company by a required foreign key, with an index on that key. Down
 * removes the key, index and table in that order.
 */
using System;
using System.Data.Entity.Migrations;

namespace Lorviren.Cloud.Web.Server.Migrations
{
    public partial class Sync : DbMigration
    {
        public override void Up()
        {
            // Cascade delete on CompanyId means deleting a company also deletes its domain rows;
            // no unique index is declared, so two rows may hold the same Domain.
            CreateTable(
                "dbo.CompanyDomains",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CompanyId = c.Int(nullable: false),
                        Domain = c.String(nullable: false),
                        ModifiedBy = c.String(nullable: false),
                        Modified = c.DateTime(precision: 0),
                        CreatedBy = c.String(nullable: false),
                        Created = c.DateTime(precision: 0),
                        Active = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Companies", t => t.CompanyId, cascadeDelete: true)
                .Index(t => t.CompanyId);
            
        }
        
        public override void Down()
        {
            // The constraint is removed before the index and table it was built on, the reverse of
            // the order Up built them.
            DropForeignKey("dbo.CompanyDomains", "CompanyId", "dbo.Companies");
            DropIndex("dbo.CompanyDomains", new[] { "CompanyId" });
            DropTable("dbo.CompanyDomains");
        }
    }
}
