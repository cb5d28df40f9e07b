/*
 * Entity Framework schema migration creating dbo.InternalChatParticipants, where each row links
 * one internal chat to one user through required foreign keys, with an index on each key column.
 * Down undoes this by removing the keys, then the indexes, then the table.
 */
using System;
using System.Data.Entity.Migrations;

namespace Lorviren.Cloud.Web.Server.Migrations
{
    public partial class InternalChatUpdates2 : DbMigration
    {
        public override void Up()
        {
            // Both foreign keys cascade on delete, so removing a chat or a user also removes its
            // participant rows. Modified and Created may be null, while ModifiedBy, CreatedBy and
            // Active are required.
            CreateTable(
                "dbo.InternalChatParticipants",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        InternalChatId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        ModifiedBy = c.String(nullable: false),
                        Modified = c.DateTime(precision: 0),
                        CreatedBy = c.String(nullable: false),
                        Created = c.DateTime(precision: 0),
                        Active = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.InternalChats", t => t.InternalChatId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.InternalChatId)
                .Index(t => t.UserId);
            
        }
        
        public override void Down()
        {
            // Constraints go first, then the indexes, then the table, in the reverse of the order
            // Up built them.
            DropForeignKey("dbo.InternalChatParticipants", "UserId", "dbo.Users");
            DropForeignKey("dbo.InternalChatParticipants", "InternalChatId", "dbo.InternalChats");
            DropIndex("dbo.InternalChatParticipants", new[] { "UserId" });
            DropIndex("dbo.InternalChatParticipants", new[] { "InternalChatId" });
            DropTable("dbo.InternalChatParticipants");
        }
    }
}
