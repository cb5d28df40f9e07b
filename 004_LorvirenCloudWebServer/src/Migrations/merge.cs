/*
 * Schema migration that moves chat messages from a session-based link to a chat-based one. Up
 * empties ChatMessages and creates the Chats, ChatRequests and SessionMessages tables. It then
 * gives ChatMessages a required ChatId foreign key to Chats, makes UserId optional and removes
 * SessionId. Down undoes these steps, removing each dependency before the table or column it rests
 * on.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class merge : DbMigration
    {
        /// <summary>
        /// Steps run in order: each table that a foreign key points to is created before that key
        /// is added.
        /// </summary>
        public override void Up()
        {
            // Every existing chat message is deleted, and Down does not bring them back. Rows left
            // here would need a ChatId pointing at a chat, yet dbo.Chats is created empty just
            // below, so the foreign key added later could not hold.
            Sql("DELETE FROM ChatMessages");

            CreateTable(
                "dbo.Chats",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Active = c.Boolean(nullable: false),
                        UserId = c.Guid(),
                        Name = c.String(unicode: false),
                        Date = c.DateTime(precision: 0),
                        SerializedContact = c.String(unicode: false),
                        DateModified = c.DateTime(precision: 0),
                        SerializedClientInfo = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Deleting a chat also deletes its requests through the cascading ChatId key.
            CreateTable(
                "dbo.ChatRequests",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Username = c.String(unicode: false),
                        Phone = c.String(unicode: false),
                        Name = c.String(unicode: false),
                        InstanceId = c.String(unicode: false),
                        Active = c.Boolean(nullable: false),
                        Declined = c.Boolean(nullable: false),
                        Banned = c.Boolean(nullable: false),
                        DeviceToken = c.String(unicode: false),
                        ChatId = c.Guid(nullable: false),
                        Culture = c.String(unicode: false),
                        DateCreated = c.DateTime(precision: 0),
                        FromNumber = c.String(unicode: false),
                        DateModified = c.DateTime(precision: 0),
                        Enabled = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Chats", t => t.ChatId, cascadeDelete: true)
                .Index(t => t.ChatId);

            // SessionMessages rows are deleted along with their user through the cascading UserId
            // key.
            CreateTable(
                "dbo.SessionMessages",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Subject = c.String(unicode: false),
                        UserId = c.Int(nullable: false),
                        SessionId = c.Int(nullable: false),
                        Text = c.String(unicode: false),
                        DateCreated = c.DateTime(precision: 0),
                        Username = c.String(unicode: false),
                        DateModified = c.DateTime(precision: 0),
                        Unread = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId);
            
            AddColumn("dbo.ChatMessages", "ChatId", c => c.Guid(nullable: false));
            // UserId becomes optional, so a message no longer needs a user.
            AlterColumn("dbo.ChatMessages", "UserId", c => c.Int());
            CreateIndex("dbo.ChatMessages", "ChatId");
            AddForeignKey("dbo.ChatMessages", "ChatId", "dbo.Chats", "Id", cascadeDelete: true);
            // SessionId is dropped last, after ChatId has taken over linking messages.
            DropColumn("dbo.ChatMessages", "SessionId");
        }
        
        /// <summary>
        /// Foreign keys and indexes go before the columns and tables they depend on, and
        /// ChatRequests is dropped before Chats, which it references.
        /// </summary>
        public override void Down()
        {
            // SessionId comes back as a required int, but its former values are not restored.
            AddColumn("dbo.ChatMessages", "SessionId", c => c.Int(nullable: false));
            // The UserId key and index on ChatMessages are dropped so the column can be made
            // required again, then recreated at the end.
            DropForeignKey("dbo.ChatMessages", "UserId", "dbo.Users");
            DropForeignKey("dbo.SessionMessages", "UserId", "dbo.Users");
            DropForeignKey("dbo.ChatRequests", "ChatId", "dbo.Chats");
            DropForeignKey("dbo.ChatMessages", "ChatId", "dbo.Chats");
            DropIndex("dbo.SessionMessages", new[] { "UserId" });
            DropIndex("dbo.ChatRequests", new[] { "ChatId" });
            DropIndex("dbo.ChatMessages", new[] { "UserId" });
            DropIndex("dbo.ChatMessages", new[] { "ChatId" });
            AlterColumn("dbo.ChatMessages", "UserId", c => c.Int(nullable: false));
            DropColumn("dbo.ChatMessages", "ChatId");
            DropTable("dbo.SessionMessages");
            DropTable("dbo.ChatRequests");
            DropTable("dbo.Chats");
            CreateIndex("dbo.ChatMessages", "UserId");
            AddForeignKey("dbo.ChatMessages", "UserId", "dbo.Users", "Id", cascadeDelete: true);
        }
    }
}
