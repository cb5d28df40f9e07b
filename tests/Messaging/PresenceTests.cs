/*
 * Checks that a user's presence is derived from the WebSync clients bound to their username. A
 * bound client gives Active, a client subscribed to a company videoconference channel gives Busy,
 * and no client gives Offline.
 */
using System.Linq;
using Record = FM.WebSync.Record;
using FM.WebSync.Server;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Web.Server.Managers;
using Newtonsoft.Json;
using Xunit;

namespace Lorviren.Tests.Messaging
{
    public class PresenceTests
    {
        [Fact]
        public void PresenceComesFromTheClientsBoundToEachUsername()
        {
            var users = Given.Users(Given.Id(), "Ann", "Bob", "Cy");
            var browser = WebSyncServer.Connect();
            var phone = WebSyncServer.Connect();
            var call = WebSyncServer.Connect();
            // The username is JSON-serialized, so the bound record value is a quoted JSON string.
            WebSyncServer.Bind(browser, new Record("username", JsonConvert.SerializeObject(users[0].Username)));
            WebSyncServer.Bind(phone, new Record("username", JsonConvert.SerializeObject(users[1].Username)));
            WebSyncServer.Bind(call, new Record("username", JsonConvert.SerializeObject(users[1].Username)));
            // Bob has two clients, and only this one joins the videoconference channel; that alone
            // is enough to list him as Busy.
            WebSyncServer.Subscribe(call, "/" + users[1].CompanyId + "/videoconference/1");

            var listed = PresenceManager.ApplyWebSyncPresence(UserManager.GetUsersInCompany(users[0].CompanyId));
            Assert.Equal(new[] { "Ann Active", "Bob Busy", "Cy Offline" }, listed.OrderBy(u => u.DisplayName).Select(u => u.DisplayName + " " + u.Presence));
            // Once the call client leaves, Bob's phone client keeps him Active; only with no
            // client left does he turn Offline.
            WebSyncServer.Disconnect(call);
            Assert.Equal(Presence.Active, PresenceManager.GetWebSyncPresence(users[1].Username));
            WebSyncServer.Disconnect(browser);
            WebSyncServer.Disconnect(phone);
            Assert.Equal(Presence.Offline, PresenceManager.GetWebSyncPresence(users[1].Username));
        }
    }
}
