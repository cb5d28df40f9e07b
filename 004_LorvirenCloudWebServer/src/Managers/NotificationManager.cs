/*
 * Sends push notifications for session invitations and internal chat messages through one shared
 * PushSharp PushBroker held by a singleton. The constructor wires the broker events, and
 * RegisterGcm and RegisterAPN add the Google and Apple channels. Each send method returns at once
 * and does its work in a thread-pool item: it reads the recipient's devices, picks a network per
 * device from its stored network name or its token's shape, and queues either an Apple alert with
 * custom items or a GCM message carrying a serialised JSON payload class. Broker callbacks for
 * changed or expired subscriptions update or delete device records through UserManager, and
 * failures are only logged.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Lorviren.Cloud.Attributes;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Newtonsoft.Json;
using PushSharp;
using PushSharp.Android;
using PushSharp.Apple;
using PushSharp.Core;
using FM;
using Lorviren.Cloud.Web.I18n;
using System.Collections.Generic;
using System.Globalization;
using log4net;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public sealed class NotificationManager
    {
        /// <summary>
        /// Network names compared against Device.NotificationNetwork; the Apple check is an exact,
        /// case-sensitive match, while "none" is matched by IsNoneToken in any letter case.
        /// </summary>
        public const string NETWORKAPPLE = "APN";
        public const string NETWORKGOOGLE = "GCM";
        public const string NETWORKNONE = "NONE";

        /// <summary>
        /// Created once at type initialisation; the private constructor makes it the only instance,
        /// so the event handlers are attached once.
        /// </summary>
        private static readonly NotificationManager instance = new NotificationManager();
        /// <summary>
        /// Shared by every call, including those running on thread-pool threads.
        /// </summary>
        private PushBroker push;

        private ILog Log = LogManager.GetLogger(typeof(NotificationManager));

        private NotificationManager()
        {
            push = new PushBroker();

            //Wire up the events
            push.OnNotificationSent += NotificationSent;
            push.OnChannelException += ChannelException;
            push.OnServiceException += ServiceException;
            push.OnNotificationFailed += NotificationFailed;
            push.OnDeviceSubscriptionExpired += DeviceSubscriptionExpired;
            push.OnDeviceSubscriptionChanged += DeviceSubscriptionChanged;
            push.OnChannelCreated += ChannelCreated;
            push.OnChannelDestroyed += ChannelDestroyed;
        }

        public static NotificationManager Instance {
            get {
                return instance;
            }
        }

        public void RegisterGcm(string key)
        {
            // The key is the only GCM channel setting supplied.
            push.RegisterGcmService(new GcmPushChannelSettings(key));
        }

        public void RegisterAPN(string certificatePath, string certificatePassword, bool useProduction)
        {
            // The certificate is read synchronously from disk, so a bad path throws from this call
            // before any Apple channel is registered.
            var appleCert = System.IO.File.ReadAllBytes(certificatePath);
            push.RegisterAppleService(new ApplePushChannelSettings(useProduction, appleCert, certificatePassword, false));
        }

        public void SessionInvitation(User from, User to, string sessionId, string sessionName)
        {
            // Logged on the calling thread before the work item is queued, so this line appears
            // even if delivery later fails.
            FM.Log.InfoFormat("SessionInvitation ({0}, {1}, {2}, {3})",
                from.Username,
                to.Username,
                sessionId,
                sessionName);

            //Don't make the request wait
            ThreadPool.QueueUserWorkItem(delegate
            {
                //Loop through each device registered
                try
                {
                    // GetUserDevices leaves out devices flagged IsDeleted, as the chat path skips them.
                    var devices = UserManager.GetUserDevices(to);
                    // The caller has already returned by now; any exception in the loop, even from
                    // a single device, ends the loop and is only logged, so later devices get
                    // nothing.
                    foreach (var device in devices)
                    {
                        // A device with no stored network is classed by its token: one starting
                        // with 64 hex characters goes to Apple, anything else, including a null
                        // token, to GCM.
                        string network = device.NotificationNetwork;
                        if (string.IsNullOrWhiteSpace(network))
                            network = IsAPNToken(device.NotificationToken) ? NETWORKAPPLE : NETWORKGOOGLE;
                        // Only exactly "APN" takes the Apple branch; any other name except a
                        // case-insensitive "none" is sent through GCM, and a device stored with
                        // "none" gets nothing.
                        if (network == NETWORKAPPLE)
                        {
                            // The alert is a fixed English sentence with badge 1, and the custom
                            // items carry ids, names, emails and session details; CreatedOn is the
                            // UTC time of queueing.
                            push.QueueNotification(new AppleNotification().ForDeviceToken(device.NotificationToken)
                            .WithAlert(string.Format("{0} has invited {1} to Collage Session {2}", from.DisplayName, to.DisplayName, sessionName))
                            .WithSound("default")
                            .WithBadge(1)
                            .WithCustomItem("CreatedOn", DateTime.UtcNow)
                            .WithCustomItem("ToUserId", to.Id.ToString())
                            .WithCustomItem("ToUserName", to.DisplayName)
                            .WithCustomItem("ToUserEmail", to.Username)
                            .WithCustomItem("FromUserEmail", from.Username)
                            .WithCustomItem("FromUserName", from.DisplayName)
                            .WithCustomItem("FromId", from.Id.ToString())
                            .WithCustomItem("SessionId", sessionId)
                            .WithCustomItem("SessionName", sessionName)
                            .WithCustomItem("Type", "invitation")
                            );
                        }
                        else if (!IsNoneToken(network))
                        {
                            // GCM receives the same data as JSON built from GcmInviteNotice, with
                            // ids sent as strings.
                            var notice = new GcmInviteNotice
                            {
                                CreatedOn = DateTime.UtcNow,
                                ToUserId = to.Id.ToString(),
                                ToUserName = to.DisplayName,
                                FromUserName = from.DisplayName,
                                FromId = from.Id.ToString(),
                                ToUserEmail = to.Username,
                                FromUserEmail = from.Username,
                                SessionId = sessionId,
                                SessionName = sessionName,
                                Type = "invitation"
                            };
                            push.QueueNotification(new GcmNotification().ForDeviceRegistrationId(device.NotificationToken)
                                .WithJson(JsonConvert.SerializeObject(notice))
                                );
                        }
                    }
                }
                catch (Exception e) { Log.Error("Could not sent Invites", e); }
            });
        }

        /// <summary>
        /// Unlike invitations, the alert text is translated into the recipient's culture and built
        /// once before the device loop, so every device of that user gets the same message.
        /// </summary>
        public void InternalChatNotification(User from, User to, InternalChatNotification userNotification)
        {
            //Don't make the request wait
            ThreadPool.QueueUserWorkItem(delegate
            {
                //Loop through each device registered
                try
                {
                    // This local logger shadows the field only inside the try block; the catch
                    // below logs through the field.
                    ILog Log = LogManager.GetLogger(typeof(NotificationManager));
                    var culture = UserManager.GetUserCulture(to.Id).CultureInfo;

                    string i18nKey;
                    // Three chat types get their own key, e.g. "internalchatfile" yields
                    // lorviren_cloud_notificationmanager_internalchat_message_internalchatfile;
                    // any other type, null included, uses the _default key.
                    switch (userNotification.NotificationType)
                    {
                        case "internalchatmessage":
                        case "internalchatfile":
                        case "internalchatvideo":
                            i18nKey = string.Format("lorviren_cloud_notificationmanager_internalchat_message_{0}",
                                userNotification.NotificationType);
                            break;
                        default:
                            i18nKey = "lorviren_cloud_notificationmanager_internalchat_message_default";
                            break;
                    }
                    // FromName and Detail are the placeholders offered to the translation.
                    var substitutions = new Dictionary<string, string>()
                    {
                        { "FromName", from.DisplayName },
                        { "Detail", userNotification.NotificationDetail() }
                    };

                    var message = i18n.TranslatedString(
                       i18nKey,
                        substitutions, culture, AuthenticationManager.CurrentIdentity);

                    var devices = UserManager.GetUserDevices(to);
                    foreach (var device in devices)
                    {
                        // Soft-deleted devices must not receive alerts; GetUserDevices already leaves them out.
                        if (device.IsDeleted) continue;

                        string network = device.NotificationNetwork;
                        if (string.IsNullOrWhiteSpace(network))
                            network = IsAPNToken(device.NotificationToken) ? NETWORKAPPLE : NETWORKGOOGLE;
                        if (network == NETWORKAPPLE)
                        {
                            // Apple gets the translated text as its alert, plus the chat id,
                            // detail text and detail id as custom items.
                            push.QueueNotification(new AppleNotification().ForDeviceToken(device.NotificationToken)
                            .WithAlert(message)
                            .WithSound("default")
                            .WithBadge(1)
                            .WithCustomItem("CreatedOn", DateTime.UtcNow)
                            .WithCustomItem("ToUserId", to.Id.ToString())
                            .WithCustomItem("ToUserName", to.DisplayName)
                            .WithCustomItem("FromUserName", from.DisplayName)
                            .WithCustomItem("FromId", from.Id.ToString())
                            .WithCustomItem("ToUserEmail", to.Username)
                            .WithCustomItem("FromUserEmail", from.Username)
                            .WithCustomItem("Detail", userNotification.NotificationDetail())
                            .WithCustomItem("DetailId", userNotification.NotificationDetailId())
                            .WithCustomItem("InternalChatId", userNotification.InternalChat.Id)
                            .WithCustomItem("Type", userNotification.NotificationType)
                            );
                        }
                        else if (!IsNoneToken(network))
                        {
                            userNotification.To = to;
                            userNotification.From = from;
                            // The GCM payload repeats the Apple custom items but carries no alert
                            // text; every id is converted to a string.
                            var notice = new GcmUserNotification
                            {
                                CreatedOn = DateTime.UtcNow,
                                ToUserId = to.Id.ToString(),
                                ToUserName = to.DisplayName,
                                FromUserName = from.DisplayName,
                                FromId = from.Id.ToString(),
                                ToUserEmail = to.Username,
                                FromUserEmail = from.Username,
                                InternalChatId = userNotification.InternalChat.Id.ToString(),
                                Detail = userNotification.NotificationDetail(),
                                DetailId = userNotification.NotificationDetailId().ToString(),
                                Type = userNotification.NotificationType
                            };

                            var json = JsonConvert.SerializeObject(notice);
                            push.QueueNotification(new GcmNotification().ForDeviceRegistrationId(device.NotificationToken)
                                .WithJson(json)
                                );
                            // Logged once per GCM device queued.
                            Log.Debug("Queued for GCM");
                        }
                    }
                }
                catch (Exception e)
                { Log.Error("Could not send Internal Chat notification", e); }
            });
        }

        /// <summary>
        /// Only the start of the token is anchored: a 70-character token beginning with 64 hex
        /// digits matches, while one with only 63 hex digits does not; null returns false.
        /// </summary>
        public static bool IsAPNToken(string token)
        {
            if (token == null)
                return false;
            return Regex.Match(token, @"^[A-Fa-f0-9]{64}").Success;
        }





        /// <summary>
        /// Raised by the broker when a service reports a replacement id. For GCM, the recipient
        /// comes from the payload's ToUserId and only that user's device is updated; for any other
        /// notification, or none, every device holding the old id is updated.
        /// </summary>
        private void DeviceSubscriptionChanged(object sender, string oldSubscriptionId, string newSubscriptionId, INotification notification)
        {
            GcmNotification gcm = null;
            // The as cast yields null for Apple notifications, which sends them to the else
            // branch.
            if (notification != null) gcm = notification as GcmNotification;
            if (gcm != null)
            {
                // Parsed as GcmInviteNotice even for chat payloads; only ToUserId is read, and
                // both payload classes share that field name.
                var notice = JsonConvert.DeserializeObject<GcmInviteNotice>(gcm.JsonData);
                // Convert.ToInt32 turns a missing ToUserId into 0 and throws FormatException on
                // non-numeric text.
                var userId = Convert.ToInt32(notice.ToUserId);
                UserManager.UpdateUserDevice(userId, oldSubscriptionId, newSubscriptionId);
            }
            else
            {
                UserManager.UpdateAllDevices(oldSubscriptionId, newSubscriptionId);
            }
        }
        /// <summary>
        /// Raised when a service reports an expired subscription. For GCM, a Device built from the
        /// payload's user id, the expired token and a network inferred from the token's shape is
        /// passed to DeleteUserDevice; otherwise all devices with that token are deleted.
        /// </summary>
        private void DeviceSubscriptionExpired(object sender, string expiredDeviceSubscriptionId, DateTime timestamp, INotification notification)
        {
            GcmNotification gcm = null;
            if (notification != null) gcm = notification as GcmNotification;
            if (gcm != null)
            {
                var notice = JsonConvert.DeserializeObject<GcmInviteNotice>(gcm.JsonData);
                var userId = Convert.ToInt32(notice.ToUserId);
                UserManager.DeleteUserDevice(new Device
                {
                    UserId = userId,
                    NotificationToken = expiredDeviceSubscriptionId,
                    NotificationNetwork = IsAPNToken(expiredDeviceSubscriptionId) ? NETWORKAPPLE : NETWORKGOOGLE
                });
            }
            else
            {
                UserManager.DeleteAllDevices(expiredDeviceSubscriptionId);
            }
        }
        /// <summary>
        /// Successful sends, channel creation and channel destruction have subscribed handlers that
        /// do nothing.
        /// </summary>
        private void NotificationSent(object sender, INotification notification)
        {
            
        }
        /// <summary>
        /// Failures are only logged; the device record is left as it is.
        /// </summary>
        private void NotificationFailed(object sender, INotification notification, Exception notificationFailureException)
        {
            Log.Error("Could not send notification", notificationFailureException);
        }
        private void ChannelException(object sender, IPushChannel channel, Exception exception)
        {
            Log.Error("Push channel failed", exception);
        }
        private void ServiceException(object sender, Exception exception)
        {
            Log.Error("Push service failed", exception);
        }
        private void ChannelDestroyed(object sender)
        {
            
        }
        private void ChannelCreated(object sender, IPushChannel pushChannel)
        {
            
        }

        /// <summary>
        /// Called with network names here and compared after lowercasing, so "NONE", "None" and
        /// "none" all match; null returns false.
        /// </summary>
        public static bool IsNoneToken(string token)
        {
            return token != null && token.ToLower() == "none";
        }
    }

    /// <summary>
    /// JSON shape of a GCM invitation; Newtonsoft uses the property names as keys, and ToUserId is
    /// what the subscription callbacks read back.
    /// </summary>
    class GcmInviteNotice
    {
        [ReadOnly(true)]
        [DateTimeKindAttribute(DateTimeKind.Utc)]
        public DateTime? CreatedOn { get; set; }

        public string ToUserId { get; set; }
        public string ToUserName { get; set; }
        public string FromUserName { get; set; }
        public string FromId { get; set; }

        public string ToUserEmail { get; set; }
        public string FromUserEmail { get; set; }

        public string SessionId { get; set; }
        public string SessionName { get; set; }

        public string Type { get; set; }
    }

    /// <summary>
    /// JSON shape of a GCM chat notification, with ids and the chat detail as strings and no alert
    /// text.
    /// </summary>
    class GcmUserNotification
    {
        [ReadOnly(true)]
        [DateTimeKindAttribute(DateTimeKind.Utc)]
        public DateTime? CreatedOn { get; set; }

        public string Type { get; set; }
        public string ToUserId { get; set; }
        public string ToUserName { get; set; }
        public string FromUserName { get; set; }
        public string FromId { get; set; }

        public string ToUserEmail { get; set; }
        public string FromUserEmail { get; set; }

        public string InternalChatId { get; set; }
        public string Detail { get; set; }
        public string DetailId { get; set; }
    }
}
