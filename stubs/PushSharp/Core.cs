// Stand-in for PushSharp 2.x (PushSharp.Core): the notification and channel contracts and the
// broker's event signatures, as NotificationManager subscribes to them.
using System;

namespace PushSharp.Core
{
    public interface INotification
    {
    }

    /// <summary>A channel to one push service; SendNotification throws when the service would refuse
    /// the notification.</summary>
    public interface IPushChannel
    {
        void SendNotification(INotification notification);
    }

    public delegate void NotificationSentDelegate(object sender, INotification notification);
    public delegate void NotificationFailedDelegate(object sender, INotification notification, Exception error);
    public delegate void ChannelExceptionDelegate(object sender, IPushChannel channel, Exception error);
    public delegate void ServiceExceptionDelegate(object sender, Exception error);
    public delegate void DeviceSubscriptionExpiredDelegate(object sender, string expiredSubscriptionId, DateTime expirationDateUtc, INotification notification);
    public delegate void DeviceSubscriptionChangedDelegate(object sender, string oldSubscriptionId, string newSubscriptionId, INotification notification);
    public delegate void ChannelCreatedDelegate(object sender, IPushChannel pushChannel);
    public delegate void ChannelDestroyedDelegate(object sender);
}
