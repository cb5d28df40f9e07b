/*
 * Covers SessionManager and InvitationManager against the database. The first test creates four
 * sessions for one host that differ in start time, invitations and participants. It walks them
 * through joining, pinning, shared devices, messages, shared images and expiry, checking which
 * sessions stay listed. The second follows invitations by mail: active sessions get a join link
 * and a GCM push, future ones an iCalendar event with an alarm, and transfers go out in the pinned
 * session host's name. The third moves the process time zone ahead of UTC to check that start
 * times stay in UTC.
 */
using System;
using System.Linq;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Newtonsoft.Json.Linq;
using PushSharp.Android;
using Xunit;

namespace Lorviren.Tests.Messaging
{
    public class SessionTests
    {
        /// <summary>
        /// Builds the JSON command string UpdateSharedImages reads; Data is derived from ImgId, so
        /// stored data can be matched back to its image.
        /// </summary>
        private static string Image(string command, string imgId) { return new JObject { ["Command"] = command, ["ImgId"] = imgId, ["Data"] = "data:" + imgId }.ToString(); }

        [Fact]
        public void SessionsAreJoinedPinnedSharedAndExpired()
        {
            var id = Given.Id();
            var users = Given.Users(id, "Host", "Guest", "Other");
            User host = users[0], guest = users[1], other = users[2];
            Given.SignIn(host);

            // now starts at once, later two hours ahead, idle one hour in the past and gone at
            // once; idle is expected to be active with a null StartTime, so a start already past
            // is not kept.
            var now = SessionManager.CreateSessionForUser(host.Id);
            var later = SessionManager.CreateSessionForUser(host.Id, DateTime.UtcNow.AddHours(2));
            var idle = SessionManager.CreateSessionForUser(host.Id, DateTime.UtcNow.AddHours(-1));
            var gone = SessionManager.CreateSessionForUser(host.Id);
            // Session codes must be exactly five digits.
            Assert.Matches("^[0-9]{5}$", now.SessionCode);
            Assert.True(now.IsActive && idle.IsActive && idle.StartTime == null);
            Assert.False(later.IsActive);
            // hosted lists the host's own current sessions sorted by id; the expected arrays give
            // them in creation order, which matches ascending ids.
            Func<int[]> hosted = () => SessionManager.GetCurrentSessionsForUser(host.Id).Where(s => s.UserId == host.Id).Select(s => s.Id).OrderBy(i => i).ToArray();
            Assert.Equal(new[] { now.Id, later.Id, idle.Id, gone.Id }, hosted());
            // later has not started yet, so it is current for the host but not active.
            Assert.DoesNotContain(later.Id, SessionManager.GetCurrentActiveSessions(host.Id).Select(s => s.Id));
            using (var db = new LorvirenDb())
            {
                // The guest gets a live invitation to gone and a deleted one to later. Only gone
                // turns up active for the guest, and the deleted invitation gives no access to
                // later.
                db.Invitations.Add(new Invitation { SessionId = gone.Id, UserId = guest.Id });
                db.Invitations.Add(new Invitation { SessionId = later.Id, UserId = guest.Id, IsDeleted = true });
                db.SaveChanges();
            }
            Assert.Equal(new[] { gone.Id }, SessionManager.GetCurrentActiveSessions(guest.Id).Select(s => s.Id));
            Assert.Null(SessionManager.GetSessionForUser(guest.Id, later.Id));

            SessionManager.JoinSession(guest.Id, idle.Id);
            SessionManager.JoinSession(other.Id, now.Id);
            // Participants lists only users who joined, not the host.
            Assert.Equal(new[] { "Other" }, SessionManager.GetSessionForUser(host.Id, now.Id).Participants.Select(p => p.User.DisplayName));
            // Leaving returns the participant record, now inactive; a second leave finds no active
            // participation and returns null.
            Assert.False(SessionManager.LeaveSession(other.Id, now.Id).Active);
            Assert.Null(SessionManager.LeaveSession(other.Id, now.Id));
            Assert.Empty(SessionManager.GetSessionForUser(host.Id, now.Id).Participants);

            // A pinned session is everyone's in its company, with the devices pinned to it that are in it.
            Assert.Null(SessionManager.GetPinnedSession(now.Id));
            // Pinned and Public put now in the active pinned list, which is looked up by the
            // subdomain string "m" + id.
            SessionManager.UpdateSessionForUser(host.Id, now.Id, new Session { Name = "Clinic", Pinned = true, Public = true, CompanyId = host.CompanyId });
            Assert.Contains(now.Id, SessionManager.GetActivePinnedSessions("m" + id).Select(s => s.Id));
            // The cart is a shared device with no user, pinned to now. Once activated, it shows
            // among the participants with the negated device id as its participant Id and its Name
            // as the username.
            var cart = UserManager.AddOrUpdateSharedDevice(new Device { UniqueId = "cart-" + id, Name = "Cart " + id, DeviceType = DeviceType.Local, CompanyId = host.CompanyId, PinnedSessionId = now.Id });
            SessionManager.ActivatePinnedDevice(cart.Id);
            Assert.Equal(new[] { "Cart " + id }, SessionManager.GetPinnedSession(now.Id).Participants.Where(p => p.Id == -cart.Id).Select(p => p.User.Username));
            SessionManager.DeactivatePinnedDevice(cart.Id);
            // A participant Id below zero marks a device entry, so none remain after deactivation.
            Assert.DoesNotContain(SessionManager.GetPinnedSession(now.Id).Participants, p => p.Id < 0);

            SessionManager.LogMessage(host.Id, now.Id, new SessionMessage { SessionId = now.Id, Text = "hi", CreatedOn = DateTime.UtcNow.AddSeconds(-5) });
            // With user id 0 the sender comes from the attached User; the upper-cased guest
            // username still resolves to "Guest", so the match ignores case.
            SessionManager.LogMessage(0, now.Id, new SessionMessage { SessionId = now.Id, Text = "yo", User = new User { Username = guest.Username.ToUpper() } });
            // A message from no known user is refused, and the user object sent with it is not stored.
            Assert.ThrowsAny<Exception>(() => SessionManager.LogMessage(0, now.Id, new SessionMessage { SessionId = now.Id, Text = "?", User = new User { Username = "nobody-" + id, DisplayName = "Nobody", CompanyId = host.CompanyId } }));
            Assert.Null(UserManager.GetUser("nobody-" + id));
            Assert.Equal(new[] { "Host: hi", "Guest: yo" }, SessionManager.GetMessages(now.Id).Select(m => m.User.DisplayName + ": " + m.Text));
            SessionManager.DeleteSessionMessages(now.Id);
            Assert.Empty(SessionManager.GetMessages(now.Id));

            // a is posted twice, once by Other and once by the host, yet appears once, and c,
            // posted to later, stays out of now's images.
            SessionManager.UpdateSharedImages(other.Id, now.Id, Image("NewPic", "a" + id));
            SessionManager.UpdateSharedImages(host.Id, now.Id, Image("NewPic", "a" + id));
            SessionManager.UpdateSharedImages(host.Id, now.Id, Image("NewPic", "b" + id));
            SessionManager.UpdateSharedImages(other.Id, later.Id, Image("NewPic", "c" + id));
            Assert.Equal(new[] { "data:a" + id, "data:b" + id }, SessionManager.GetImages(other.Id, now.Id).Select(i => i.Data).OrderBy(d => d));
            // A user made under a fresh id gets no images of now.
            Assert.Empty(SessionManager.GetImages(Given.Users(Given.Id(), "Stranger")[0].Id, now.Id));
            // FlushImg removes the image with the given ImgId, leaving only b.
            SessionManager.UpdateSharedImages(host.Id, now.Id, Image("FlushImg", "a" + id));
            Assert.Equal(new[] { "b" + id }, SessionManager.GetImages(host.Id, now.Id).Select(i => i.ImgId));
            Assert.Empty(SessionManager.GetImages(host.Id, later.Id));

            // Expiry ends sessions nobody is in that are neither pinned nor still to start, and their invitations.
            SessionManager.ExpireEmptySessions(0, 60);
            SessionManager.DeleteInvalidInvitations();
            Assert.Equal(new[] { now.Id, later.Id, idle.Id }, hosted());
            using (var db = new LorvirenDb())
                Assert.True(db.Invitations.Single(i => i.SessionId == gone.Id).IsDeleted);
            // With 0 and 0, idle is also ended although the guest joined it, while the pinned now
            // and the not-yet-started later stay.
            SessionManager.ExpireEmptySessions(0, 0);
            Assert.Equal(new[] { now.Id, later.Id }, hosted());
        }

        [Fact]
        public void InvitationsMailActiveSessionsWithAPushAndFutureOnesWithAnIcsInvite()
        {
            var id = Given.Id();
            var users = Given.Users(id, "Host", "Known", "Other");
            User host = users[0], known = users[1], other = users[2];
            Given.SignIn(host);
            NotificationManager.Instance.RegisterGcm("sender-key");
            UserManager.AddOrUpdateUserDevice(new Device { UserId = known.Id, UniqueId = "phone-" + id, NotificationToken = "gcm-" + id, NotificationNetwork = "GCM" });

            var active = SessionManager.CreateSessionForUser(host.Id);
            // The address is padded with spaces and upper-cased yet resolves to the known user, so
            // it is trimmed and matched without regard to case.
            var invitation = InvitationManager.Invite(host.Id, active.Id, " " + known.Username.ToUpper() + " ", null);
            Assert.Equal(known.Id + " " + active.Id, invitation.UserId + " " + invitation.SessionId);
            var mail = Assert.Single(Given.MailsTo(known.Username));
            Assert.Contains("Subject: Host has invited you to a session", mail);
            // In the mail, the join link's ampersand is HTML-encoded; in the calendar description
            // below it is raw.
            Assert.Contains("http://m" + id + ".localhost/Join.aspx?SessionId=" + active.Id + "&amp;SessionCode=" + active.SessionCode, mail);
            var push = JObject.Parse(Assert.Single(Given.Pushed<GcmNotification>(n => n.RegistrationIds.Contains("gcm-" + id), 1)).JsonData);
            // active has no name, so the push's SessionName carries the session code.
            Assert.Equal("invitation " + active.Id + " " + active.SessionCode + " Host", push["Type"] + " " + push["SessionId"] + " " + push["SessionName"] + " " + push["FromUserName"]);
            Assert.Equal("Known", ContactManager.FindContact(host.Id, known.Username).DisplayName);

            // An unknown address is registered under the name given.
            InvitationManager.Invite(host.Id, active.Id, "new@" + id + ".example", "Newcomer");
            Assert.Equal("Newcomer", UserManager.GetUser("new@" + id + ".example").DisplayName);
            Assert.Single(Given.MailsTo("new@" + id + ".example"));

            // A future session: the mail names its start and carries the calendar event with its alarm.
            var start = DateTime.UtcNow.Date.AddDays(2).AddHours(10);
            // start is UTC midnight two days ahead plus ten hours, a whole hour, so the DTSTART
            // text matches exactly.
            var future = SessionManager.CreateSessionForUser(host.Id, start);
            InvitationManager.Invite(host.Id, future.Id, known.Username, "Known");
            mail = Given.MailsTo(known.Username).Single(m => m.Contains("Subject: Host has invited you to a session on " + start.ToString("R")));
            // Folded iCalendar lines continue after a CRLF followed by a space; removing that
            // sequence unfolds them so each property can be matched whole between line breaks.
            var ics = Given.Calendar(mail).Replace("\r\n ", "");
            // DURATION:PT30M makes the event half an hour long, TRIGGER:-PT4M30S sets the alarm
            // four and a half minutes before DTSTART, and the comma in DESCRIPTION is escaped as
            // iCalendar text requires.
            foreach (var line in new[] { "BEGIN:VEVENT", "DTSTART:" + start.ToString("yyyyMMdd'T'HHmmss'Z'"), "DURATION:PT30M", "SUMMARY:Session with Host",
                "DESCRIPTION:Session with Host\\, code " + future.SessionCode + ": http://m" + id + ".localhost/Join.aspx?SessionId=" + future.Id + "&SessionCode=" + future.SessionCode,
                "ORGANIZER;CN=Host:mailto:" + host.Username, "BEGIN:VALARM", "ACTION:DISPLAY", "TRIGGER:-PT4M30S", "DESCRIPTION:Your session with Host is about to start.", "END:VALARM" })
                Assert.Contains("\r\n" + line + "\r\n", ics);
            // Still a single push for the known user: the future-session invitation sends mail but
            // no GCM notification.
            Assert.Single(Given.Pushed<GcmNotification>(n => n.RegistrationIds.Contains("gcm-" + id), 1));

            Assert.Throws<InvalidOperationException>(() => InvitationManager.Invite(host.Id, active.Id, "not an address", null));
            // Other does not own active, so an invitation from Other reports the session as not
            // found.
            Assert.Equal("Session " + active.Id + " was not found.", Assert.Throws<Exception>(() => InvitationManager.Invite(other.Id, active.Id, "x@" + id + ".example", null)).Message);

            // A transfer invites in the name of the pinned session's host and adds no contact.
            Assert.Equal("Session " + active.Id + " was not found.", Assert.Throws<Exception>(() => InvitationManager.TransferInvite(active.Id, "third@" + id + ".example", "Third", other.Id)).Message);
            // Before pinning, the transfer failed with the same not-found message; after it, the
            // mail goes out in Host's name even though Other asked for it.
            SessionManager.UpdateSessionForUser(host.Id, active.Id, new Session { Pinned = true, CompanyId = host.CompanyId });
            InvitationManager.TransferInvite(active.Id, "third@" + id + ".example", "Third", other.Id);
            Assert.Contains("Subject: Host has invited you to a session", Assert.Single(Given.MailsTo("third@" + id + ".example")));
            Assert.Null(ContactManager.FindContact(host.Id, "third@" + id + ".example"));
        }

        [Fact]
        public void ScheduledSessionsKeepToUtcOnAServerAheadOfIt()
        {
            var users = Given.Users(Given.Id(), "Host", "Guest");
            Given.SignIn(users[0]);
            var now = DateTime.UtcNow;
            // The current time is cut to the whole minute and moved two hours ahead, with Kind set
            // to Utc.
            var start = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc).AddHours(2);
            var zone = Environment.GetEnvironmentVariable("TZ");
            // TZ becomes Asia/Tokyo, and ClearCachedData makes TimeZoneInfo.Local read it again.
            // The finally block restores the old value, where null removes the variable, and
            // clears the cache again so later tests see the original zone.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var session = SessionManager.CreateSessionForUser(users[0].Id, start);
                // Exact equality, the inactive state and the UTC texts in the subject and DTSTART
                // each fail if the local offset leaks into the stored start.
                Assert.Equal(start, session.StartTime);
                Assert.False(SessionManager.GetSessionForUser(users[0].Id, session.Id).IsActive);
                Assert.DoesNotContain(session.Id, SessionManager.GetCurrentActiveSessions(users[0].Id).Select(s => s.Id));
                InvitationManager.Invite(users[0].Id, session.Id, users[1].Username, null);
                var mail = Assert.Single(Given.MailsTo(users[1].Username));
                Assert.Contains("Subject: Host has invited you to a session on " + start.ToString("R"), mail);
                Assert.Contains("\r\nDTSTART:" + start.ToString("yyyyMMdd'T'HHmmss'Z'") + "\r\n", Given.Calendar(mail));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
