/*
 * Entity Framework migration that creates the table for files attached to internal chats, with
 * each row tied to one chat and one user, and drops it on rollback.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Files : DbMigration
    {
        public override void Up()
        {
            // Both foreign keys cascade, so deleting a chat or a user also deletes its file rows,
            // and each key column gets its own index.
            CreateTable(
                "dbo.InternalChatFiles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        InternalChatId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        Directory = c.String(unicode: false),
                        InsertedDtm = c.DateTime(precision: 0),
                        S3Key = c.String(unicode: false),
                        ExpiryDtm = c.DateTime(precision: 0),
                        IsCompleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.InternalChats", t => t.InternalChatId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.InternalChatId)
                .Index(t => t.UserId);
            
        }
        
        public override void Down()
        {
            // Foreign keys and indexes are removed before the table, undoing Up in reverse order.
            DropForeignKey("dbo.InternalChatFiles", "UserId", "dbo.Users");
            DropForeignKey("dbo.InternalChatFiles", "InternalChatId", "dbo.InternalChats");
            DropIndex("dbo.InternalChatFiles", new[] { "UserId" });
            DropIndex("dbo.InternalChatFiles", new[] { "InternalChatId" });
            DropTable("dbo.InternalChatFiles");
        }
    }
}
