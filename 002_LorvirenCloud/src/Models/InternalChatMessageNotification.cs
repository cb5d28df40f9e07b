/*
 * Notification of an internal chat message, typed "internalchatmessage", whose detail is the
 * message text and detail ID its Id.
 */
namespace Lorviren.Cloud.Models
{   
    public class InternalChatMessageNotification : InternalChatNotification
    {
        public InternalChatMessageNotification()
        {
            NotificationType = "internalchatmessage";
        }

        public override string NotificationDetail()
        {
        	return this.InternalChatMessage.Text;
        }
        
        public override int NotificationDetailId()
        {
        	return this.InternalChatMessage.Id;
        }
    }
}
