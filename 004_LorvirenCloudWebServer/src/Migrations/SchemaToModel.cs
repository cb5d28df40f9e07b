/*
 * A schema migration that EF's migrator runs forward through Up and backward through Down. The
 * IMigrationMetadata members identify it: Id places it among the other migrations, and Target
 * supplies the stored model snapshot from the class's resource file. Up works through the tables
 * one block at a time, adding new columns, adding audit columns through AddAuditColumns, and then
 * removing old columns through DropColumns. Down visits the same tables in reverse order,
 * re-adding what Up dropped and dropping what Up added. The helpers and the base-class calls only
 * queue operations, which the migrator executes in the order they were queued.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Brings the tables the earlier migrations left behind to the entity classes: the BaseModel audit columns
    /// (CreatedOn, ModifiedOn, CreatedBy, ModifiedBy, IsDeleted) where a table lacks them, the columns the entities
    /// gained, the ones they no longer have, Companies.GovIdFormat and the audit names made optional, and
    /// InternalChatMessages.InternalChatFileId. Kept as they are: the bounded lengths that the unique indexes
    /// UQ_Username, UQ_MobileResetCode, UQ_Subdomain and UQ_TwilioPhoneNumber need.
    /// </summary>
    public sealed class SchemaToModel : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Loads resources by this class's full name, so the embedded resource file must keep that
        /// name for the Target lookup below to find its entry.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(SchemaToModel));

        /// <summary>
        /// The migrator orders migrations by this id, whose leading digits form a timestamp. The
        /// value therefore decides where this migration runs relative to the others, and it must
        /// stay unique.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "202612131100000_SchemaToModel"; }
        }

        /// <summary>
        /// Null: this migration carries no source model, only the Target snapshot below.
        /// </summary>
        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        /// <summary>
        /// The model snapshot as it stands after this migration, read from the "Target" resource
        /// entry. The migrator compares it with the current entity model to decide whether further
        /// changes are pending.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        /// <summary>
        /// The full BaseModel audit set. It is AddAuditColumns' default, and Down uses it to drop
        /// the whole set from the tables that received all five columns.
        /// </summary>
        private const string Audit = "CreatedOn,ModifiedOn,CreatedBy,ModifiedBy,IsDeleted";

        /// <summary>Adds the named BaseModel audit columns to a table.</summary>
        private void AddAuditColumns(string table, string columns = Audit)
        {
            // Split does not trim, so names must be separated by commas alone. An empty list would
            // still yield one empty column name.
            foreach (var name in columns.Split(','))
            {
                // Each column's type comes from its name. CreatedOn and ModifiedOn end with "On"
                // and become datetime with precision 0. IsDeleted becomes a required boolean.
                // Anything else, here CreatedBy and ModifiedBy, becomes an unbounded non-unicode
                // string. The "On" test runs first, so any new name ending in "On" would be typed
                // as a date.
                if (name.EndsWith("On"))
                    AddColumn(table, name, c => c.DateTime(precision: 0));
                else if (name == "IsDeleted")
                    AddColumn(table, name, c => c.Boolean(nullable: false));
                else
                    AddColumn(table, name, c => c.String(unicode: false));
            }
        }

        /// <summary>
        /// Queues one DropColumn per name, in list order. Down often builds these lists by joining
        /// a table's own names to Audit, so the comma before Audit is required.
        /// </summary>
        private void DropColumns(string table, string columns)
        {
            foreach (var name in columns.Split(','))
                DropColumn(table, name);
        }

        /// <summary>
        /// Each table block adds its columns first and then drops the old ones; Down mirrors the
        /// order of the blocks.
        /// </summary>
        public override void Up()
        {
            // Affiliations only gains the five audit columns and loses nothing. Locations below is
            // handled the same way.
            AddAuditColumns("dbo.Affiliations");

            // AuthSyncs swaps seven old columns for State and Data. No values are copied from the
            // dropped columns into the new ones.
            AddColumn("dbo.AuthSyncs", "State", c => c.String(unicode: false));
            AddColumn("dbo.AuthSyncs", "Data", c => c.String(unicode: false));
            AddAuditColumns("dbo.AuthSyncs");
            DropColumns("dbo.AuthSyncs", "LastQueueColumnName,LastSyncColumnName,LastQueueValue,LastSyncValue,CacheUrl,CacheValue,Enabled");

            // The user of a message is optional since "merge", so deleting a user no longer deletes its messages.
            DropForeignKey("dbo.ChatMessages", "UserId", "dbo.Users");
            // A foreign key's delete rule cannot be changed in place, so the key is dropped and
            // added back. Leaving out cascadeDelete gives no cascade, and Down restores
            // cascadeDelete: true.
            AddForeignKey("dbo.ChatMessages", "UserId", "dbo.Users", "Id");

            AddColumn("dbo.Chats", "IsEnded", c => c.Boolean(nullable: false));
            AddColumn("dbo.Chats", "UserClientId", c => c.Guid());
            AddAuditColumns("dbo.Chats");
            // UserId is dropped here, while UserClientId was added above. Down brings UserId back
            // as a nullable Guid, but without its former values.
            DropColumns("dbo.Chats", "Active,UserId,Name,Date,SerializedContact,DateModified,SerializedClientInfo");

            AddColumn("dbo.ChatRequests", "Email", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "IsSMS", c => c.Boolean(nullable: false));
            AddColumn("dbo.ChatRequests", "Question", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "IpAddress", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "IsVideoSupported", c => c.Boolean(nullable: false));
            AddColumn("dbo.ChatRequests", "IsHandled", c => c.Boolean(nullable: false));
            AddColumn("dbo.ChatRequests", "TargetPhoneNumber", c => c.String(unicode: false));
            AddAuditColumns("dbo.ChatRequests");
            DropColumns("dbo.ChatRequests", "Username,Phone,InstanceId,Active,Declined,Banned,DeviceToken,Culture,DateCreated,FromNumber,DateModified,Enabled");

            // GovIdFormat keeps its name and only loses its required flag, because no nullable:
            // false is passed. Down reinstates nullable: false, which needs every row to hold a
            // value at that point.
            AlterColumn("dbo.Companies", "GovIdFormat", c => c.String(unicode: false));

            AddColumn("dbo.CompanyDomains", "Name", c => c.String(unicode: false));
            // CreatedBy and ModifiedBy already exist on CompanyDomains, so only the other three
            // audit columns are added. The two existing ones are altered to optional non-unicode
            // strings instead. InternalChatParticipants below follows the same pattern.
            AddAuditColumns("dbo.CompanyDomains", "CreatedOn,ModifiedOn,IsDeleted");
            AlterColumn("dbo.CompanyDomains", "CreatedBy", c => c.String(unicode: false));
            AlterColumn("dbo.CompanyDomains", "ModifiedBy", c => c.String(unicode: false));
            DropColumns("dbo.CompanyDomains", "Domain,Modified,Created,Active");

            AddColumn("dbo.Credentials", "AccessToken", c => c.String(unicode: false));
            // AccessExpiry uses the same precision 0 as the audit dates, so it keeps no fractional
            // seconds.
            AddColumn("dbo.Credentials", "AccessExpiry", c => c.DateTime(precision: 0));
            AddColumn("dbo.Credentials", "RefreshToken", c => c.String(unicode: false));
            AddColumn("dbo.Credentials", "AuthKey", c => c.String(unicode: false));
            AddAuditColumns("dbo.Credentials");
            DropColumns("dbo.Credentials", "LoginName,TokenCacheDate,PasswordSecureString,TokenString,TokenType,TokenExpirationDate,RefreshTokenString,RefreshTokenExpirationDate,IsRenewable");

            AddColumn("dbo.EVisitLinks", "Url", c => c.String(unicode: false));
            AddAuditColumns("dbo.EVisitLinks");
            DropColumns("dbo.EVisitLinks", "LinkPath,CreatedByIp,CreatedDateTime,CreatedByUsername,EditedDateTime,Deleted");

            AddColumn("dbo.GlassSetups", "Name", c => c.String(unicode: false));
            AddColumn("dbo.GlassSetups", "AreHeadGesturesEnabled", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "AreVoiceCommandsEnabled", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "IsVoiceFeedbackEnabled", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "IsLookingGlassEnabled", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "IsLocationTrackingEnabled", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "WebSyncUrl", c => c.String(unicode: false));
            AddColumn("dbo.GlassSetups", "IceLinkUrl", c => c.String(unicode: false));
            // GlassSetups, VoiceCommands, VoicePhrases and WiFiNetworks get the four audit columns
            // without IsDeleted. Down drops those same four, so any IsDeleted column is left
            // untouched in both directions.
            AddAuditColumns("dbo.GlassSetups", "CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");
            DropColumns("dbo.GlassSetups", "Description,VuzixGlassesVoice,GoogleGlassesVoice,TelephoneVoice,WebRTCVoice,IsDefault,SipUsername,SipPassword,DeletedReason,DeletedAt,ModifiedReason,ModifiedAt");

            AddColumn("dbo.Hosts", "CodeName", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "Domain", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "ThemeName", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "ModuleData", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "FaviconUrl", c => c.String(unicode: false));
            // Hosts gets every audit column except CreatedBy, which this migration neither adds
            // nor drops in either direction.
            AddAuditColumns("dbo.Hosts", "CreatedOn,ModifiedOn,ModifiedBy,IsDeleted");
            DropColumns("dbo.Hosts", "WelcomeMessage,FooterText,BackgroundColor,ImageColor,TextColor,CustomCss,CreateDate,DateLastModified,DeletePending");

            // Unlike the other string columns in this migration, UniqueIdentifier is bounded to 48
            // characters.
            AddColumn("dbo.InternalChatFiles", "UniqueIdentifier", c => c.String(maxLength: 48, unicode: false));
            AddAuditColumns("dbo.InternalChatFiles");
            DropColumns("dbo.InternalChatFiles", "Directory,InsertedDtm,S3Key,ExpiryDtm,IsCompleted");

            AddAuditColumns("dbo.InternalChatInvitations");
            DropColumns("dbo.InternalChatInvitations", "RosterId,Status,InvitedToChat,FirstView,IsGuest");

            // The new link from a message to a file is a nullable int, so existing messages start
            // with no file. The index and foreign key are created after the column. Down removes
            // them in the opposite order (foreign key, then index, then column), because neither
            // the key nor the index can remain once the column is gone.
            AddColumn("dbo.InternalChatMessages", "InternalChatFileId", c => c.Int());
            CreateIndex("dbo.InternalChatMessages", "InternalChatFileId");
            AddForeignKey("dbo.InternalChatMessages", "InternalChatFileId", "dbo.InternalChatFiles", "Id");

            AddAuditColumns("dbo.InternalChatParticipants", "CreatedOn,ModifiedOn,IsDeleted");
            AlterColumn("dbo.InternalChatParticipants", "CreatedBy", c => c.String(unicode: false));
            AlterColumn("dbo.InternalChatParticipants", "ModifiedBy", c => c.String(unicode: false));
            DropColumns("dbo.InternalChatParticipants", "Modified,Created,Active");

            AddAuditColumns("dbo.Locations");

            AddAuditColumns("dbo.SessionMessages");
            DropColumns("dbo.SessionMessages", "Subject,DateCreated,Username,DateModified,Unread");

            AddColumn("dbo.SupportServers", "HostUrl", c => c.String(unicode: false));
            AddColumn("dbo.SupportServers", "ServerType", c => c.Int(nullable: false));
            AddColumn("dbo.SupportServers", "Name", c => c.String(unicode: false));
            // SupportServers gets every audit column except CreatedOn, which Up and Down both
            // leave as it is.
            AddAuditColumns("dbo.SupportServers", "ModifiedOn,CreatedBy,ModifiedBy,IsDeleted");
            DropColumns("dbo.SupportServers", "ServerName,FriendlyName,Port,ProtocolId,CreatedById,UpdatedOn,WantsRecording");

            AddColumn("dbo.VoiceCommands", "Key", c => c.String(unicode: false));
            AddAuditColumns("dbo.VoiceCommands", "CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");
            DropColumns("dbo.VoiceCommands", "Command,DeletedReason,DeletedAt,ModifiedReason,ModifiedAt");

            AddColumn("dbo.VoicePhrases", "Sensitivity", c => c.Int(nullable: false));
            AddAuditColumns("dbo.VoicePhrases", "CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");
            DropColumns("dbo.VoicePhrases", "SequenceNumber,DeletedReason,DeletedAt,ModifiedReason,ModifiedAt");

            AddColumn("dbo.WiFiNetworks", "SSID", c => c.String(unicode: false));
            AddColumn("dbo.WiFiNetworks", "Passphrase", c => c.String(unicode: false));
            AddAuditColumns("dbo.WiFiNetworks", "CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");
            DropColumns("dbo.WiFiNetworks", "Name,Password,DeletedReason,DeletedAt,ModifiedReason,ModifiedAt");
        }

        /// <summary>
        /// Undoes Up table by table in reverse order, ending with Affiliations. Each block first
        /// re-adds the columns Up dropped, with the types and required flags given here, then drops
        /// what Up added. The re-added columns come back empty, since Up kept none of their data.
        /// </summary>
        public override void Down()
        {
            // WiFiNetworks comes first here because it was the last table in Up.
            AddColumn("dbo.WiFiNetworks", "Name", c => c.String(unicode: false));
            AddColumn("dbo.WiFiNetworks", "Password", c => c.String(unicode: false));
            AddColumn("dbo.WiFiNetworks", "DeletedReason", c => c.String(unicode: false));
            AddColumn("dbo.WiFiNetworks", "DeletedAt", c => c.DateTime(precision: 0));
            AddColumn("dbo.WiFiNetworks", "ModifiedReason", c => c.String(unicode: false));
            AddColumn("dbo.WiFiNetworks", "ModifiedAt", c => c.DateTime(precision: 0));
            DropColumns("dbo.WiFiNetworks", "SSID,Passphrase,CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");

            AddColumn("dbo.VoicePhrases", "SequenceNumber", c => c.Int(nullable: false));
            AddColumn("dbo.VoicePhrases", "DeletedReason", c => c.String(unicode: false));
            AddColumn("dbo.VoicePhrases", "DeletedAt", c => c.DateTime(precision: 0));
            AddColumn("dbo.VoicePhrases", "ModifiedReason", c => c.String(unicode: false));
            AddColumn("dbo.VoicePhrases", "ModifiedAt", c => c.DateTime(precision: 0));
            DropColumns("dbo.VoicePhrases", "Sensitivity,CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");

            AddColumn("dbo.VoiceCommands", "Command", c => c.String(unicode: false));
            AddColumn("dbo.VoiceCommands", "DeletedReason", c => c.String(unicode: false));
            AddColumn("dbo.VoiceCommands", "DeletedAt", c => c.DateTime(precision: 0));
            AddColumn("dbo.VoiceCommands", "ModifiedReason", c => c.String(unicode: false));
            AddColumn("dbo.VoiceCommands", "ModifiedAt", c => c.DateTime(precision: 0));
            DropColumns("dbo.VoiceCommands", "Key,CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");

            // These four restored string columns are marked required, unlike the optional strings
            // restored on most other tables.
            AddColumn("dbo.SupportServers", "ServerName", c => c.String(nullable: false));
            AddColumn("dbo.SupportServers", "FriendlyName", c => c.String(nullable: false));
            AddColumn("dbo.SupportServers", "Port", c => c.Int(nullable: false));
            AddColumn("dbo.SupportServers", "ProtocolId", c => c.String(nullable: false));
            AddColumn("dbo.SupportServers", "CreatedById", c => c.String(nullable: false));
            AddColumn("dbo.SupportServers", "UpdatedOn", c => c.DateTime(precision: 0));
            AddColumn("dbo.SupportServers", "WantsRecording", c => c.Boolean(nullable: false));
            DropColumns("dbo.SupportServers", "HostUrl,ServerType,Name,ModifiedOn,CreatedBy,ModifiedBy,IsDeleted");

            AddColumn("dbo.SessionMessages", "Subject", c => c.String(unicode: false));
            AddColumn("dbo.SessionMessages", "DateCreated", c => c.DateTime(precision: 0));
            AddColumn("dbo.SessionMessages", "Username", c => c.String(unicode: false));
            AddColumn("dbo.SessionMessages", "DateModified", c => c.DateTime(precision: 0));
            AddColumn("dbo.SessionMessages", "Unread", c => c.Boolean(nullable: false));
            // SessionMessages and Locations received the full Audit set in Up, so the same
            // constant drops it here.
            DropColumns("dbo.SessionMessages", Audit);

            DropColumns("dbo.Locations", Audit);

            AddColumn("dbo.InternalChatParticipants", "Modified", c => c.DateTime(precision: 0));
            AddColumn("dbo.InternalChatParticipants", "Created", c => c.DateTime(precision: 0));
            AddColumn("dbo.InternalChatParticipants", "Active", c => c.Boolean(nullable: false));
            // CreatedBy and ModifiedBy are returned to required before the audit columns Up added
            // are dropped. Making them required needs every row to hold a value.
            AlterColumn("dbo.InternalChatParticipants", "ModifiedBy", c => c.String(nullable: false));
            AlterColumn("dbo.InternalChatParticipants", "CreatedBy", c => c.String(nullable: false));
            DropColumns("dbo.InternalChatParticipants", "CreatedOn,ModifiedOn,IsDeleted");

            DropForeignKey("dbo.InternalChatMessages", "InternalChatFileId", "dbo.InternalChatFiles");
            DropIndex("dbo.InternalChatMessages", new[] { "InternalChatFileId" });
            DropColumn("dbo.InternalChatMessages", "InternalChatFileId");

            AddColumn("dbo.InternalChatInvitations", "RosterId", c => c.String(unicode: false));
            AddColumn("dbo.InternalChatInvitations", "Status", c => c.DateTime(precision: 0));
            AddColumn("dbo.InternalChatInvitations", "InvitedToChat", c => c.String(unicode: false));
            AddColumn("dbo.InternalChatInvitations", "FirstView", c => c.DateTime(precision: 0));
            AddColumn("dbo.InternalChatInvitations", "IsGuest", c => c.Boolean(nullable: false));
            DropColumns("dbo.InternalChatInvitations", Audit);

            AddColumn("dbo.InternalChatFiles", "Directory", c => c.String(unicode: false));
            AddColumn("dbo.InternalChatFiles", "InsertedDtm", c => c.DateTime(precision: 0));
            AddColumn("dbo.InternalChatFiles", "S3Key", c => c.String(unicode: false));
            AddColumn("dbo.InternalChatFiles", "ExpiryDtm", c => c.DateTime(precision: 0));
            AddColumn("dbo.InternalChatFiles", "IsCompleted", c => c.Boolean(nullable: false));
            // The table's own added column is joined to Audit with a literal comma to form one
            // list for DropColumns. EVisitLinks, Credentials, ChatRequests, Chats and AuthSyncs
            // use the same pattern.
            DropColumns("dbo.InternalChatFiles", "UniqueIdentifier," + Audit);

            AddColumn("dbo.Hosts", "WelcomeMessage", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "FooterText", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "BackgroundColor", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "ImageColor", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "TextColor", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "CustomCss", c => c.String(unicode: false));
            AddColumn("dbo.Hosts", "CreateDate", c => c.DateTime(precision: 0));
            AddColumn("dbo.Hosts", "DateLastModified", c => c.DateTime(precision: 0));
            AddColumn("dbo.Hosts", "DeletePending", c => c.Boolean(nullable: false));
            DropColumns("dbo.Hosts", "CodeName,Domain,ThemeName,ModuleData,FaviconUrl,CreatedOn,ModifiedOn,ModifiedBy,IsDeleted");

            AddColumn("dbo.GlassSetups", "Description", c => c.String(unicode: false));
            AddColumn("dbo.GlassSetups", "VuzixGlassesVoice", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "GoogleGlassesVoice", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "TelephoneVoice", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "WebRTCVoice", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "IsDefault", c => c.Boolean(nullable: false));
            AddColumn("dbo.GlassSetups", "SipUsername", c => c.String(unicode: false));
            AddColumn("dbo.GlassSetups", "SipPassword", c => c.String(unicode: false));
            AddColumn("dbo.GlassSetups", "DeletedReason", c => c.String(unicode: false));
            AddColumn("dbo.GlassSetups", "DeletedAt", c => c.DateTime(precision: 0));
            AddColumn("dbo.GlassSetups", "ModifiedReason", c => c.String(unicode: false));
            AddColumn("dbo.GlassSetups", "ModifiedAt", c => c.DateTime(precision: 0));
            DropColumns("dbo.GlassSetups", "Name,AreHeadGesturesEnabled,AreVoiceCommandsEnabled,IsVoiceFeedbackEnabled,IsLookingGlassEnabled,IsLocationTrackingEnabled,WebSyncUrl,IceLinkUrl,CreatedOn,ModifiedOn,CreatedBy,ModifiedBy");

            AddColumn("dbo.EVisitLinks", "LinkPath", c => c.String(unicode: false));
            AddColumn("dbo.EVisitLinks", "CreatedByIp", c => c.String(unicode: false));
            AddColumn("dbo.EVisitLinks", "CreatedDateTime", c => c.DateTime(precision: 0));
            AddColumn("dbo.EVisitLinks", "CreatedByUsername", c => c.String(unicode: false));
            AddColumn("dbo.EVisitLinks", "EditedDateTime", c => c.DateTime(precision: 0));
            AddColumn("dbo.EVisitLinks", "Deleted", c => c.Boolean(nullable: false));
            DropColumns("dbo.EVisitLinks", "Url," + Audit);

            AddColumn("dbo.Credentials", "LoginName", c => c.String(unicode: false));
            AddColumn("dbo.Credentials", "TokenCacheDate", c => c.DateTime(precision: 0));
            AddColumn("dbo.Credentials", "PasswordSecureString", c => c.String(unicode: false));
            AddColumn("dbo.Credentials", "TokenString", c => c.String(unicode: false));
            AddColumn("dbo.Credentials", "TokenType", c => c.String(unicode: false));
            AddColumn("dbo.Credentials", "TokenExpirationDate", c => c.DateTime(precision: 0));
            AddColumn("dbo.Credentials", "RefreshTokenString", c => c.String(unicode: false));
            AddColumn("dbo.Credentials", "RefreshTokenExpirationDate", c => c.DateTime(precision: 0));
            AddColumn("dbo.Credentials", "IsRenewable", c => c.Boolean(nullable: false));
            DropColumns("dbo.Credentials", "AccessToken,AccessExpiry,RefreshToken,AuthKey," + Audit);

            AddColumn("dbo.CompanyDomains", "Domain", c => c.String(nullable: false));
            AddColumn("dbo.CompanyDomains", "Modified", c => c.DateTime(precision: 0));
            AddColumn("dbo.CompanyDomains", "Created", c => c.DateTime(precision: 0));
            AddColumn("dbo.CompanyDomains", "Active", c => c.Boolean(nullable: false));
            AlterColumn("dbo.CompanyDomains", "ModifiedBy", c => c.String(nullable: false));
            AlterColumn("dbo.CompanyDomains", "CreatedBy", c => c.String(nullable: false));
            DropColumns("dbo.CompanyDomains", "Name,CreatedOn,ModifiedOn,IsDeleted");

            AlterColumn("dbo.Companies", "GovIdFormat", c => c.String(nullable: false));

            AddColumn("dbo.ChatRequests", "Username", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "Phone", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "InstanceId", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "Active", c => c.Boolean(nullable: false));
            AddColumn("dbo.ChatRequests", "Declined", c => c.Boolean(nullable: false));
            AddColumn("dbo.ChatRequests", "Banned", c => c.Boolean(nullable: false));
            AddColumn("dbo.ChatRequests", "DeviceToken", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "Culture", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "DateCreated", c => c.DateTime(precision: 0));
            AddColumn("dbo.ChatRequests", "FromNumber", c => c.String(unicode: false));
            AddColumn("dbo.ChatRequests", "DateModified", c => c.DateTime(precision: 0));
            AddColumn("dbo.ChatRequests", "Enabled", c => c.Boolean(nullable: false));
            DropColumns("dbo.ChatRequests", "Email,IsSMS,Question,IpAddress,IsVideoSupported,IsHandled,TargetPhoneNumber," + Audit);

            AddColumn("dbo.Chats", "Active", c => c.Boolean(nullable: false));
            AddColumn("dbo.Chats", "UserId", c => c.Guid());
            AddColumn("dbo.Chats", "Name", c => c.String(unicode: false));
            AddColumn("dbo.Chats", "Date", c => c.DateTime(precision: 0));
            AddColumn("dbo.Chats", "SerializedContact", c => c.String(unicode: false));
            AddColumn("dbo.Chats", "DateModified", c => c.DateTime(precision: 0));
            AddColumn("dbo.Chats", "SerializedClientInfo", c => c.Boolean(nullable: false));
            DropColumns("dbo.Chats", "IsEnded,UserClientId," + Audit);

            DropForeignKey("dbo.ChatMessages", "UserId", "dbo.Users");
            AddForeignKey("dbo.ChatMessages", "UserId", "dbo.Users", "Id", cascadeDelete: true);

            AddColumn("dbo.AuthSyncs", "LastQueueColumnName", c => c.String(unicode: false));
            AddColumn("dbo.AuthSyncs", "LastSyncColumnName", c => c.String(unicode: false));
            AddColumn("dbo.AuthSyncs", "LastQueueValue", c => c.String(unicode: false));
            AddColumn("dbo.AuthSyncs", "LastSyncValue", c => c.DateTime(precision: 0));
            AddColumn("dbo.AuthSyncs", "CacheUrl", c => c.String(unicode: false));
            AddColumn("dbo.AuthSyncs", "CacheValue", c => c.DateTime(precision: 0));
            AddColumn("dbo.AuthSyncs", "Enabled", c => c.Boolean(nullable: false));
            DropColumns("dbo.AuthSyncs", "State,Data," + Audit);

            // Affiliations comes last because it came first in Up.
            DropColumns("dbo.Affiliations", Audit);
        }
    }
}
