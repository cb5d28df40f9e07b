/*
 * Entity Framework migration that creates a standalone chat-invitation table with an identity key
 * and no foreign keys, and drops it on rollback.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InternalChatInvites : DbMigration
    {
        public override void Up()
        {
            // UserId is a plain integer with no foreign key or index, so the database does not
            // check that the referenced user exists.
            CreateTable(
                "dbo.InternalChatInvitations",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        RosterId = c.String(unicode: false),
                        Status = c.DateTime(precision: 0),
                        InvitedToChat = c.String(unicode: false),
                        FirstView = c.DateTime(precision: 0),
                        IsGuest = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.InternalChatInvitations");
        }
    }
}
