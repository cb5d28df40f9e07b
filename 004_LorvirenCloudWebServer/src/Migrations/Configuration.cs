/*
 * Seeds the MySQL-backed LorvirenDb after Entity Framework migrations run, and points migration
 * SQL at a MySQL generator that strips schema prefixes. Seed first wipes and rebuilds the default
 * glass voice-command setup. It then adds a host and four products only when those tables are
 * empty, and on every run upserts the main company and its four admin users. Only when no company
 * existed before the run does it add two more companies, twenty example users, two departments and
 * a set of contacts. EnsureCompany and EnsureUser are the shared upsert helpers, and EnsureUser's
 * save also flushes whatever earlier steps queued without saving.
 */
namespace Lorviren.Cloud.Web.Server.Migrations
{
    using Database;
    using MySql.Data.Entity;
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Sql;
    using System.Data.Entity.Migrations.Model;
    using System.Linq;
    using Lorviren.Cloud.Models;
    using Lorviren.Cloud.Enums;
    using Lorviren.Cloud.Web.Server.Managers;

    /// <summary>
    /// Migrations configuration for LorvirenDb. The migrator calls Seed once migrating is done, so
    /// every statement here runs again on each update and must cope with data that is already
    /// present.
    /// </summary>
    public sealed class Configuration : DbMigrationsConfiguration<LorvirenDb>
    {
        public Configuration()
        {
            // With automatic migrations off, schema changes happen only through explicit migration
            // classes.
            AutomaticMigrationsEnabled = false;

            // The provider name has to match the MySQL connection's provider invariant name for
            // this generator to be used. It replaces the stock MySQL generator, so foreign-key
            // statements lose their dbo. prefix.
            SetSqlGenerator("MySql.Data.MySqlClient", new FixedMySqlMigrationSqlGenerator());
        }

        /// <summary>
        /// Upserts one user keyed by Username, saves at once and returns the tracked entity so
        /// callers can read its Id. Every profile field and role flag is overwritten from the
        /// arguments on each run, so a seeded user's roles or timezone edited in the database are
        /// undone by the next update. The password is written only when none is stored yet.
        /// </summary>
        private User EnsureUser(LorvirenDb context, string userName, string displayName, string password, int companyId, bool isAdmin, bool isSuperAdmin, bool isGlassesAdmin, bool isDoctor, string language, string preferredTZ)
        {
            // FirstOrDefault yields null for an unknown name, which leads to a new User below.
            var user = context.Users.Where(u => u.Username == userName)
                                     .FirstOrDefault();

            if (user == null)
                user = new User();

            user.Username = userName;
            user.DisplayName = displayName;
            user.IsAdmin = isAdmin;
            user.IsSuperAdmin = isSuperAdmin;
            user.IsGlassesAdmin = isGlassesAdmin;
            user.IsDoctor = isDoctor;
            user.Language = language;
            user.PreferredTimezone = preferredTZ;
            user.CompanyId = companyId;

            // This is read before SetPassword can touch the hash. A user loaded with a non-empty
            // PasswordHash keeps it, so a password changed after seeding survives reruns, while a
            // new user or one whose hash is null or zero-length gets the seed password.
            var passwordAlreadyCreatedOverride = user.PasswordHash != null && user.PasswordHash.Length > 0;

            // AddOrUpdate matches on Username rather than on the key, so a new User instance is
            // inserted and an existing row is updated.
            context.Users.AddOrUpdate(u => u.Username, user);
            if (!passwordAlreadyCreatedOverride)
                UserManager.SetPassword(user, password); // do this before save, so it saves as one operation, not arbitrarily

            // This save also flushes anything earlier code queued without saving, such as the
            // products from Seed and the CompanyDomain from EnsureCompany.
            context.SaveChanges();

            return user;
        }

        /// <summary>
        /// Finds a company that is not deleted and whose Name or CodeName equals domain ignoring
        /// case, or creates one, then makes sure it has a domain row. On an existing company only
        /// blank settings are filled in, so values changed later stay. For example, a company with
        /// TransferMode "web" and an empty Subdomain gets subdomain written and saved, and keeps
        /// its TransferMode.
        /// </summary>
        private Company EnsureCompany(LorvirenDb context, string domain, string defaultSection, string defaultCollageSection, string transferMode, string subdomain)
        {
            var company = context.Companies.Where(c => (c.Name.Equals(domain, StringComparison.InvariantCultureIgnoreCase) || c.CodeName.Equals(domain, StringComparison.InvariantCultureIgnoreCase)) && !c.IsDeleted).FirstOrDefault();

            if (company == null)
            {
                company = new Company() { Name = domain, CodeName = domain, DefaultCollageSection = defaultCollageSection, DefaultSection = defaultSection, TransferMode = transferMode, Subdomain = subdomain };

                // AddOrUpdate keys on Name, so a stored row matching this Name that the lookup
                // above skipped, such as a deleted one, is updated rather than added again.
                context.Companies.AddOrUpdate(c => c.Name, company);
                // This is saved straight away so the database assigns company.Id, which the domain
                // lookup below and the EnsureUser calls rely on.
                context.SaveChanges();
            }
            else
            {
                // Any of the four blank-field checks below sets this, so the save happens only
                // when something was filled in.
                bool changed = false;

                if (string.IsNullOrWhiteSpace(company.DefaultCollageSection))
                {
                    company.DefaultCollageSection = defaultCollageSection;
                    changed = true;
                }

                if (string.IsNullOrWhiteSpace(company.DefaultSection))
                {
                    company.DefaultSection = defaultSection;
                    changed = true;
                }

                if (string.IsNullOrWhiteSpace(company.TransferMode))
                {
                    company.TransferMode = transferMode;
                    changed = true;
                }

                if (string.IsNullOrWhiteSpace(company.Subdomain))
                {
                    company.Subdomain = subdomain;
                    changed = true;
                }

                if (changed)
                    context.SaveChanges();
            }

            // Only the company's first domain row is checked. A company that already has any
            // domain gets no new one, even when domain differs from it.
            var companyDomain = context.CompanyDomains.Where(cd => cd.CompanyId == company.Id).FirstOrDefault();

            if (companyDomain == null)
            {
                companyDomain = new CompanyDomain() { CompanyId = company.Id, Name = domain };
                // The row is queued but not saved here. It reaches the database with the next
                // SaveChanges, which in Seed is the EnsureUser call that follows each
                // EnsureCompany.
                context.CompanyDomains.Add(companyDomain);
            }

            return company;
        }

        /// <summary>
        /// Each block checks its own table first, so a second run against the same database adds no
        /// duplicate hosts, products, departments or contacts.
        /// </summary>
        protected override void Seed(LorvirenDb context)
        {
            Console.WriteLine("Running Seed");

            GuaranteeDefaults(context);

            Console.WriteLine("Generating default data...");

            // The host is added only to an empty Hosts table, so an existing host row is left as
            // it is.
            int hostsCount = context.Hosts.Count();

            if (hostsCount == 0)
            {
                context.Hosts.Add(new Host()
                {
                    Id = 0,

                    Name = "Lorviren Cloud",
                    CodeName = "medwebcloud",

                    Domain = "lorviren-cloud.example",
                    ThemeName = "ext-all-gray",

                    ModuleData = "collage,mymedweb,evisit,internalchat",

                    CollageName = "Collage",
                    EVisitName = "E-Visit",
                    MyLorvirenName = "My Lorviren",
                    InternalChatName = "Internal Chat",
                    LookingGlassName = "Looking Glass",
                    VitalsPlusName = "Vitals+",
                });
                context.SaveChanges();
            }

            // The four products are only queued. The first SaveChanges that follows, inside
            // EnsureCompany or EnsureUser, writes them.
            int productCount = context.Products.Count();

            if (productCount == 0)
            {
                context.Products.Add(new Product()
                {
                    CodeName = "collage-android",
                    Name = "Collage/Android",
                });
                context.Products.Add(new Product()
                {
                    CodeName = "collage-ios",
                    Name = "Collage/iOS",
                });
                context.Products.Add(new Product()
                {
                    CodeName = "collage-web",
                    Name = "Collage/Web",
                });
                context.Products.Add(new Product()
                {
                    CodeName = "collage-win",
                    Name = "Collage/Windows",
                });
            }

            // If the database is brand new, populate it with example users, departments, and contacts
            bool freshDb = context.Companies.Count() == 0;

            // freshDb has to be read before this call. EnsureCompany creates the main company on
            // an empty database, and after that the count could no longer identify a new database.
            var lorvirenCompany = EnsureCompany(context, "lorviren.example", "evisit", "devices", "web", "mw");

            // These four admin accounts are upserted on every run, so their roles, company and
            // timezone are restored each time while passwords set earlier are kept.
            EnsureUser(context, "admin@lorviren.example", "Lorviren Admin", "<admin-password>", lorvirenCompany.Id, isAdmin: true, isSuperAdmin: true, isGlassesAdmin: true, isDoctor: false, language: "en-US", preferredTZ: "America/Los_Angeles");
            EnsureUser(context, "scarter@lorviren.example", "Sam Carter (MW)", "<password-1>", lorvirenCompany.Id, isAdmin: true, isSuperAdmin: true, isGlassesAdmin: true, isDoctor: false, language: "en-US", preferredTZ: "America/Los_Angeles");
            EnsureUser(context, "lmorgan@lorviren.example", "Lee Morgan (MW)", "<password-2>", lorvirenCompany.Id, isAdmin: true, isSuperAdmin: true, isGlassesAdmin: true, isDoctor: false, language: "en-US", preferredTZ: "America/Vancouver");
            EnsureUser(context, "kparker@lorviren.example", "Kim Parker (MW)", "<password-3>", lorvirenCompany.Id, isAdmin: true, isSuperAdmin: true, isGlassesAdmin: true, isDoctor: false, language: "en-US", preferredTZ: "America/Vancouver");

            // Only generate fake users on fresh DB creation
            if (freshDb)
            {
                // This runs only on a fresh database. Each company is created before the users
                // that take its Id.
                var exampleCompany = EnsureCompany(context, "example.com", "evisit", "devices", "web", "ex");

                EnsureUser(context, "sam.carter@partner.example", "Sam Carter (FM)", "<password-1>", exampleCompany.Id, isAdmin: true, isSuperAdmin: true, isGlassesAdmin: true, isDoctor: false, language: "en-US", preferredTZ: "America/Los_Angeles");
                EnsureUser(context, "lee.morgan@partner.example", "Lee Morgan (FM)", "<password-2>", exampleCompany.Id, isAdmin: true, isSuperAdmin: true, isGlassesAdmin: true, isDoctor: false, language: "en-US", preferredTZ: "America/Vancouver");

                // This company holds only the next user, even though the two users above share its
                // mail domain. Company membership comes from the companyId argument, not from the
                // address.
                var fmCompany = EnsureCompany(context, "partner.example", "evisit", "devices", "web", "alpha-cloud");

                EnsureUser(context, "kim.parker@partner.example", "Kim Parker (FM)", "<password-3>", fmCompany.Id, isAdmin: true, isSuperAdmin: false, isGlassesAdmin: true, isDoctor: false, language: "en-US", preferredTZ: "America/Vancouver");

                // Each row is a display name, a username and a marker that the loop below reads.
                string[,] tempUsers = {
                {"Margaret Mckee","margaretmckee@example.com","EXAMPLE"},
                {"Kathrine Eaton","kathrineeaton@example.com","EXAMPLE"},
                {"Leah Bowers","leahbowers@example.com","EXAMPLE"},
                {"Audra Roberson","audraroberson@example.com","EXAMPLE"},
                {"Elvia Sargent","elviasargent@example.com","EXAMPLE"},
                {"Bianca Leach","biancaleach@example.com","EXAMPLE"},
                {"Christie Garner","christiegarner@example.com","EXAMPLE"},
                {"Shawna Hendricks","shawnahendricks@example.com","EXAMPLE"},
                {"Faye Mcfarland","fayemcfarland@example.com","EXAMPLE"},
                {"Tricia Sherman","triciasherman@example.com","EXAMPLE"},
                {"Villarreal Mccarty","villarrealmccarty@example.com","EXAMPLE"},
                {"Greer Taylor","greertaylor@example.com",""},
                {"Chris Benson","chrisbenson@example.com",""},
                {"Hood Alston","hoodalston@example.com","EXAMPLE"},
                {"Bennett Vargas","bennettvargas@example.com","EXAMPLE"},
                {"Leach Whitney","leachwhitney@example.com","EXAMPLE"},
                {"Ashlee Frederick","ashleefrederick@example.com","EXAMPLE"},
                {"Joy Peters","joypeters@example.com","EXAMPLE"},
                {"Kathryn Haynes","kathrynhaynes@example.com","EXAMPLE"},
                {"Jami Gill","jamigill@example.com","EXAMPLE"}
            };
                // The array is 20 rows by 3 columns, so Length / 3 gives 60 / 3 = 20 rows.
                for (int i = 0; i < tempUsers.Length / 3; i++)
                {
                    // The third column decides both role and company. "EXAMPLE" rows become
                    // non-doctors in the example company, and rows with an empty value become
                    // doctors in the main company.
                    var isDoctor = !tempUsers[i, 2].Equals("EXAMPLE");

                    var companyId = tempUsers[i, 2].Equals("EXAMPLE") ? exampleCompany.Id : lorvirenCompany.Id;

                    // Each example user gets a random password that no one knows; the account is
                    // reached through a password reset.
                    EnsureUser(context, tempUsers[i, 1], tempUsers[i, 0], Guid.NewGuid().ToString("N"), companyId, isAdmin: false, isSuperAdmin: false, isGlassesAdmin: false, isDoctor: isDoctor, language: "en-US", preferredTZ: "America/Los_Angeles");
                }

                // Departments are created only when none exist, then assigned to two of the users
                // whose marker is empty.
                if (context.Departments.Count() == 0)
                {
                    var dp1 = new Department() { Name = "ER" };
                    context.Departments.Add(dp1);

                    var dp2 = new Department() { Name = "Cardio" };
                    context.Departments.Add(dp2);

                    // The users below need dp1.Id and dp2.Id, which this save fills in from the
                    // database.
                    context.SaveChanges();

                    // Both usernames come from the rows with an empty third column above, so
                    // those users exist by this point.
                    var us1 = context.Users.Include(u => u.Department).Where(u => u.Username == "chrisbenson@example.com").FirstOrDefault();
                    us1.DepartmentId = dp1.Id;

                    context.SaveChanges();

                    var us2 = context.Users.Include(u => u.Department).Where(u => u.Username == "greertaylor@example.com").FirstOrDefault();
                    us2.DepartmentId = dp2.Id;

                    context.SaveChanges();
                }

                // Contacts are seeded only into an empty table. All seven are built in memory and
                // written by the single save at the end of this block.
                bool hasContacts = context.Contacts.Count() > 0;

                if (!hasContacts)
                {
                    // All the contacts are owned by this user, who is seeded above on every run.
                    var owner = context.Users.Where(u => u.Username == "scarter@lorviren.example").FirstOrDefault();

                    // Details are child rows held in the ContactDetails collection. Adding the
                    // contact to the set also adds these new details, so they are inserted
                    // together.
                    var contact1 = new Contact
                    {
                        GivenName = "Jordan",
                        FamilyName = "Reed",
                        MiddleName = "A",
                        OwnerUserId = owner.Id,
                        ContactType = ContactType.Personal,
                    };

                    // TypeName names the kind of detail and Level1Name its label. An address also
                    // uses Level2Name for the part of the address given in Value.
                    contact1.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "work", Value = "555-010-0100" });
                    contact1.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "work", Value = "jordan.reed@partner.example" });
                    contact1.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "personal", Value = "jreed@mail.example" });
                    contact1.ContactDetails.Add(new ContactDetail { TypeName = "address", Level1Name = "home", Level2Name = "street", Value = "100 Example St" });

                    var contact2 = new Contact
                    {
                        GivenName = "Bill",
                        FamilyName = "Smith",
                        MiddleName = "",
                        OwnerUserId = owner.Id,
                        ContactType = ContactType.Personal,
                    };

                    contact2.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "personal", Value = "bill.smith@mail.example" });

                    // Nothing is saved yet. These two and the five below go in with the final
                    // save.
                    context.Contacts.Add(contact1);
                    context.Contacts.Add(contact2);

                    var contact3 = new Contact
                    {
                        GivenName = "Addie",
                        FamilyName = "Macias",
                        MiddleName = "T",
                        OwnerUserId = owner.Id,
                        ContactType = ContactType.Personal,
                    };

                    contact3.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "fugiat ea irure", Value = "(904) 587-3833" });
                    contact3.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "magna", Value = "solishansen@obones.com" });
                    contact3.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "home", Value = "wolfaguirre@webiotic.com" });
                    contact3.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "commodo anim eu", Value = "kellerblankenship@anacho.com" });

                    var contact4 = new Contact
                    {
                        GivenName = "Rhoda",
                        FamilyName = "Roach",
                        MiddleName = "B",
                        OwnerUserId = owner.Id,
                        ContactType = ContactType.Personal,
                    };

                    contact4.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "pariatur cillum", Value = "(814) 539-2760" });
                    contact4.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "home", Value = "wongmcdonald@gynko.com" });

                    var contact5 = new Contact
                    {
                        GivenName = "Beverley",
                        FamilyName = "Zamora",
                        MiddleName = "M",
                        OwnerUserId = owner.Id,
                        ContactType = ContactType.Personal,
                    };

                    contact5.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "home", Value = "(913) 562-2088" });
                    contact5.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "veniam", Value = "suemartin@mantro.com" });

                    var contact6 = new Contact
                    {
                        GivenName = "Eula",
                        FamilyName = "Thomas",
                        MiddleName = "U",
                        OwnerUserId = owner.Id,
                        ContactType = ContactType.Personal,
                    };

                    contact6.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "Lorem proident labore", Value = "(873) 423-2601" });
                    contact6.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "amet anim", Value = "(962) 423-2223" });
                    contact6.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "home", Value = "(899) 519-3643" });

                    var contact7 = new Contact
                    {
                        GivenName = "Macdonald",
                        FamilyName = "Ayala",
                        MiddleName = "E",
                        OwnerUserId = owner.Id,
                        ContactType = ContactType.Personal,
                    };

                    contact7.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "home", Value = "(915) 476-3998" });
                    contact7.ContactDetails.Add(new ContactDetail { TypeName = "phone", Level1Name = "home", Value = "(982) 496-2932" });
                    contact7.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "home", Value = "deborahyoung@gonkle.com" });
                    contact7.ContactDetails.Add(new ContactDetail { TypeName = "email", Level1Name = "magna", Value = "christensenwebb@letpro.com" });

                    context.Contacts.Add(contact3);
                    context.Contacts.Add(contact4);
                    context.Contacts.Add(contact5);
                    context.Contacts.Add(contact6);
                    context.Contacts.Add(contact7);
                }

                // This save writes the contacts and their details. It also runs when contacts
                // already existed.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes every glass phrase, command, network and configuration, then builds the Default
        /// setup again. As a result, any edit to the glass configuration in the database is
        /// replaced by this built-in one on each run.
        /// </summary>
        private void GuaranteeDefaults(LorvirenDb context)
        {
            // The sets are listed from phrases up to configurations, the reverse of how the setup
            // below nests phrases inside commands inside a configuration. All of them are removed
            // in one save before the rebuild.
            context.GlassPhrases.RemoveRange(context.GlassPhrases);
            context.GlassCommands.RemoveRange(context.GlassCommands);
            context.GlassNetworks.RemoveRange(context.GlassNetworks);
            context.GlassConfigurations.RemoveRange(context.GlassConfigurations);
            context.SaveChanges();

            // After the saved deletes the table is empty, so this branch is expected to run each
            // time.
            int configsCount = context.GlassConfigurations.Count();

            if (configsCount == 0)
            {
                // A null CompanyId binds this setup to no company, and a null DefaultSessionId
                // sets no default session.
                var config1 = new GlassSetup
                {
                    CompanyId = null,

                    DefaultSessionId = null,

                    IsLocationTrackingEnabled = true,
                    IsLookingGlassEnabled = true,
                    IsVoiceFeedbackEnabled = false,

                    AreHeadGesturesEnabled = true,
                    AreVoiceCommandsEnabled = true,

                    Name = "Default",
                };

                // Each VoiceCommand pairs a Key with the phrases that trigger it. Sensitivity is
                // stored per phrase, so two phrasings of one command can carry different values.
                var voiceCmdWake = new VoiceCommand { Key = "start-listening" };
                voiceCmdWake.Phrases.Add(new VoicePhrase { Phrase = "wakeup", Sensitivity = 70 });
                voiceCmdWake.Phrases.Add(new VoicePhrase { Phrase = "wake up", Sensitivity = 70 });
                config1.VoiceCommands.Add(voiceCmdWake);

                var voiceCmdSleep = new VoiceCommand { Key = "stop-listening" };
                voiceCmdSleep.Phrases.Add(new VoicePhrase { Phrase = "go to sleep", Sensitivity = 80 });
                voiceCmdSleep.Phrases.Add(new VoicePhrase { Phrase = "goto sleep", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdSleep);

                // help is added with no phrases, so the setup stores this key without any phrase
                // for it.
                var voiceCmdHelp = new VoiceCommand { Key = "help" };
                config1.VoiceCommands.Add(voiceCmdHelp);

                var voiceCmdWho = new VoiceCommand { Key = "who-is-here" };
                voiceCmdWho.Phrases.Add(new VoicePhrase { Phrase = "who's here", Sensitivity = 65 });
                config1.VoiceCommands.Add(voiceCmdWho);

                var voiceCmdSnapshot = new VoiceCommand { Key = "take-photo" };
                voiceCmdSnapshot.Phrases.Add(new VoicePhrase { Phrase = "snapshot", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdSnapshot);

                var voiceCmdShowImages = new VoiceCommand { Key = "show-images" };
                voiceCmdShowImages.Phrases.Add(new VoicePhrase { Phrase = "show images", Sensitivity = 90 });
                config1.VoiceCommands.Add(voiceCmdShowImages);
                var voiceCmdHideImages = new VoiceCommand { Key = "hide-images" };
                voiceCmdHideImages.Phrases.Add(new VoicePhrase { Phrase = "hide images", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdHideImages);
                var voiceCmdNextImages = new VoiceCommand { Key = "next-image" };
                voiceCmdNextImages.Phrases.Add(new VoicePhrase { Phrase = "next image", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdNextImages);
                var voiceCmdPrevImage = new VoiceCommand { Key = "prev-image" };
                voiceCmdPrevImage.Phrases.Add(new VoicePhrase { Phrase = "previous image", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdPrevImage);

                var voiceCmdZoomInImage = new VoiceCommand { Key = "zoom-in-image" };
                voiceCmdZoomInImage.Phrases.Add(new VoicePhrase { Phrase = "zoom in", Sensitivity = 60 });
                config1.VoiceCommands.Add(voiceCmdZoomInImage);
                var voiceCmdZoomOutImage = new VoiceCommand { Key = "zoom-out-image" };
                voiceCmdZoomOutImage.Phrases.Add(new VoicePhrase { Phrase = "zoom out", Sensitivity = 60 });
                config1.VoiceCommands.Add(voiceCmdZoomOutImage);

                var voiceCmdPanUpImage = new VoiceCommand { Key = "pan-up-image" };
                voiceCmdPanUpImage.Phrases.Add(new VoicePhrase { Phrase = "pan up", Sensitivity = 60 });
                config1.VoiceCommands.Add(voiceCmdPanUpImage);
                var voiceCmdPanDownImage = new VoiceCommand { Key = "pan-down-image" };
                voiceCmdPanDownImage.Phrases.Add(new VoicePhrase { Phrase = "pan down", Sensitivity = 60 });
                config1.VoiceCommands.Add(voiceCmdPanDownImage);
                var voiceCmdPanLeftImage = new VoiceCommand { Key = "pan-left-image" };
                voiceCmdPanLeftImage.Phrases.Add(new VoicePhrase { Phrase = "pan left", Sensitivity = 60 });
                config1.VoiceCommands.Add(voiceCmdPanLeftImage);
                var voiceCmdPanRightImage = new VoiceCommand { Key = "pan-right-image" };
                voiceCmdPanRightImage.Phrases.Add(new VoicePhrase { Phrase = "pan right", Sensitivity = 60 });
                config1.VoiceCommands.Add(voiceCmdPanRightImage);

                var voiceCmdShowVids = new VoiceCommand { Key = "show-videos" };
                voiceCmdShowVids.Phrases.Add(new VoicePhrase { Phrase = "show video", Sensitivity = 60 });
                config1.VoiceCommands.Add(voiceCmdShowVids);
                var voiceCmdHideVids = new VoiceCommand { Key = "hide-videos" };
                voiceCmdHideVids.Phrases.Add(new VoicePhrase { Phrase = "hide video", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdHideVids);
                var voiceCmdNextVids = new VoiceCommand { Key = "next-video" };
                voiceCmdNextVids.Phrases.Add(new VoicePhrase { Phrase = "next video", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdNextVids);
                var voiceCmdPrevVid = new VoiceCommand { Key = "prev-video" };
                voiceCmdPrevVid.Phrases.Add(new VoicePhrase { Phrase = "previous video", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdPrevVid);
                var voiceCmdPlayVid = new VoiceCommand { Key = "play-video" };
                voiceCmdPlayVid.Phrases.Add(new VoicePhrase { Phrase = "play video", Sensitivity = 90 });
                config1.VoiceCommands.Add(voiceCmdPlayVid);
                var voiceCmdStopVid = new VoiceCommand { Key = "stop-video" };
                voiceCmdStopVid.Phrases.Add(new VoicePhrase { Phrase = "stop video", Sensitivity = 90 });
                config1.VoiceCommands.Add(voiceCmdStopVid);
                var voiceCmdPauseVid = new VoiceCommand { Key = "pause-video" };
                voiceCmdPauseVid.Phrases.Add(new VoicePhrase { Phrase = "pause video", Sensitivity = 90 });
                config1.VoiceCommands.Add(voiceCmdPauseVid);
                var voiceCmdResumeVid = new VoiceCommand { Key = "resume-video" };
                voiceCmdResumeVid.Phrases.Add(new VoicePhrase { Phrase = "resume video", Sensitivity = 90 });
                config1.VoiceCommands.Add(voiceCmdResumeVid);

                var voiceCmdShowStream = new VoiceCommand { Key = "show-stream" };
                voiceCmdShowStream.Phrases.Add(new VoicePhrase { Phrase = "show stream", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdShowStream);
                var voiceCmdHideStream = new VoiceCommand { Key = "hide-stream" };
                voiceCmdHideStream.Phrases.Add(new VoicePhrase { Phrase = "hide stream", Sensitivity = 80 });
                config1.VoiceCommands.Add(voiceCmdHideStream);

                // Adding the configuration also adds every command and phrase attached to it, so
                // one save inserts the whole tree.
                context.GlassConfigurations.Add(config1);

                context.SaveChanges();
            }
        }
    }
}
