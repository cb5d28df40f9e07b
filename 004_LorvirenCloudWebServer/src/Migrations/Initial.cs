/*
 * Creates the starting schema for LorvirenDb's EF6 code-based migrations and can remove it again.
 * Up builds each table with its primary key, foreign keys and indexes, in an order where every
 * table a foreign key names already exists: Companies and Departments come before Users, and Users
 * comes before the link table, devices and sessions that depend on it. Down takes the same objects
 * away in reverse, first the foreign keys, then the indexes, then the tables. The
 * IMigrationMetadata members give the migrator this migration's id and the model snapshot it
 * leaves behind, read from a resource.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// The tables as they stood before "merge", the first migration kept, which assumes they exist:
    /// each one without the columns, keys and indexes that later migrations add, and with the columns
    /// that later migrations drop or alter in their earlier form.
    /// </summary>
    public sealed class Initial : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// ResourceManager(Type) looks up resources compiled under this class's full name in its
        /// assembly, which is the resource file kept beside this migration.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(Initial));

        /// <summary>
        /// The migrator orders migrations by this id and writes it to the migrations history table
        /// once Up has run. A database that already holds the id skips this migration, so changing
        /// the string would make applied databases treat it as new and try to create these tables
        /// again.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "201405010000000_Initial"; }
        }

        /// <summary>
        /// Null stores no model for the state before this migration.
        /// </summary>
        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        /// <summary>
        /// This is the model snapshot for after Up, stored in the resource under the key "Target".
        /// EF compares it with the following migration's snapshot or with the current model to find
        /// changes not yet in a migration.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        /// <summary>
        /// Every table except the GroupUsers link gets an identity Id key and the same audit
        /// columns. CreatedOn and ModifiedOn are nullable with precision 0, so no fraction of a
        /// second is kept, and LorvirenDb.SaveChanges fills them; CreatedBy and ModifiedBy are free
        /// text, and IsDeleted is required. Each ForeignKey call names a table created earlier in
        /// this method, and each Index call covers the key column it follows, which MySQL's InnoDB
        /// needs for a foreign key anyway.
        /// </summary>
        public override void Up()
        {
            // Companies has no foreign keys, so it is created first. Users points at it with
            // cascade delete, so deleting a company deletes its users and, through the cascades
            // below, their sessions, participants, files, chat messages, group links and internal
            // chat messages. The Devices key on Users has no cascade, so a device still tied to
            // one of those users makes the database refuse the whole delete.
            CreateTable(
                "dbo.Companies",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(unicode: false),
                        CodeName = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Departments stands alone. Users.DepartmentId is optional and its key has no cascade,
            // so a department that users still name cannot be deleted until their DepartmentId is
            // changed or set to null.
            CreateTable(
                "dbo.Departments",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Username is unbounded until UniqueUserNames; Presence, Phone and MobileResetCode come later.
            CreateTable(
                "dbo.Users",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Username = c.String(unicode: false),
                        DisplayName = c.String(unicode: false),
                        Temporary = c.Boolean(nullable: false),
                        PasswordHash = c.String(unicode: false),
                        IsDoctor = c.Boolean(nullable: false),
                        IsAdmin = c.Boolean(nullable: false),
                        IsSuperAdmin = c.Boolean(nullable: false),
                        IsGlassesAdmin = c.Boolean(nullable: false),
                        ResetRequested = c.Boolean(nullable: false),
                        ResetRequestedOn = c.DateTime(nullable: false, precision: 0),
                        ResetRequestedFromIP = c.String(unicode: false),
                        CompanyId = c.Int(nullable: false),
                        DepartmentId = c.Int(),
                        TrackLocation = c.Boolean(nullable: false),
                        Language = c.String(unicode: false),
                        PreferredTimezone = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Companies", t => t.CompanyId, cascadeDelete: true)
                .ForeignKey("dbo.Departments", t => t.DepartmentId)
                .Index(t => t.CompanyId)
                .Index(t => t.DepartmentId);

            // Groups has no company or owner column; members are tied to it only through
            // GroupUsers, and Expiration may stay null.
            CreateTable(
                "dbo.Groups",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        DisplayName = c.String(unicode: false),
                        Expiration = c.DateTime(precision: 0),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // This is the link table of a many-to-many between groups and users, with Type_Id
            // column names and no audit columns. The two-column primary key lets a user be in a
            // group only once. Both keys cascade, so deleting a group or a user removes only its
            // link rows.
            CreateTable(
                "dbo.GroupUsers",
                c => new
                    {
                        Group_Id = c.Int(nullable: false),
                        User_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.Group_Id, t.User_Id })
                .ForeignKey("dbo.Groups", t => t.Group_Id, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.User_Id, cascadeDelete: true)
                .Index(t => t.Group_Id)
                .Index(t => t.User_Id);

            // UniqueId, LocationId, Presence, CompanyId, PinnedSessionId, IsAvailableAdHoc, InSession and
            // PendingSetup come later.
            CreateTable(
                "dbo.Devices",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(),
                        NotificationToken = c.String(unicode: false),
                        NotificationNetwork = c.String(unicode: false),
                        PresenceChangedByClient = c.Guid(),
                        DeviceDescription = c.String(unicode: false),
                        DeviceType = c.Int(nullable: false),
                        DevicePlatform = c.Int(nullable: false),
                        Name = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Users", t => t.UserId)
                .Index(t => t.UserId);

            // Public and CompanyId come later.
            CreateTable(
                "dbo.Sessions",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        Name = c.String(unicode: false),
                        SessionCode = c.String(unicode: false),
                        EnableRecurringSchedule = c.Boolean(nullable: false),
                        RecurringSchedule = c.String(unicode: false),
                        Pinned = c.Boolean(nullable: false),
                        StartTime = c.DateTime(precision: 0),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId);

            // Deleting a session deletes its invitations. UserId is a required plain column with
            // no foreign key or index in this migration, so the database does not check that it
            // names a user.
            CreateTable(
                "dbo.Invitations",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        SessionId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Sessions", t => t.SessionId, cascadeDelete: true)
                .Index(t => t.SessionId);

            // Both keys cascade. Deleting a user therefore removes that user's participant rows
            // directly, and through Sessions it also removes every participant row of the sessions
            // that user owns.
            CreateTable(
                "dbo.Participants",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        SessionId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        Active = c.Boolean(nullable: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .ForeignKey("dbo.Sessions", t => t.SessionId, cascadeDelete: true)
                .Index(t => t.SessionId)
                .Index(t => t.UserId);

            // Each row belongs to a session and a user, and both keys cascade as in Participants.
            // UniqueIdentifier is capped at 36 characters, while File64, like every string here
            // without maxLength, has no length set.
            CreateTable(
                "dbo.SessionFiles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        SessionId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        UniqueIdentifier = c.String(maxLength: 36, unicode: false),
                        File64 = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Sessions", t => t.SessionId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.SessionId)
                .Index(t => t.UserId);

            // Session chat messages: "merge" drops SessionId, makes UserId optional and ties them to Chats.
            CreateTable(
                "dbo.ChatMessages",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.Int(nullable: false),
                        SessionId = c.Int(nullable: false),
                        Text = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.UserId);

            // OwnerUserId has no foreign key or index here, so contacts are not deleted along with
            // their owner. ContactType holds the numeric value of the ContactType enum, which is
            // how EF stores enums.
            CreateTable(
                "dbo.Contacts",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        OwnerUserId = c.Int(nullable: false),
                        ContactType = c.Int(nullable: false),
                        DisplayName = c.String(unicode: false),
                        GivenName = c.String(unicode: false),
                        MiddleName = c.String(unicode: false),
                        FamilyName = c.String(unicode: false),
                        Suffix = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Each row is one entry in a Contact's ContactDetails list. The key cascades, so
            // deleting a contact deletes its details.
            CreateTable(
                "dbo.ContactDetails",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ContactId = c.Int(nullable: false),
                        TypeName = c.String(unicode: false),
                        Level1Name = c.String(unicode: false),
                        Level2Name = c.String(unicode: false),
                        Value = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId, cascadeDelete: true)
                .Index(t => t.ContactId);

            // User1 and User2 come with InternalChatUpdates.
            CreateTable(
                "dbo.InternalChats",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Both keys cascade, so these messages are deleted with their chat or with their
            // author. The model's InternalChatFileId has no column at this point.
            CreateTable(
                "dbo.InternalChatMessages",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        InternalChatId = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        Text = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.InternalChats", t => t.InternalChatId, cascadeDelete: true)
                .ForeignKey("dbo.Users", t => t.UserId, cascadeDelete: true)
                .Index(t => t.InternalChatId)
                .Index(t => t.UserId);

            // Username and Password come with UserPassForRemoteCameras.
            CreateTable(
                "dbo.RemoteCameras",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Products stands alone and must exist before Licenses, which requires a ProductId.
            CreateTable(
                "dbo.Products",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CodeName = c.String(unicode: false),
                        Name = c.String(unicode: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // A license belongs to one product and is deleted with it. Key is capped at 4092
            // characters; IsRevoked is required, while RevokedOn may stay null.
            CreateTable(
                "dbo.Licenses",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Key = c.String(maxLength: 4092, unicode: false),
                        IsRevoked = c.Boolean(nullable: false),
                        Description = c.String(unicode: false),
                        RevokedOn = c.DateTime(precision: 0),
                        ProductId = c.Int(nullable: false),
                        CreatedOn = c.DateTime(precision: 0),
                        ModifiedOn = c.DateTime(precision: 0),
                        CreatedBy = c.String(unicode: false),
                        ModifiedBy = c.String(unicode: false),
                        IsDeleted = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Products", t => t.ProductId, cascadeDelete: true)
                .Index(t => t.ProductId);
        }

        /// <summary>
        /// Removes everything Up created, and all the data in it. Foreign keys go first, because
        /// MySQL will not drop an index that a foreign key still uses or a table that a foreign key
        /// still references. Indexes go next, and the tables last, in the reverse of the order Up
        /// created them.
        /// </summary>
        public override void Down()
        {
            // There is one call for each ForeignKey in Up. EF rebuilds the constraint name from
            // the table, the column and the referenced table, so these three must match what Up
            // used.
            DropForeignKey("dbo.Licenses", "ProductId", "dbo.Products");
            DropForeignKey("dbo.InternalChatMessages", "UserId", "dbo.Users");
            DropForeignKey("dbo.InternalChatMessages", "InternalChatId", "dbo.InternalChats");
            DropForeignKey("dbo.ContactDetails", "ContactId", "dbo.Contacts");
            DropForeignKey("dbo.ChatMessages", "UserId", "dbo.Users");
            DropForeignKey("dbo.SessionFiles", "UserId", "dbo.Users");
            DropForeignKey("dbo.SessionFiles", "SessionId", "dbo.Sessions");
            DropForeignKey("dbo.Participants", "SessionId", "dbo.Sessions");
            DropForeignKey("dbo.Participants", "UserId", "dbo.Users");
            DropForeignKey("dbo.Invitations", "SessionId", "dbo.Sessions");
            DropForeignKey("dbo.Sessions", "UserId", "dbo.Users");
            DropForeignKey("dbo.Devices", "UserId", "dbo.Users");
            DropForeignKey("dbo.GroupUsers", "User_Id", "dbo.Users");
            DropForeignKey("dbo.GroupUsers", "Group_Id", "dbo.Groups");
            DropForeignKey("dbo.Users", "DepartmentId", "dbo.Departments");
            DropForeignKey("dbo.Users", "CompanyId", "dbo.Companies");
            // These are the indexes Up added with Index, dropped only now that no foreign key
            // still needs them.
            DropIndex("dbo.Licenses", new[] { "ProductId" });
            DropIndex("dbo.InternalChatMessages", new[] { "UserId" });
            DropIndex("dbo.InternalChatMessages", new[] { "InternalChatId" });
            DropIndex("dbo.ContactDetails", new[] { "ContactId" });
            // Only the UserId index of ChatMessages is dropped, since Up gave its SessionId column
            // no index or foreign key.
            DropIndex("dbo.ChatMessages", new[] { "UserId" });
            DropIndex("dbo.SessionFiles", new[] { "UserId" });
            DropIndex("dbo.SessionFiles", new[] { "SessionId" });
            DropIndex("dbo.Participants", new[] { "UserId" });
            DropIndex("dbo.Participants", new[] { "SessionId" });
            DropIndex("dbo.Invitations", new[] { "SessionId" });
            DropIndex("dbo.Sessions", new[] { "UserId" });
            DropIndex("dbo.Devices", new[] { "UserId" });
            DropIndex("dbo.GroupUsers", new[] { "User_Id" });
            DropIndex("dbo.GroupUsers", new[] { "Group_Id" });
            DropIndex("dbo.Users", new[] { "DepartmentId" });
            DropIndex("dbo.Users", new[] { "CompanyId" });
            // Tables are dropped children first, so each table goes before any table it
            // referenced.
            DropTable("dbo.Licenses");
            DropTable("dbo.Products");
            DropTable("dbo.RemoteCameras");
            DropTable("dbo.InternalChatMessages");
            DropTable("dbo.InternalChats");
            DropTable("dbo.ContactDetails");
            DropTable("dbo.Contacts");
            DropTable("dbo.ChatMessages");
            DropTable("dbo.SessionFiles");
            DropTable("dbo.Participants");
            DropTable("dbo.Invitations");
            DropTable("dbo.Sessions");
            DropTable("dbo.Devices");
            DropTable("dbo.GroupUsers");
            DropTable("dbo.Groups");
            DropTable("dbo.Users");
            DropTable("dbo.Departments");
            DropTable("dbo.Companies");
        }
    }
}
