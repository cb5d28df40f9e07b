/*
 * Covers account administration through UserManager and ContextManager: profile updates by users
 * and admins, hiding or removing users, a user's presence derived from device presence, the
 * company context and UI settings chosen from user and subdomain, and mail with a calendar invite
 * sent to the pickup folder. Tests sign in through Accounts.SignIn where the caller matters and
 * read results back through UserManager or LorvirenDb directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DDay.iCal;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Lorviren.Cloud.Web.Server.Network;
using Xunit;

namespace Lorviren.Tests.Accounts
{
    /// <summary>User admin and presence, context and UI config, mail.</summary>
    public class UserAdminTests
    {
        [Fact]
        public void UsersUpdateThemselvesAndAdminsUpdateOthers()
        {
            var company = Accounts.NewCompany();
            var admin = Accounts.NewUser(company, admin: true);
            var member = Accounts.NewUser(company, "member-pass");
            Accounts.SignIn(member);

            // A user updating itself gets name, language and timezone applied but its IsAdmin
            // request ignored, as the false below shows.
            UserManager.UpdateUser(member.Id, false, member.Id, new User { DisplayName = "Renamed", Language = "pt-BR", PreferredTimezone = "Europe/Lisbon", IsAdmin = true });
            var renamed = UserManager.GetUser(member.Id);
            Assert.Equal(new object[] { "Renamed", "pt-BR", "Europe/Lisbon", false }, new object[] { renamed.DisplayName, renamed.Language, renamed.PreferredTimezone, renamed.IsAdmin });
            // Acting as member on the admin's id is refused, and the admin's name is left
            // unchanged.
            Assert.Equal("You are not allowed to change this user.", Assert.Throws<Exception>(() => UserManager.UpdateUser(member.Id, false, admin.Id, new User { DisplayName = "Hijacked" })).Message);
            Assert.Equal(admin.DisplayName, UserManager.GetUser(admin.Id).DisplayName);

            Accounts.SignIn(admin);
            // Acting as admin, the same call applies IsAdmin and also sets the password.
            UserManager.UpdateUser(admin.Id, true, member.Id, new User { DisplayName = "Promoted", IsAdmin = true, Password = "set-by-admin" });
            Assert.True(UserManager.GetUser(member.Id).IsAdmin);
            Assert.True(Accounts.SignsIn(member, "set-by-admin"));

            Assert.Equal(new[] { admin.Id, member.Id }, UserManager.GetUsersInCompany(company.Id).Select(u => u.Id).OrderBy(i => i));
            Assert.Equal(member.Id, Assert.Single(UserManager.GetUsersByEmails(new[] { member.Username })).Id);
            // With the admin's id as second argument only the member comes back; with both flags
            // true the list is empty.
            Assert.Equal(member.Id, Assert.Single((List<User>)UserManager.GetUsersInCurrentCompanyAndRole(company.Id, admin.Id, false, false)).Id);
            Assert.Empty((List<User>)UserManager.GetUsersInCurrentCompanyAndRole(company.Id, admin.Id, true, true));
        }

        [Fact]
        public void DeletingAUserHidesItOrRemovesIt()
        {
            var company = Accounts.NewCompany();
            var hidden = Accounts.NewUser(company, "hidden-pass");
            var removed = Accounts.NewUser(company);

            // DeleteUser alone keeps the row marked deleted; with true the row is removed, as the
            // direct query below shows by returning only the hidden user's id.
            Assert.True(UserManager.DeleteUser(hidden.Id).IsDeleted);
            Assert.Equal(removed.Id, UserManager.DeleteUser(removed.Id, true).Id);

            // Either way the user is gone from GetUser, sign-in and the company list.
            Assert.Null(UserManager.GetUser(hidden.Id));
            Assert.False(Accounts.SignsIn(hidden, "hidden-pass"));
            Assert.Empty(UserManager.GetUsersInCompany(company.Id));
            using (var db = new LorvirenDb())
                Assert.Equal(new[] { hidden.Id }, db.Users.Where(u => u.Id == hidden.Id || u.Id == removed.Id).Select(u => u.Id));
        }

        [Fact]
        public void PresenceIsTheMostAvailableOfTheUsersDevices()
        {
            var company = Accounts.NewCompany();
            var user = Accounts.NewUser(company);
            // Unique ids and tokens keep these devices apart from other tests' devices.
            Func<DeviceType, Device> add = type => UserManager.AddOrUpdateDevice(new Device { UserId = user.Id, UniqueId = Accounts.Unique("d"), NotificationNetwork = "GCM", NotificationToken = Accounts.Unique("t"), DeviceType = type, DevicePlatform = DevicePlatform.Android });
            var phone = add(DeviceType.Phone);
            var tablet = add(DeviceType.Tablet);
            var client = Guid.NewGuid();

            UserManager.SetUserDevicePresence(user.Id, phone.UniqueId, Presence.Idle, client);
            UserManager.SetUserDevicePresence(user.Id, tablet.UniqueId, Presence.Busy, client);
            // Without a value SetPresence derives the user's presence from its devices: with one
            // Idle and one Busy device the user ends up Busy.
            UserManager.SetPresence(user.Id);

            Assert.Equal(Presence.Busy, UserManager.GetUser(user.Id).Presence);
            var tabletNow = Assert.Single(UserManager.GetUserDevices(user.Id, tablet.UniqueId));
            Assert.Equal(Presence.Busy, tabletNow.Presence);
            // The device records the client Guid that last changed its presence.
            Assert.Equal(client, tabletNow.PresenceChangedByClient);
            UserManager.SetUserAllDevicesPresence(user.Id, Presence.Active, null);
            UserManager.SetPresence(user.Id);
            Assert.Equal(Presence.Active, UserManager.GetUser(user.Id).Presence);
            // Given a value, SetPresence sets it directly.
            UserManager.SetPresence(user.Id, Presence.Offline);
            Assert.Equal(Presence.Offline, UserManager.GetUser(user.Id).Presence);
        }

        [Fact]
        public void ContextAndUiConfigFollowTheUserAndTheSubdomain()
        {
            var home = Accounts.NewCompany();
            var visited = Accounts.NewCompany();
            var user = Accounts.NewUser(home);
            Accounts.SignIn(user);
            UserManager.UpdateUser(user.Id, false, user.Id, new User { DisplayName = user.DisplayName, Language = "pt-BR" });
            // As the site's start loads the subdomain map, and company changes keep it in step.
            ConfigManager.Instance.SetCompanySubdomainMap(CompanyManager.GetCompanySubdomainMap());
            ConfigManager.Instance.SetCompanySubdomain(home.Id, home.Subdomain);
            ConfigManager.Instance.SetCompanySubdomain(visited.Id, visited.Subdomain);

            // At home the context has no department (null) and no admin flag; under another
            // company's subdomain the department is 0 instead.
            var context = ContextManager.GetContext(user.Id, home.Subdomain);
            Assert.Equal(new object[] { user.Username, "pt-BR", home.Id, home.Subdomain, false }, new object[] { context.Username, context.Language, context.CurrentContext.Id, context.CurrentContext.Subdomain, context.CurrentContext.IsAdmin });
            Assert.Null(context.CurrentContext.DepartmentId);
            var elsewhere = ContextManager.GetContext(user.Id, visited.Subdomain).CurrentContext;
            Assert.Equal(visited.Id, elsewhere.Id);
            Assert.Equal(0, elsewhere.DepartmentId);
            // User 0 with an unknown subdomain falls back to the default company.
            var anonymous = ContextManager.GetContext(0, Accounts.Unique("nowhere"));
            Assert.Equal(CompanyManager.GetDefaultCompany().Id, anonymous.CurrentContext.Id);

            var identity = AuthenticationManager.GetMWIdentity(UserManager.GetUser(user.Id), true);
            // The identity's ContextCompanyId, not the user's own company, decides the UI config's
            // company context.
            identity.ContextCompanyId = visited.Id;
            var ui = UserManager.GetUserUIConfig(identity);
            Assert.Equal("pt-BR", ui.UserCulture.Name);
            Assert.Equal(visited.Id, ui.CompanyContext.Id);
            Assert.Equal("medwebcloud", ui.HostContext.CodeName);
            Assert.Equal("http://api.localhost", ui.ApiHost);
            UserManager.UpdateUser(user.Id, false, user.Id, new User { DisplayName = user.DisplayName, Language = "fr-FR" });
            // After the language is set to fr-FR, GetUserCulture returns en-US, while pt-BR was
            // returned as set above.
            Assert.Equal("en-US", UserManager.GetUserCulture(user.Id).Name);
        }

        [Fact]
        public void MailGoesToThePickupFolderWithTheInviteAttached()
        {
            // No company is made here, so the database is set up directly rather than through
            // NewCompany.
            TestDatabase.Ensure();
            var to = Accounts.Unique("mail") + "@acc.localhost";
            var cc = Accounts.Unique("copy") + "@acc.localhost";
            var calendar = new iCalendar();
            var session = calendar.Create<Event>();
            session.Summary = "Ward round";
            session.Start = new iCalDateTime(new DateTime(2030, 1, 2, 9, 30, 0, DateTimeKind.Utc));

            new Email("Invitation", "<p>Join the ward round</p>") { Cc = cc, Calendar = calendar }.Send(to);

            var invitation = Assert.Single(Accounts.Mails(to, "Invitation"));
            Assert.Matches("(?m)^Cc: " + Regex.Escape(cc) + "\r?$", invitation);
            Assert.Contains("<p>Join the ward round</p>", invitation);
            // Case-insensitive and dot-matches-newline: from the invite.ics content type, skip
            // lazily to the first blank line and capture the base64 block after it, which ends at
            // the first character that is neither base64 nor a line break, such as a boundary's
            // dashes.
            var ics = Regex.Match(invitation, "(?is)text/calendar; name=invite\\.ics.*?\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)");
            // FromBase64String ignores the line breaks inside the block; Trim drops those at its
            // ends.
            var text = Encoding.UTF8.GetString(Convert.FromBase64String(ics.Groups[1].Value.Trim()));
            Assert.Matches("^BEGIN:VCALENDAR(.|\n)*SUMMARY:Ward round", text);
        }
    }
}
