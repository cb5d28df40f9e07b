/*
 * Drives NotificationManager's push output to Apple and Android devices and its handling of
 * feedback from the push service. Devices are registered for three users, then a session
 * invitation and a chat file note are sent and the captured notifications are inspected. Location
 * tracking on Bob's phone is checked along the way. Last, the broker's expiry and token-change
 * events are raised through reflection. The devices left for Bob and Cy then show which tokens
 * were removed or replaced.
 */
using System;
using System.Linq;
using System.Reflection;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Managers;
using Newtonsoft.Json.Linq;
using PushSharp;
using PushSharp.Android;
using PushSharp.Apple;
using Xunit;

namespace Lorviren.Tests.Messaging
{
    public class PushTests
    {
        /// <summary>Raises an event of the manager's broker as the push service would.</summary>
        private static void Raise(string name, params object[] args)
        {
            // Reads the private "push" broker from the NotificationManager singleton, then the
            // PushBroker's private delegate field with the given event name, and invokes it with
            // the broker first, followed by args. If either field is absent, GetField returns null
            // and the call throws.
            var broker = typeof(NotificationManager).GetField("push", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NotificationManager.Instance);
            ((Delegate)typeof(PushBroker).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(broker)).DynamicInvoke(new[] { broker }.Concat(args).ToArray());
        }

        /// <summary>
        /// Pads the id with c up to 64 characters, so 'a' and 'b' give two distinct tokens for the
        /// same device; an id longer than 64 characters makes the string constructor throw.
        /// </summary>
        private static string Apn(string id, char c) { return id + new string(c, 64 - id.Length); }

        [Fact]
        public void InvitationsAndChatNotesReachEveryDeviceAndTheServiceKeepsTokensCurrent()
        {
            var id = Given.Id();
            var users = Given.Users(id, "Ann", "Bob", "Cy");
            User ann = users[0], bob = users[1], cy = users[2];
            NotificationManager.Instance.RegisterGcm("sender-key");
            NotificationManager.Instance.RegisterAPN(Given.ApnCertificate(), "pw", false);
            UserManager.AddOrUpdateUserDevice(new Device { UserId = bob.Id, UniqueId = "ipad-" + id, NotificationToken = Apn(id, 'a'), NotificationNetwork = "APN" });
            // This phone has no NotificationNetwork, yet the GCM assertions below find its token,
            // so a device without a network is expected to be sent GCM notifications.
            var phone = UserManager.AddOrUpdateUserDevice(new Device { UserId = bob.Id, UniqueId = "phone-" + id, NotificationToken = "gcm-" + id });
            UserManager.AddOrUpdateUserDevice(new Device { UserId = cy.Id, NotificationToken = "cy-" + id, NotificationNetwork = "GCM" });
            // A device with no UniqueId is another user's own, found by its token.
            var annDevice = UserManager.GetOrAddDevice(new Device { UserId = ann.Id, NotificationToken = "ann-" + id, NotificationNetwork = "GCM" });
            Assert.Equal(ann.Id, annDevice.UserId);
            // Looking up the same user and token again returns the record just added, not a new
            // one.
            Assert.Equal(annDevice.Id, UserManager.GetDevice(new Device { UserId = ann.Id, NotificationToken = "ann-" + id, NotificationNetwork = "GCM" }).Id);

            // One invitation produces one notification per device of Bob's, each in its own
            // network's format.
            NotificationManager.Instance.SessionInvitation(ann, bob, "42", "Rounds");
            var apple = Assert.Single(Given.Pushed<AppleNotification>(n => n.DeviceToken == Apn(id, 'a'), 1));
            Assert.Equal("Ann has invited Bob to Collage Session Rounds", JObject.Parse(apple.PayloadJson)["aps"]["alert"]);
            // Apple custom items hold arrays, so the first element of each is read.
            Assert.Equal("42 Rounds invitation", string.Join(" ", apple.CustomItems["SessionId"][0], apple.CustomItems["SessionName"][0], apple.CustomItems["Type"][0]));
            var gcm = JObject.Parse(Assert.Single(Given.Pushed<GcmNotification>(n => n.RegistrationIds.Contains("gcm-" + id), 1)).JsonData);
            Assert.Equal("42 " + bob.Id + " invitation", gcm["SessionId"] + " " + gcm["ToUserId"] + " " + gcm["Type"]);

            var chat = InternalChatManager.CreateInternalChat(new InternalChat { User1 = ann.Id, User2 = bob.Id });
            var file = new InternalChatFile { Id = 7, Filename = "x-ray.png" };
            // File id 7 is set by hand; the file is only carried in the notification, and its GCM
            // form reports the id as DetailId.
            NotificationManager.Instance.InternalChatNotification(ann, bob, new InternalChatFileNotification { InternalChat = chat, InternalChatFile = file });
            // The count argument rises to 2 here, and Last takes the newer notification for this
            // token, the file note.
            apple = Given.Pushed<AppleNotification>(n => n.DeviceToken == Apn(id, 'a'), 2).Last();
            Assert.Equal("Ann sent you a file: x-ray.png", JObject.Parse(apple.PayloadJson)["aps"]["alert"]);
            gcm = JObject.Parse(Given.Pushed<GcmNotification>(n => n.RegistrationIds.Contains("gcm-" + id), 2).Last().JsonData);
            Assert.Equal("internalchatfile x-ray.png 7 " + chat.Id, gcm["Type"] + " " + gcm["Detail"] + " " + gcm["DetailId"] + " " + gcm["InternalChatId"]);

            // The second fix is a few hundred-thousandths of a degree from the first and must fold
            // into it: same Id, Hits 1, latitude rounded to 51.5073. The third is about 0.007
            // degrees of latitude away, so it makes a new record, which becomes the device's
            // LocationId.
            var first = LocationManager.TrackLocation(new Location { DeviceId = phone.Id, Latitude = 51.50734m, Longitude = -0.12776m });
            var again = LocationManager.TrackLocation(new Location { DeviceId = phone.Id, Latitude = 51.50731m, Longitude = -0.12781m });
            var moved = LocationManager.TrackLocation(new Location { DeviceId = phone.Id, Latitude = 51.5m, Longitude = -0.1m });
            Assert.Equal(new object[] { first.Id, 1, 51.5073m }, new object[] { again.Id, again.Hits, again.Latitude });
            Assert.NotEqual(first.Id, moved.Id);
            Assert.Equal(moved.Id, UserManager.GetUserDevices(bob.Id).Single(d => d.Id == phone.Id).LocationId);

            // The service reports an Android registration expired and an Apple token replaced.
            var sent = PushBroker.Sent.OfType<GcmNotification>().Last(n => n.RegistrationIds.Contains("gcm-" + id));
            Raise("OnDeviceSubscriptionExpired", "gcm-" + id, DateTime.UtcNow, sent);
            Raise("OnDeviceSubscriptionChanged", Apn(id, 'a'), Apn(id, 'b'), apple);
            // Bob keeps only the iPad, now under token 'b', and the expired GCM phone is gone.
            // Cy's device, named in no event, remains.
            Assert.Equal(new[] { Apn(id, 'b') }, UserManager.GetUserDevices(bob.Id).Select(d => d.NotificationToken));
            Assert.Equal(new[] { "cy-" + id }, UserManager.GetUserDevices(cy.Id).Select(d => d.NotificationToken));
        }
    }
}
