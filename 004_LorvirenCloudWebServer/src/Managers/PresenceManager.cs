/*
 * Derives each user's presence from the WebSync clients bound under that user's username, and
 * formats per-company presence channel names. ApplyWebSyncPresence runs one lookup per user and
 * writes the result into each User.
 */
using FM;
using FM.WebSync.Server;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class PresenceManager
    {
        const string presenceChannel = "/{0}/presence";

        public static Presence GetWebSyncPresence(string username)
        {
            // The username is looked up in its JSON-serialised form, so "alice" is searched as
            // "\"alice\"", and a binding matches only when its value was stored in that quoted
            // form.
            var webSyncUsername = JsonConvert.SerializeObject(username);
            var boundClients = WebSyncServer.GetBoundClients(new FM.WebSync.Record("username", webSyncUsername));
            return GetPresence(boundClients);
        }

        /// <summary>
        /// No bound clients means Offline; any client subscribed to a channel containing
        /// "videoconference" makes the user Busy, otherwise Active.
        /// </summary>
        public static Presence GetPresence(ClientReference[] clients)
        {
            Presence result = Presence.Offline;
            if (clients != null && clients.Count() > 0)
            {
                result = clients.Any(r => r.Subscriptions.Any(sub => sub.Channel.Contains("videoconference"))) ? Presence.Busy : Presence.Active;
            }
            return result;
        }

        public static string GetPresenceChannel(string companyId)
        {
            // Company 42 gives "/42/presence".
            return string.Format(presenceChannel, companyId);
        }

        public static string GetPresenceChannel(int companyId)
        {
            return GetPresenceChannel(companyId.ToString());
        }

        public static List<User> ApplyWebSyncPresence(List<User> users)
        {
            foreach (var user in users)
            {
                // Overwrites Presence on the same User objects, and the same list is returned.
                user.Presence = GetWebSyncPresence(user.Username);
            }

            return users;
        }
    }
}
