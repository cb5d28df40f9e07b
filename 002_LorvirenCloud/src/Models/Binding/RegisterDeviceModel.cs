/*
 * Device registration request with a notification token, the token it replaces, the notification
 * network, a unique ID and a description; no field is marked required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorviren.Cloud.Models.Binding
{
    public class RegisterDeviceModel
    {
        [Display(Name = "NotificationToken")]
        public String NotificationToken { get; set; }

        [Display(Name = "OldNotificationToken")]
        public String OldNotificationToken { get; set; }

        [Display(Name = "NotificationNetwork")]
        public String NotificationNetwork { get; set; }

        public String UniqueId { get; set; }
        public String DeviceDescription { get; set; }
    }
}
