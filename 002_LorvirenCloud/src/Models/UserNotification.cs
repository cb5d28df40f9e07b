using System;

namespace Lorviren.Cloud.Models
{
    /// <summary>
    /// Base class for user-to-user notifications; subclasses set the type and supply the detail
    /// text and id.
    /// </summary>
    public abstract class UserNotification : BaseModel
    {
        public abstract string NotificationDetail();
        public abstract int NotificationDetailId();

        /**
         * The type, used for displaying differently depending on the type.
         */
        public String NotificationType
        {
            // Only subclasses set this, in their constructors.
            get; protected set;
        }

        /**
         * The user sending the notification.
         */
        public User From { get; set; }

        /**
         * The user receiving the notification.
         */
        public User To { get; set; }

        protected UserNotification()
        {
        }
    }
}
