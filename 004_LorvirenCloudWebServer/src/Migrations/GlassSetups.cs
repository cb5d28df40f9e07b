/*
 * Schema migration that adds glass setups: a GlassSetups table linked to companies and sessions,
 * child tables for voice commands, their phrases and Wi-Fi networks, and a nullable PendingSetup
 * column on Devices. Up builds the tables with their keys and indexes, and Down reverses each of
 * those steps. Entity Framework runs Up when migrating forward past this migration and Down when
 * rolling back, identifying it by the Id returned from the other part of this partial class.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class GlassSetups : DbMigration
    {
        /// <summary>
        /// Each new table repeats the same bookkeeping columns: nullable reason strings and
        /// timestamps for deletion and modification, plus a required IsDeleted flag. Precision 0
        /// stores timestamps to whole seconds, and unicode false makes the string columns
        /// non-Unicode.
        /// </summary>
        public override void Up()
        {
            // The parent link GlassSetup_Id is a nullable int, so a voice command row can exist
            // without a setup. The index on it serves lookups of a setup's commands.
            CreateTable(
                "dbo.VoiceCommands",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Command = c.String(unicode: false),
                        DeletedReason = c.String(unicode: false),
                        DeletedAt = c.DateTime(precision: 0),
                        ModifiedReason = c.String(unicode: false),
                        ModifiedAt = c.DateTime(precision: 0),
                        IsDeleted = c.Boolean(nullable: false),
                        GlassSetup_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.GlassSetups", t => t.GlassSetup_Id)
                .Index(t => t.GlassSetup_Id);
            
            // SequenceNumber is required, unlike the parent key VoiceCommand_Id, which stays
            // nullable like the other child links in this migration.
            CreateTable(
                "dbo.VoicePhrases",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Phrase = c.String(unicode: false),
                        SequenceNumber = c.Int(nullable: false),
                        DeletedReason = c.String(unicode: false),
                        DeletedAt = c.DateTime(precision: 0),
                        ModifiedReason = c.String(unicode: false),
                        ModifiedAt = c.DateTime(precision: 0),
                        IsDeleted = c.Boolean(nullable: false),
                        VoiceCommand_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.VoiceCommands", t => t.VoiceCommand_Id)
                .Index(t => t.VoiceCommand_Id);
            
            // CompanyId and DefaultSessionId are both nullable, so a setup can be saved before it
            // belongs to a company or has a default session. Each of them gets its own index
            // alongside its foreign key.
            CreateTable(
                "dbo.GlassSetups",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Description = c.String(unicode: false),
                        CompanyId = c.Int(),
                        VuzixGlassesVoice = c.Boolean(nullable: false),
                        GoogleGlassesVoice = c.Boolean(nullable: false),
                        TelephoneVoice = c.Boolean(nullable: false),
                        WebRTCVoice = c.Boolean(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        DefaultSessionId = c.Int(),
                        SipUsername = c.String(unicode: false),
                        SipPassword = c.String(unicode: false),
                        DeletedReason = c.String(unicode: false),
                        DeletedAt = c.DateTime(precision: 0),
                        ModifiedReason = c.String(unicode: false),
                        ModifiedAt = c.DateTime(precision: 0),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Companies", t => t.CompanyId)
                .ForeignKey("dbo.Sessions", t => t.DefaultSessionId)
                .Index(t => t.CompanyId)
                .Index(t => t.DefaultSessionId);
            
            CreateTable(
                "dbo.WiFiNetworks",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(unicode: false),
                        Password = c.String(unicode: false),
                        Security = c.String(unicode: false),
                        DeletedReason = c.String(unicode: false),
                        DeletedAt = c.DateTime(precision: 0),
                        ModifiedReason = c.String(unicode: false),
                        ModifiedAt = c.DateTime(precision: 0),
                        IsDeleted = c.Boolean(nullable: false),
                        GlassSetup_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.GlassSetups", t => t.GlassSetup_Id)
                .Index(t => t.GlassSetup_Id);
            
            // Only the column is added. No foreign key or index is declared for PendingSetup, so
            // the database does not check its values against any table.
            AddColumn("dbo.Devices", "PendingSetup", c => c.Int());
        }
        
        public override void Down()
        {
            // Foreign keys go first, because a table cannot be dropped while a constraint from
            // another table still points at it.
            DropForeignKey("dbo.VoiceCommands", "GlassSetup_Id", "dbo.GlassSetups");
            DropForeignKey("dbo.WiFiNetworks", "GlassSetup_Id", "dbo.GlassSetups");
            DropForeignKey("dbo.GlassSetups", "DefaultSessionId", "dbo.Sessions");
            DropForeignKey("dbo.GlassSetups", "CompanyId", "dbo.Companies");
            DropForeignKey("dbo.VoicePhrases", "VoiceCommand_Id", "dbo.VoiceCommands");
            // With the constraints gone, the indexes on the former key columns are removed before
            // their tables.
            DropIndex("dbo.WiFiNetworks", new[] { "GlassSetup_Id" });
            DropIndex("dbo.GlassSetups", new[] { "DefaultSessionId" });
            DropIndex("dbo.GlassSetups", new[] { "CompanyId" });
            DropIndex("dbo.VoicePhrases", new[] { "VoiceCommand_Id" });
            DropIndex("dbo.VoiceCommands", new[] { "GlassSetup_Id" });
            DropColumn("dbo.Devices", "PendingSetup");
            // Table order no longer matters here, since no foreign key remains between these
            // tables.
            DropTable("dbo.WiFiNetworks");
            DropTable("dbo.GlassSetups");
            DropTable("dbo.VoicePhrases");
            DropTable("dbo.VoiceCommands");
        }
    }
}
