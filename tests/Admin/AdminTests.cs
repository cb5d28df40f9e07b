/*
 * Integration tests that drive the admin managers against a real database, which the constructor
 * prepares before every test. Most tests build their own companies and users through the helpers
 * and give them random-suffixed names. That lets runs share the database without clashing, and
 * lets filters single out one test's rows. The calls pass a super admin or a narrower user
 * together with the current company, because both decide what a call may read or change. The
 * assertions fix the observable rules: audit fields cannot be set by the caller, deletes are soft,
 * rights are narrowed, subdomains stay unique and mapped, and licences are filtered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Queryable;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Xunit;

namespace Lorviren.Tests.Admin
{
    /// <summary>The admin calls of 004 (generic CRUD and its hooks, companies and signup, licences) on the migrated
    /// and seeded database of tests/App.config.</summary>
    public class AdminTests
    {
        /// <summary>
        /// A user whose only set flag is IsSuperAdmin, used wherever a test wants the widest rights
        /// and no company of its own.
        /// </summary>
        private static readonly User SuperAdmin = new User { IsSuperAdmin = true };
        /// <summary>
        /// Shared empty list, passed wherever a call takes a list of names and the test wants none.
        /// </summary>
        private static readonly List<string> None = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for every test, so the database is ensured before each one,
        /// not once per class.
        /// </summary>
        public AdminTests()
        {
            TestDatabase.Ensure();
        }

        /// <summary>
        /// Appends the first 10 hex digits of a fresh GUID, e.g. "Crud " becomes "Crud " plus 10
        /// characters. Names, subdomains and keys therefore differ between runs against the same
        /// database.
        /// </summary>
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>
        /// Goes through CompanyManager rather than raw inserts, so a company made here is set up
        /// the same way the application sets one up.
        /// </summary>
        private static Company NewCompany(string name, string subdomain = null)
        {
            using (var db = new LorvirenDb()) return CompanyManager.CreateCompany(db, name, subdomain);
        }

        /// <summary>
        /// Inserts straight through the context and skips GenericManager's rights and hooks, so
        /// that tests get a plain user to act as, or act on.
        /// </summary>
        private static User NewUser(int companyId, string name)
        {
            using (var db = new LorvirenDb())
            {
                var user = db.Users.Add(new User { Username = name + "@admin.example", DisplayName = name, CompanyId = companyId });
                db.SaveChanges();
                return user;
            }
        }

        [Fact]
        public void GenericCrudFiltersSortsPagesSoftDeletesAndKeepsTheAuditFields()
        {
            var company = NewCompany(Unique("Crud "));
            var tag = Unique("crud");
            var forged = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Every created user carries a forged CreatedOn and CreatedBy, so the assertions below
            // can show that the create path overwrites audit fields.
            User Create(string name, string phone) => GenericManager.CreateEntity<User>(new User { Username = tag + name + "@admin.example", DisplayName = tag + " " + name, Phone = phone,
                CompanyId = company.Id, CreatedOn = forged, CreatedBy = "forger" }, None, SuperAdmin, company);
            var ann = Create("Ann", null);
            var bob = Create("Bob", "555 0100");
            var cid = Create("Cid", null);
            Assert.NotEqual(forged, ann.CreatedOn);
            Assert.Null(ann.CreatedBy);

            // Only DisplayName, CreatedOn and CreatedBy are named in the field list. Phone, though
            // set, is not named and must keep "555 0100". The named audit fields must still not
            // take the forged values. Naming "Company" in the second list is what lets
            // bobby.Company be read below.
            var bobby = GenericManager.UpdateEntity(new User { DisplayName = tag + " Bobby", Phone = "555 0199", CreatedOn = forged, CreatedBy = "forger" }, bob.Id,
                new List<string> { "DisplayName", "CreatedOn", "CreatedBy" }, new List<string> { "Company" }, SuperAdmin, company);
            Assert.Equal(tag + " Bobby", bobby.DisplayName);
            Assert.Equal("555 0100", bobby.Phone);
            Assert.NotEqual(forged, bobby.CreatedOn);
            Assert.Null(bobby.CreatedBy);
            Assert.Equal(company.Name, bobby.Company.Name);

            // Soft delete: Cid drops out of the default list below but is still counted with the
            // IsDeleted "ALL" filter.
            GenericManager.DeleteEntity<User>(null, cid.Id, SuperAdmin, company);
            var named = FilterBranch.JoinOr(new FilterValue("Username", ann.Username, FilterValueOperator.EqualTo), new FilterValue("Username", bob.Username, FilterValueOperator.EqualTo),
                new FilterValue("Username", cid.Username, FilterValueOperator.EqualTo));
            // The OR of the three usernames, ANDed with a company check, keeps other tests' users
            // out of the counts.
            var mine = new FilterBranch(named, new FilterExpression<User>(u => u.CompanyId == company.Id), FilterBranchOperator.And);
            // Trace: Cid is deleted, leaving Ann and Bobby, so total is 2. Sorting DisplayName
            // descending puts tag+" Bobby" before tag+" Ann". Page(0, 1) then returns only Bob.
            var page = (List<User>)GenericManager.GetEntityList<User>(new Filter[] { mine }, new[] { new Sort("DisplayName", SortDirection.Descending) }, new Page(0, 1),
                out int total, None, None, SuperAdmin, company);
            Assert.Equal(2, total);
            Assert.Equal(bob.Id, page.Single().Id);
            // Adding IsDeleted "ALL" brings the deleted Cid back into the count, giving 3. A
            // Page(0, 0) is passed because only the total matters here.
            GenericManager.GetEntityList<User>(new Filter[] { mine, new FilterValue("IsDeleted", "ALL", FilterValueOperator.EqualTo) }, new Sort[0], new Page(0, 0),
                out total, None, None, SuperAdmin, company);
            Assert.Equal(3, total);

            // The bulk delete by a Contains filter on the tag must soft-delete all three rows. The
            // raw count proves they are still stored with IsDeleted set.
            GenericManager.DeleteEntityList<User>(new Filter[] { new FilterValue("Username", tag, FilterValueOperator.Contains) }, SuperAdmin, company);
            using (var db = new LorvirenDb()) Assert.Equal(3, db.Users.Count(u => u.Username.Contains(tag) && u.IsDeleted));
        }

        [Fact]
        public void AUserWhoIsNotAnAdminEditsOnlyThemselvesAndNotTheirRights()
        {
            var home = NewCompany(Unique("Home "));
            var clerk = NewUser(home.Id, Unique("clerk"));
            // The stranger belongs to a second company, so the checks below cover both the
            // non-admin case and the cross-company admin case.
            var stranger = NewUser(NewCompany(Unique("Other ")).Id, Unique("stranger"));

            // A plain user editing someone else gets a generic Exception carrying this exact
            // message.
            var ex = Assert.Throws<Exception>(() => GenericManager.UpdateEntity(new User { DisplayName = "taken over" }, stranger.Id, new List<string> { "DisplayName" }, None, clerk, home));
            Assert.Equal("You do not have permission to update this model.", ex.Message);
            var boss = new User { IsAdmin = true, CompanyId = home.Id };
            // Being an admin is not enough to edit a user of another company, even when the new
            // CompanyId claims the admin's own company.
            Assert.Throws<Exception>(() => GenericManager.UpdateEntity(new User { DisplayName = "taken over", CompanyId = home.Id }, stranger.Id, new List<string> { "DisplayName", "CompanyId" }, None, boss, home));
            Assert.Equal(stranger.DisplayName, UserManager.GetUser(stranger.Id).DisplayName);

            // Editing oneself is allowed, but the rights flags and the company named in the field
            // list are dropped. Only DisplayName actually changes.
            var self = GenericManager.UpdateEntity(new User { DisplayName = "Clerk", IsAdmin = true, IsSuperAdmin = true, CompanyId = stranger.CompanyId }, clerk.Id,
                new List<string> { "DisplayName", "IsAdmin", "IsSuperAdmin", "CompanyId" }, None, clerk, home);
            Assert.Equal("Clerk", self.DisplayName);
            Assert.False(self.IsAdmin || self.IsSuperAdmin);
            Assert.Equal(home.Id, self.CompanyId);
            // Creating is narrowed too: an admin cannot create a super admin.
            Assert.False(GenericManager.CreateEntity<User>(new User { Username = Unique("made") + "@admin.example", CompanyId = home.Id, IsSuperAdmin = true }, None, boss, home).IsSuperAdmin);
        }

        [Fact]
        public void ASuperAdminListsEveryCompanyAndAnAdminOnlyTheirOwn()
        {
            var tag = Unique("list");
            var own = NewCompany(tag + " Own");
            NewCompany(tag + " Other");

            // The list holding the tag narrows companies to the two made here. A super admin sees
            // both.
            GenericManager.GetEntityList<Company>(new Filter[0], new Sort[0], new Page(0, 0), out int total, None, new List<string> { tag }, SuperAdmin, own);
            Assert.Equal(2, total);
            var admin = new User { IsAdmin = true, CompanyId = own.Id };
            // An admin with the same search sees only the company whose Id matches their own
            // CompanyId.
            var listed = (List<Company>)GenericManager.GetEntityList<Company>(new Filter[0], new Sort[0], new Page(0, 0), out total, None, new List<string> { tag }, admin, own);
            Assert.Equal(own.Id, listed.Single().Id);
            // A null page returns every match instead of one page.
            Assert.Equal(2, ((List<Company>)GenericManager.GetEntityList<Company>(new Filter[0], new Sort[0], null, out total, None, new List<string> { tag }, SuperAdmin, own)).Count);
        }

        [Fact]
        public void ACompanyKeepsTheSubdomainMapAndCannotTakeAnotherCompanysSubdomain()
        {
            var taken = Unique("taken");
            NewCompany(taken, taken);
            // The process-wide map is reloaded from the database first, so the subdomain made just
            // above counts as taken in it.
            ConfigManager.Instance.SetCompanySubdomainMap(CompanyManager.GetCompanySubdomainMap());
            var first = Unique("first");
            // Creating through GenericManager must also register the new subdomain in
            // ConfigManager.Instance, with no manual reload.
            var company = GenericManager.CreateEntity<Company>(new Company { Name = first, Subdomain = first }, None, SuperAdmin, null);
            Assert.Equal(company.Id, ConfigManager.Instance.CompanyIdForSubdomain(first));

            // The duplicate check reaches the caller wrapped in TargetInvocationException, so the
            // message is read from InnerException.
            var ex = Assert.Throws<TargetInvocationException>(() =>
                GenericManager.UpdateEntity(new Company { Subdomain = taken }, company.Id, new List<string> { "Subdomain" }, None, SuperAdmin, null));
            Assert.Equal("Subdomain is in use", ex.InnerException.Message);

            var second = Unique("Second");
            // Unique("Second") contains capitals, and the map is looked up by the lowercased
            // value. The old subdomain must now map to 0.
            GenericManager.UpdateEntity(new Company { Subdomain = second }, company.Id, new List<string> { "Subdomain" }, None, SuperAdmin, null);
            Assert.Equal(company.Id, ConfigManager.Instance.CompanyIdForSubdomain(second.ToLower()));
            Assert.Equal(0, ConfigManager.Instance.CompanyIdForSubdomain(first));

            // Deleting the company removes its Id from the map as well.
            GenericManager.DeleteEntity<Company>(null, company.Id, SuperAdmin, null);
            Assert.Null(ConfigManager.Instance.CompanySubdomainForId(company.Id));
        }

        [Fact]
        public void DepartmentListsStartWithNone()
        {
            var name = Unique("Ward ");
            using (var db = new LorvirenDb())
            {
                db.Departments.Add(new Department { Name = name });
                db.SaveChanges();
            }

            var list = (List<Department>)GenericManager.GetEntityList<Department>(new Filter[] { new FilterValue("Name", name, FilterValueOperator.EqualTo) }, new Sort[0],
                new Page(0, 0), out int total, None, None, SuperAdmin, null);

            // The list starts with the shared Department.NONE instance, the very same object,
            // ahead of the filtered rows. The single real match follows it.
            Assert.Same(Department.NONE, list[0]);
            Assert.Equal(name, list.Skip(1).Single().Name);
        }

        [Fact]
        public void AnAffiliationWithoutDepartmentIsStoredWithNoneAndListedTrimmed()
        {
            var company = NewCompany(Unique("Affiliated "));
            var user = NewUser(company.Id, Unique("member"));

            // DepartmentId 0 stands for no department on input.
            GenericManager.CreateEntity<Affiliation>(new Affiliation { UserId = user.Id, CompanyId = company.Id, DepartmentId = 0, Title = "Nurse" }, None, SuperAdmin, company);
            var listed = ((List<Affiliation>)GenericManager.GetEntityList<Affiliation>(new Filter[] { new FilterValue("UserId", user.Id, FilterValueOperator.EqualTo) }, new Sort[0],
                new Page(0, 0), out int total, None, None, SuperAdmin, company)).Single();

            // When read back, the missing department is a null DepartmentId, with Department.NONE
            // in place of the navigation. User and Company come loaded.
            Assert.Null(listed.DepartmentId);
            Assert.Same(Department.NONE, listed.Department);
            Assert.Equal(user.Username, listed.User.Username);
            Assert.Equal(company.Name, listed.Company.Name);
        }

        [Fact]
        public void AMedCollageDeviceFallsToTheDefaultCompany()
        {
            // The values sent for InSession and PinnedSessionId are the ones the create path must
            // replace.
            var device = GenericManager.CreateEntity<Device>(new Device { DeviceType = DeviceType.MedCollage, Name = Unique("cart "), PinnedSessionId = 0, InSession = true }, None, SuperAdmin, null);

            // A MedCollage device given no company is assigned the default company, made ad hoc
            // available, and cleared of session state.
            Assert.Equal(CompanyManager.GetDefaultCompany().Id, device.CompanyId);
            Assert.True(device.IsAvailableAdHoc);
            Assert.False(device.InSession);
            Assert.Null(device.PinnedSessionId);
        }

        [Fact]
        public void GlassSetupsComeWithTheirCommandsAndNetworksAndRemoteCamerasAreKept()
        {
            var name = Unique("setup ");
            var command = new VoiceCommand { Key = "zoom-in" };
            command.Phrases.Add(new VoicePhrase { Phrase = "zoom in", Sensitivity = 3 });
            var created = new GlassSetup { Name = name };
            created.VoiceCommands.Add(command);
            created.SupportedNetworks.Add(new WiFiNetwork { SSID = name, Security = "WPA2" });
            // One create call stores the whole graph: the setup, its voice command with a phrase,
            // and a network.
            var setup = GenericManager.CreateEntity<GlassSetup>(created, None, SuperAdmin, null);

            // Reading by Id must return the nested collections, two levels deep for phrases.
            var read = GenericManager.GetEntity<GlassSetup>(setup.Id, None, None, SuperAdmin, null);
            Assert.Equal("zoom in", read.VoiceCommands.Single().Phrases.Single().Phrase);
            Assert.Equal(name, read.SupportedNetworks.Single().SSID);

            var camera = GenericManager.CreateEntity<RemoteCamera>(new RemoteCamera { Username = name, Password = "lens" }, None, SuperAdmin, null);
            // A remote camera password is read back as it was given.
            Assert.Equal("lens", GenericManager.GetEntity<RemoteCamera>(camera.Id, None, None, SuperAdmin, null).Password);
        }

        [Fact]
        public void CompaniesAreFoundByIdSubdomainAndTwilioNumberAndFeedTheSubdomainMap()
        {
            var subdomain = Unique("clinic");
            // The phone number ends in the low digits of the current tick count, so it differs
            // between runs without needing a GUID.
            var phone = "+1" + DateTime.UtcNow.Ticks.ToString().Substring(8);
            var company = NewCompany(Unique("Clinic "), subdomain);
            using (var db = new LorvirenDb())
            {
                db.Companies.Find(company.Id).TwilioPhoneNumber = phone;
                db.SaveChanges();
            }

            Assert.Equal(company.Name, CompanyManager.GetCompanyById(company.Id).Name);
            // Subdomain lookup ignores case, as shown by the upper-cased query.
            Assert.Equal(company.Id, CompanyManager.GetCompanyBySubdomain(subdomain.ToUpperInvariant()).Id);
            Assert.Equal(company.Id, CompanyManager.GetCompanyByTwilioPhoneNumber(phone).Id);
            var fallback = CompanyManager.GetDefaultCompany();
            // The default company is the one whose CodeName matches the configured DefaultCompany.
            // A second call returns the same company.
            Assert.Equal(ConfigManager.Instance.DefaultCompany, fallback.CodeName);
            Assert.Equal(fallback.Id, CompanyManager.GetDefaultCompany().Id);
            // A fresh ConfigManager, not the shared instance, shows that the map from
            // GetCompanySubdomainMap is enough on its own.
            var config = new ConfigManager();
            config.SetCompanySubdomainMap(CompanyManager.GetCompanySubdomainMap());
            Assert.Equal(company.Id, config.CompanyIdForSubdomain(subdomain));
        }

        [Fact]
        public void ASubdomainIsAvailableOnlyWhenFreeUnreservedAndWellFormed()
        {
            var taken = Unique("taken");
            NewCompany(taken, taken);

            // Surrounding spaces are trimmed before the check, so a padded free name is reported
            // available.
            Assert.Equal("The subdomain is available.", SignupManager.CheckSubdomainAvailability(" " + Unique("free") + " ", "en-US"));
            // A taken subdomain, "www", and a mixed-case hyphenated name are each refused by
            // throwing, not by a returned message.
            foreach (var refused in new[] { taken, "www", "My-Clinic" })
                Assert.Equal("The subdomain is not available.", Assert.Throws<Exception>(() => SignupManager.CheckSubdomainAvailability(refused, "en-US")).Message);
        }

        [Fact]
        public void TheThreeSignupStepsMailTheOwnerWithACopyToTheSender()
        {
            var owner = Unique("owner") + "@clinic.example";
            SignupManager.SendStep1Email("myclinic", "sales@lorviren.example", owner, "en-US");
            SignupManager.SendStep2Email("myclinic", "sales@lorviren.example", owner, "en-US");
            SignupManager.SendStep3Email("myclinic", "sales@lorviren.example", owner, "en-US");

            // TestDatabase.Mails collects sent mail as text, and the unique owner address picks
            // out this test's three messages.
            var mails = TestDatabase.Mails().Where(m => m.Contains(owner)).ToList();
            Assert.Equal(3, mails.Count);
            // Each step copies the sender address given as the second argument.
            Assert.All(mails, m => Assert.Contains("Cc: sales@lorviren.example", m));
            var first = mails.Single(m => m.Contains("Your practice is set up"));
            // The setup mail shows the links as escaped HTML, built from the subdomain and the
            // test host localhost.
            Assert.Contains("&lt;a href=\"http://myclinic.localhost/ChatPage.aspx\"&gt;eVisit&lt;/a&gt;", first);
            Assert.Contains("&lt;a href=\"http://myclinic.localhost/Default.aspx#evisit\"&gt;eVisit&lt;/a&gt;", first);
            // The other two steps each carry just one of the two links.
            Assert.Contains(mails, m => m.Contains("Add eVisit to your web site") && m.Contains("/ChatPage.aspx") && !m.Contains("#evisit"));
            Assert.Contains(mails, m => m.Contains("See your waiting patients") && m.Contains("/Default.aspx#evisit") && !m.Contains("/ChatPage.aspx"));
        }

        [Fact]
        public void LicencesAreStoredUpdatedListedWithoutDeletedOnesAndTheServerCheckRefuses()
        {
            var key = Unique("KEY-");
            Product product;
            using (var db = new LorvirenDb())
            {
                product = db.Products.Add(new Product { CodeName = key, Name = key });
                db.SaveChanges();
            }
            var kept = LicenseManager.CreateLicense(new License { Key = key + "-1", ProductId = product.Id, Description = "one seat" });
            // Created already deleted, so it must be missing from GetLicenses.
            var dropped = LicenseManager.CreateLicense(new License { Key = key + "-2", ProductId = product.Id, IsDeleted = true });

            var read = LicenseManager.GetLicense(kept.Id);
            read.Description = "ten seats";
            // UpdateLicense takes the Id and the full edited object read back just before.
            LicenseManager.UpdateLicense(kept.Id, read);

            Assert.Equal("ten seats", LicenseManager.GetLicense(kept.Id).Description);
            var listed = LicenseManager.GetLicenses().Select(l => l.Key).ToList();
            Assert.Contains(kept.Key, listed);
            Assert.DoesNotContain(dropped.Key, listed);
            // The server check returns false even for a stored, undeleted key.
            Assert.False(LicenseManager.CheckServerLicense(kept.Key));
        }
    }
}
