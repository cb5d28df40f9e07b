/*
 * Reads, adds and clears the messages of a one-to-one chat. Reading and clearing require the user
 * to be one of the chat's two members, enforced by the query filter or by GetInternalChat. Logging
 * a message sets only its chat and author.
 */
using Lorviren.Cloud.Web.Server.Database;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Extensions;
using System;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class InternalChatMessageManager
    {
        public static List<InternalChatMessage> GetInternalChatMessages(int chatId, int currentUserId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                // A user who is not User1 or User2 of the chat gets an empty list, as does an
                // unknown chat id. The query runs only at ToList below.
                var imResults = db.InternalChatMessages
                    .Include(icm => icm.User)
                    .Include(icm => icm.InternalChatFile)
                    .Where(message => message.InternalChat.Id == chatId && message.IsDeleted == false && (message.InternalChat.User1 == currentUserId || message.InternalChat.User2 == currentUserId))
                    .OrderByDescending(m => m.CreatedOn);

                DateTime filterFirstMessages = DateTime.UtcNow.AddDays(-30);
                // Keeps the 25 newest messages from the last 30 days, then Reverse puts them
                // oldest first; for example, 40 recent messages return the latest 25 in time
                // order.
                var internalChatMessages = imResults.Where(m => m.CreatedOn > filterFirstMessages)
                    .Take(25)
                    .ToList();

                internalChatMessages.Reverse();
                return internalChatMessages;
            }
        }

        public static InternalChatMessage LogInternalChatMessage(int chatId, int currentUserId, InternalChatMessage internalChatMessage)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                internalChatMessage.InternalChatId = chatId;
                internalChatMessage.UserId = currentUserId;
                db.InternalChatMessages.Add(internalChatMessage);
                db.SaveChanges();

                internalChatMessage.User = db.Users.Find(internalChatMessage.UserId);
                return internalChatMessage;
            }
        }

        public static void ClearInternalChatMessages(int currentUserId, int chatId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                var chat = InternalChatManager.GetInternalChat(chatId, currentUserId);

                if (chat != null)
                {
                    // Soft-deletes every message of the chat in one SQL statement, for both
                    // members, bypassing change tracking; chat.Id is bound as @p0.
                    db.Database.ExecuteSqlCommand("update InternalChatMessages set IsDeleted = 1 where InternalChatId = @p0", chat.Id);
                }
            }
        }
    }
}
