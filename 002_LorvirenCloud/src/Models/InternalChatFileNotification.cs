/*
 * Notification of a file sent in internal chat, typed "internalchatfile", whose detail is the
 * file's name and detail ID the file's Id.
 */
using Lorviren.Cloud.Models.WaitingRoom;

namespace Lorviren.Cloud.Models
{
    public class InternalChatFileNotification : InternalChatNotification
    {
        public InternalChatFileNotification()
        {
            NotificationType = "internalchatfile";
        }

        public override string NotificationDetail()
        {
            return this.InternalChatFile.Filename;
        }
        
        public override int NotificationDetailId()
        {
            return this.InternalChatFile.Id;
        }
    }
}
