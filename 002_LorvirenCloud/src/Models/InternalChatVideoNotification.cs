/*
 * Notification of an internal chat video, typed "internalchatvideo"; its detail is the video's
 * Action or "" when there is no video, and its detail ID is fixed at -1.
 */
using System;

namespace Lorviren.Cloud.Models
{
    public class InternalChatVideoNotification : InternalChatNotification
    {
        public InternalChatVideoNotification()
        {
            NotificationType = "internalchatvideo";
        }

        public override string NotificationDetail()
        {
        	return this.InternalChatVideo == null ? "" : this.InternalChatVideo.Action;
        }
        
        public override int NotificationDetailId()
        {
        	return -1;
        }
    }
}
