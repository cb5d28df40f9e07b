/*
 * Entity Framework migration that adds a file name column and a non-nullable byte-size column to
 * the chat-file table, and drops both on rollback.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class FileNamesAndSize : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InternalChatFiles", "Filename", c => c.String(unicode: false));
            AddColumn("dbo.InternalChatFiles", "SizeInBytes", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order Up adds them.
            DropColumn("dbo.InternalChatFiles", "SizeInBytes");
            DropColumn("dbo.InternalChatFiles", "Filename");
        }
    }
}
