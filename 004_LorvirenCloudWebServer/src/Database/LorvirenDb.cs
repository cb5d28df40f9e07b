using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Lorviren.Cloud.Attributes;
using Lorviren.Cloud.Models;
using MySql.Data.Entity;
using Chat = Lorviren.Cloud.Models.WaitingRoom.Chat;
using ChatMessage = Lorviren.Cloud.Models.WaitingRoom.ChatMessage;
using ChatRequest = Lorviren.Cloud.Models.WaitingRoom.ChatRequest;

namespace Lorviren.Cloud.Web.Server.Database
{
    /// <summary>
    /// The server's EF6 context. The connection string "LorvirenDb" comes from the site's Web.config
    /// (or the host's App.config); the MySQL provider is registered by MySqlEFConfiguration.
    /// </summary>
    [DbConfigurationType(typeof(MySqlEFConfiguration))]
    public class LorvirenDb : DbContext
    {
        public LorvirenDb()
            : base("name=LorvirenDb")
        {
            // Dates marked with DateTimeKindAttribute come back from the database with their kind set.
            ((IObjectContextAdapter)this).ObjectContext.ObjectMaterialized += (sender, e) => DateTimeKindAttribute.Apply(e.Entity);
        }

        public DbSet<Affiliation> Affiliations { get; set; }
        public DbSet<AuthSync> AuthSyncs { get; set; }
        public DbSet<Chat> Chats { get; set; }
        public DbSet<ChatMessage> ChatMessages { get; set; }
        public DbSet<ChatRequest> ChatRequests { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<CompanyDomain> CompanyDomains { get; set; }
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<ContactDetail> ContactDetails { get; set; }
        public DbSet<Credentials> Credentials { get; set; }
        public DbSet<Department> Departments { get; set; }
        public DbSet<Device> Devices { get; set; }
        public DbSet<VoiceCommand> GlassCommands { get; set; }
        public DbSet<GlassSetup> GlassConfigurations { get; set; }
        public DbSet<WiFiNetwork> GlassNetworks { get; set; }
        public DbSet<VoicePhrase> GlassPhrases { get; set; }
        public DbSet<Host> Hosts { get; set; }
        public DbSet<InternalChat> InternalChats { get; set; }
        public DbSet<InternalChatFile> InternalChatFiles { get; set; }
        public DbSet<InternalChatInvitation> InternalChatInvitations { get; set; }
        public DbSet<InternalChatMessage> InternalChatMessages { get; set; }
        public DbSet<InternalChatParticipant> InternalChatParticipants { get; set; }
        public DbSet<Invitation> Invitations { get; set; }
        public DbSet<License> Licenses { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<Participant> Participants { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<RemoteCamera> RemoteCameras { get; set; }
        public DbSet<Session> Sessions { get; set; }
        public DbSet<SessionFile> SessionFiles { get; set; }
        public DbSet<SessionMessage> SessionMessages { get; set; }
        public DbSet<SupportServer> SupportServers { get; set; }
        public DbSet<User> Users { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Input-only fields of the account form; only PasswordHash is stored.
            modelBuilder.Entity<User>()
                .Ignore(u => u.Password)
                .Ignore(u => u.ConfirmPassword)
                .Ignore(u => u.ClaimCode)
                .Ignore(u => u.SendClaimAccountEmail);

            // Company and SupportServer point at each other: SupportServers.CompanyId (cascading) and
            // Companies.PrimaryAuthSourceId.
            modelBuilder.Entity<Company>()
                .HasMany(c => c.SupportServers)
                .WithRequired(s => s.Company)
                .HasForeignKey(s => s.CompanyId);
            modelBuilder.Entity<Company>()
                .HasOptional(c => c.PrimaryAuthSource)
                .WithMany()
                .HasForeignKey(c => c.PrimaryAuthSourceId);

            // Coordinates keep the six decimals their columns have since the LocationUpdates migration.
            modelBuilder.Entity<Location>().Property(l => l.Latitude).HasPrecision(18, 6);
            modelBuilder.Entity<Location>().Property(l => l.Longitude).HasPrecision(18, 6);

            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Keeps the audit timestamps (read-only to callers) in UTC: CreatedOn when a row is added,
        /// ModifiedOn on every save of it.
        /// </summary>
        public override int SaveChanges()
        {
            var now = DateTime.UtcNow;
            foreach (var entry in ChangeTracker.Entries().Where(e => e.State == EntityState.Added || e.State == EntityState.Modified))
            {
                if (!entry.CurrentValues.PropertyNames.Contains("ModifiedOn"))
                {
                    continue;
                }
                if (entry.State == EntityState.Added && entry.CurrentValues["CreatedOn"] == null)
                {
                    entry.CurrentValues["CreatedOn"] = now;
                }
                entry.CurrentValues["ModifiedOn"] = now;
            }
            return base.SaveChanges();
        }
    }
}
