/*
 * Lists every user id in a chat: User1 and User2 plus any extra participant rows, with duplicates
 * removed. For example, rows 3 and 9 in a chat of 3 and 5 give 3, 9 and 5.
 */
using Lorviren.Cloud.Web.Server.Database;
using System.Collections.Generic;
using System.Linq;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class InternalChatParticipantManager
    {
        public static List<int> GetInternalChatParticipantIds(int internalChatId)
        {
            using (LorvirenDb db = new LorvirenDb())
            {
                var participantIds = db.InternalChatParticipants
                    .Where(participant => participant.InternalChatId == internalChatId)
                    .Select(participant => participant.UserId);

                var internalChat = db.InternalChats.Find(internalChatId);
                
                return participantIds.Concat(new int[] { internalChat.User1, internalChat.User2 }).Distinct().ToList();
            }
        }
    }
}
