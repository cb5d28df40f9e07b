/*
 * Exercises the one-to-one chat managers against the database: a chat between two users, its
 * message log and clearing, a stored file reached by an expiring token, invitation by mail, and
 * notification of the other participant over WebSync and GCM push. The steps share one chat and
 * depend on their order. Ann's clear runs before the final "hello" is logged, so that message is
 * the only one notified. One Given.Id value keeps this run's users, file folder, mail address and
 * device token apart from data left by other runs.
 */
using System;
using System.IO;
using System.Linq;
using FM.WebSync.Server;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Newtonsoft.Json.Linq;
using PushSharp.Android;
using Xunit;

namespace Lorviren.Tests.Messaging
{
    public class InternalChatTests
    {
        [Fact]
        public void ChatsKeepMessagesAndFilesInviteByMailAndNotifyTheOtherUser()
        {
            // The same id goes into the users, the file's UniqueIdentifier, the guest mail domain
            // and the device token, so each later lookup finds only this run's records.
            var id = Given.Id();
            var users = Given.Users(id, "Ann", "Bob", "Eve");
            User ann = users[0], bob = users[1], eve = users[2];
            Given.SignIn(ann);

            var chat = InternalChatManager.CreateInternalChat(new InternalChat { User1 = ann.Id, User2 = bob.Id });
            // Creating the chat again with the two users swapped returns the existing chat's Id,
            // so a pair is matched in either order rather than stored twice.
            Assert.Equal(chat.Id, InternalChatManager.CreateInternalChat(new InternalChat { User1 = bob.Id, User2 = ann.Id }).Id);
            Assert.Equal(chat.Id, InternalChatManager.GetInternalChat(chat.Id, bob.Id).Id);
            // Eve is neither User1 nor User2, so the lookup yields null instead of the chat.
            Assert.Null(InternalChatManager.GetInternalChat(chat.Id, eve.Id));

            // The 25 most recent messages of the last 30 days, oldest first.
            InternalChatMessageManager.LogInternalChatMessage(chat.Id, bob.Id, new InternalChatMessage { Text = "old", CreatedOn = DateTime.UtcNow.AddDays(-31) });
            // Message i is stamped i minus 30 minutes from now, so m1 is 29 minutes old and m27
            // three minutes old; even i are Ann's and odd i are Bob's. The 31-day-old "old"
            // message falls outside the age window, and the cap of 25 keeps m3 to m27.
            for (int i = 1; i <= 27; i++)
                InternalChatMessageManager.LogInternalChatMessage(chat.Id, i % 2 == 0 ? ann.Id : bob.Id, new InternalChatMessage { Text = "m" + i, CreatedOn = DateTime.UtcNow.AddMinutes(i - 30) });
            var recent = InternalChatMessageManager.GetInternalChatMessages(chat.Id, bob.Id);
            // Enumerable.Range(3, 25) yields 3 through 27, the expected texts from oldest to
            // newest.
            Assert.Equal(Enumerable.Range(3, 25).Select(i => "m" + i), recent.Select(m => m.Text));
            Assert.Equal("Ann", recent.Last(m => m.Text == "m26").User.DisplayName);
            Assert.Empty(InternalChatMessageManager.GetInternalChatMessages(chat.Id, eve.Id));
            // A clear by a user outside the chat leaves all 25 messages in place, as the next
            // assertion shows; Ann's own clear then empties her view.
            InternalChatMessageManager.ClearInternalChatMessages(eve.Id, chat.Id);
            Assert.Equal(25, InternalChatMessageManager.GetInternalChatMessages(chat.Id, ann.Id).Count);
            InternalChatMessageManager.ClearInternalChatMessages(ann.Id, chat.Id);
            Assert.Empty(InternalChatMessageManager.GetInternalChatMessages(chat.Id, ann.Id));

            // A file stored under InternalChatFiles/<unique id>/<name>, reached by a token that expires.
            InternalChatFile.RootFolder = Path.Combine(Path.GetTempPath(), "lorviren-tests-chatfiles");
            // Filename and UniqueIdentifier decide the path GetChatFilePath returns; the file is
            // written there before logging, so DeleteInternalChatFile has a file on disk to
            // remove.
            var file = new InternalChatFile { InternalChatId = chat.Id, Filename = "scan.pdf", UniqueIdentifier = id, SizeInBytes = 4 };
            var path = InternalChatFileManager.GetChatFilePath(file);
            // File.WriteAllText does not create folders, so the directory must exist first.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "scan");
            file = InternalChatFileManager.LogInternalChatFile(ann.Id, file);
            Assert.Equal("Ann", file.User.DisplayName);
            Assert.Equal(new[] { "scan.pdf" }, InternalChatFileManager.GetInternalChatFiles(chat.Id).Select(f => f.Filename));
            // A token generated now parses back to the same file id; one generated 49 hours ago
            // throws with the expiry message, so a token's lifetime is shorter than 49 hours.
            Assert.Equal(file.Id, InternalChatFileManager.ParseFileToken(InternalChatFileManager.GenerateToken(file.Id, DateTime.UtcNow)).Id);
            Assert.Equal("The token has expired.", Assert.Throws<Exception>(() => InternalChatFileManager.ParseFileToken(InternalChatFileManager.GenerateToken(file.Id, DateTime.UtcNow.AddHours(-49)))).Message);
            InternalChatFileManager.DeleteInternalChatFile(file.Id);
            Assert.False(File.Exists(path));
            Assert.Null(InternalChatFileManager.GetInternalChatFile(file.Id));
            Assert.Empty(InternalChatFileManager.GetInternalChatFiles(chat.Id));

            // An invitation by mail registers an unknown address and makes it Ann's contact.
            var guestEmail = "guest@" + id + ".example";
            // The guest address belongs to no user, so the invitation registers one under the
            // given display name. The test then finds that user, one mail to the address and a
            // contact on Ann's side.
            var invitation = InternalChatInvitationManager.CreateInternalChatInvitation(ann.Id, new InternalChatInvitationModel { DisplayName = "Guest", Email = guestEmail });
            Assert.Equal(UserManager.GetUser(guestEmail).Id, invitation.UserId);
            Assert.Equal("Guest", UserManager.GetUser(guestEmail).DisplayName);
            Assert.Contains("Ann has added you as a buddy", Assert.Single(Given.MailsTo(guestEmail)));
            Assert.NotNull(ContactManager.FindContact(ann.Id, guestEmail));
            // An Email value that is not a mail address makes the invitation throw
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => InternalChatInvitationManager.CreateInternalChatInvitation(ann.Id, new InternalChatInvitationModel { DisplayName = "X", Email = "no address" }));
            // Eve's display name is written straight to the database with markup in it, and the
            // invitation mail to Bob must carry that name HTML-encoded.
            using (var db = new LorvirenDb()) { db.Users.Find(eve.Id).DisplayName = "Eve <b>MD</b>"; db.SaveChanges(); }
            InternalChatInvitationManager.CreateInternalChatInvitation(eve.Id, new InternalChatInvitationModel { DisplayName = "Bob", Email = bob.Username });
            Assert.Contains("Eve &lt;b&gt;MD&lt;/b&gt; has added you as a buddy", Assert.Single(Given.MailsTo(bob.Username)));

            // The other user hears of a message on their WebSync channel and on their phone.
            NotificationManager.Instance.RegisterGcm("sender-key");
            // Bob's device is registered on GCM so the message also reaches his phone, checked by
            // its token further down.
            UserManager.AddOrUpdateUserDevice(new Device { UserId = bob.Id, UniqueId = "phone-" + id, NotificationToken = "gcm-" + id, NotificationNetwork = "GCM" });
            var bobsClient = WebSyncServer.Connect();
            var annsClient = WebSyncServer.Connect();
            // Each user's channel has the form "/<company id>/user/<user id>", and the test
            // expects chat notifications there.
            WebSyncServer.Subscribe(bobsClient, "/" + bob.CompanyId + "/user/" + bob.Id);
            WebSyncServer.Subscribe(annsClient, "/" + ann.CompanyId + "/user/" + ann.Id);
            var message = InternalChatMessageManager.LogInternalChatMessage(chat.Id, ann.Id, new InternalChatMessage { Text = "hello" });
            // Eve is not in the chat, and Bob's client ends with a single received item, so her
            // call publishes nothing; Ann's call reaches Bob only, since Ann's own client receives
            // nothing.
            InternalChatManager.NotifyOtherUsers(chat.Id, eve.Id, new InternalChatMessageNotification { InternalChatMessage = message });
            InternalChatManager.NotifyOtherUsers(chat.Id, ann.Id, new InternalChatMessageNotification { InternalChatMessage = message });

            var published = JObject.Parse(Assert.Single(bobsClient.Received).DataJson);
            // The fields are joined with spaces so one assertion checks notification type, text,
            // sender display name and chat id together.
            Assert.Equal("internalchatmessage hello Ann " + chat.Id, published["NotificationType"] + " " + published["InternalChatMessage"]["Text"] + " " + published["From"]["DisplayName"] + " " + published["InternalChat"]["Id"]);
            Assert.Empty(annsClient.Received);
            // In the GCM payload, ToUserId is the receiver, Bob, and FromId is the sender, Ann.
            var push = JObject.Parse(Assert.Single(Given.Pushed<GcmNotification>(n => n.RegistrationIds.Contains("gcm-" + id), 1)).JsonData);
            Assert.Equal("internalchatmessage hello " + bob.Id + " " + ann.Id, push["Type"] + " " + push["Detail"] + " " + push["ToUserId"] + " " + push["FromId"]);
            // Both clients are disconnected so their subscriptions do not stay on the shared
            // WebSync server.
            WebSyncServer.Disconnect(bobsClient);
            WebSyncServer.Disconnect(annsClient);
        }
    }
}
