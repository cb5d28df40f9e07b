// Stand-in for PushSharp 2.x (PushBroker): sends nothing over the network. A queued notification goes
// to the channel registered for its kind (GCM or Apple), which checks it as the service would; the
// broker then raises OnNotificationSent or OnNotificationFailed (also when no service is registered
// for that kind) and keeps it in PushBroker.Sent or PushBroker.Failed, shared by every broker of the
// AppDomain, so tests can read what was asked to be sent.
using System;
using System.Collections.Generic;
using PushSharp.Android;
using PushSharp.Apple;
using PushSharp.Core;

namespace PushSharp
{
    public class PushBroker
    {
        private static readonly object kept = new object();
        private static readonly List<INotification> sent = new List<INotification>();
        private static readonly List<INotification> failed = new List<INotification>();

        private readonly Dictionary<Type, IPushChannel> channels = new Dictionary<Type, IPushChannel>();

        public event NotificationSentDelegate OnNotificationSent;
        public event NotificationFailedDelegate OnNotificationFailed;
        public event ChannelExceptionDelegate OnChannelException;
        public event ServiceExceptionDelegate OnServiceException;
        public event DeviceSubscriptionExpiredDelegate OnDeviceSubscriptionExpired;
        public event DeviceSubscriptionChangedDelegate OnDeviceSubscriptionChanged;
        public event ChannelCreatedDelegate OnChannelCreated;
        public event ChannelDestroyedDelegate OnChannelDestroyed;

        /// <summary>Notifications accepted by a registered service, oldest first.</summary>
        public static INotification[] Sent
        {
            get { lock (kept) return sent.ToArray(); }
        }

        /// <summary>Notifications that failed, oldest first.</summary>
        public static INotification[] Failed
        {
            get { lock (kept) return failed.ToArray(); }
        }

        public void RegisterGcmService(GcmPushChannelSettings settings)
        {
            RegisterService(typeof(GcmNotification), new GcmPushChannel(settings));
        }

        public void RegisterAppleService(ApplePushChannelSettings settings)
        {
            RegisterService(typeof(AppleNotification), new ApplePushChannel(settings));
        }

        /// <summary>A later registration for the same kind replaces the earlier channel.</summary>
        private void RegisterService(Type notificationType, IPushChannel channel)
        {
            bool replaced;
            lock (channels)
            {
                replaced = channels.ContainsKey(notificationType);
                channels[notificationType] = channel;
            }
            if (replaced)
                OnChannelDestroyed?.Invoke(this);
            OnChannelCreated?.Invoke(this, channel);
        }

        public void QueueNotification(INotification notification)
        {
            IPushChannel channel;
            lock (channels)
                channels.TryGetValue(notification.GetType(), out channel);

            Exception error = null;
            if (channel == null)
            {
                error = new InvalidOperationException("No service is registered for " + notification.GetType().Name);
            }
            else
            {
                try
                {
                    channel.SendNotification(notification);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }

            lock (kept)
                (error == null ? sent : failed).Add(notification);

            if (error == null)
                OnNotificationSent?.Invoke(this, notification);
            else
                OnNotificationFailed?.Invoke(this, notification, error);
        }
    }
}
