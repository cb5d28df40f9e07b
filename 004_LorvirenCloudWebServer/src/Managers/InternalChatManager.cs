/*
 * Manages one-to-one chats between two users and pushes notifications to their participants.
 * GetInternalChat doubles as the access check: it returns a chat only to one of its two users, and
 * NotifyOtherUsers stops silently when it returns null. Every participant except the sender is
 * then sent the notification, which SendUserNotification publishes over WebSync and also passes to
 * NotificationManager.
 */
using FM.WebSync.Server;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Extensions;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class InternalChatManager
    {
        public static InternalChat CreateInternalChat(InternalChat model)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                int user1 = model.User1;
                int user2 = model.User2;

                // The pair matches in either order, so a request for (7, 3) returns a stored chat
                // (3, 7) and two users share one chat. Messages are loaded only for an existing
                // chat.
                var existing = db.InternalChats
                    .Include(ic => ic.InternalChatMessages)
                    .Where(chat => (chat.User1 == user1 && chat.User2 == user2) ||
                        (chat.User1 == user2 && chat.User2 == user1))
                    .FirstOrDefault();

                if (existing == null)
                {
                    existing = new InternalChat()
                    {
                        User1 = user1,
                        User2 = user2,
                    };

                    db.InternalChats.Add(existing);
                    db.SaveChanges();
                }

                return existing;
            }
        }

        public static InternalChat GetInternalChat(int chatId, int currentUserId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // A chat that is not found and a chat the user does not belong to both return
                // null, so callers cannot tell the two apart.
                var chat = db.InternalChats.Find(chatId);

                // Doesn't need to be optimized, because it's a 1-to-1 private chat
                if(chat != null && (chat.User1 == currentUserId || chat.User2 == currentUserId))
                {
                    return chat;
                }

                return null;
            }
        }

        public static void NotifyOtherUsers(int chatId, int currentUserId, InternalChatNotification notification)
        {
            User currentUser = UserManager.GetUser(currentUserId);
            InternalChat internalChat = InternalChatManager.GetInternalChat(chatId, currentUserId);
            if (internalChat == null)
            {
                return;
            }

            // From and InternalChat are set once on the shared notification before the loop, so
            // every recipient gets the same serialized content.
            notification.From = currentUser;
            notification.InternalChat = internalChat;

            // Participants are User1, User2 and any extra participant rows; the sender is skipped.
            List<int> participantIds = InternalChatParticipantManager.GetInternalChatParticipantIds(chatId);
            foreach (int userId in participantIds)
            {
                if (userId == currentUser.Id)
                {
                }
                else
                {
                    SendUserNotification(currentUser.Id, userId, notification);
                }
            }
        }

        public static void SendUserNotification(int fromId, int toId, InternalChatNotification userNotification)
        {
            User toUser = UserManager.GetUser(toId);
            User fromUser = UserManager.GetUser(fromId);
            // Each user has a channel keyed by company and user id; for example, company 4 and
            // user 12 give /4/user/12.
            string channel = $"/{toUser.CompanyId}/user/{toUser.Id}";

            FM.WebSync.Publication publication = new FM.WebSync.Publication();
            publication.DataJson = JsonConvert.SerializeObject(userNotification);
            publication.Channel = channel;
            // The notification goes out as JSON on the recipient's channel, and
            // NotificationManager is then called with both users.
            FM.WebSync.Server.WebSyncServer.Publish(publication);

            Lorviren.Cloud.Web.Server.Managers.NotificationManager.Instance.InternalChatNotification(fromUser, toUser, userNotification);
        }
    }
}
