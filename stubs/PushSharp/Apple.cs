// Stand-in for PushSharp 2.x (PushSharp.Apple): Apple push notifications, their settings and their
// channel. The settings load the certificate as the real service needs it (a wrong password throws
// at once); the channel sends nothing and refuses what APNs would refuse (a device token that is
// not 32 bytes of hex, a payload over 2048 bytes).
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PushSharp.Core;

namespace PushSharp.Apple
{
    public class AppleNotification : INotification
    {
        public string DeviceToken { get; private set; }
        public string Alert { get; private set; }
        public string Sound { get; private set; }
        public int? Badge { get; private set; }
        public Dictionary<string, object[]> CustomItems { get; } = new Dictionary<string, object[]>();

        public AppleNotification ForDeviceToken(string deviceToken)
        {
            DeviceToken = deviceToken;
            return this;
        }

        public AppleNotification WithAlert(string alert)
        {
            Alert = alert;
            return this;
        }

        public AppleNotification WithSound(string sound)
        {
            Sound = sound;
            return this;
        }

        public AppleNotification WithBadge(int badge)
        {
            Badge = badge;
            return this;
        }

        public AppleNotification WithCustomItem(string key, params object[] values)
        {
            CustomItems[key] = values;
            return this;
        }

        /// <summary>The JSON payload sent to APNs: "aps" with alert, badge and sound, then the custom
        /// items (one value as itself, several as an array).</summary>
        public string PayloadJson
        {
            get
            {
                var aps = new JObject();
                if (Alert != null) aps["alert"] = Alert;
                if (Badge.HasValue) aps["badge"] = Badge.Value;
                if (Sound != null) aps["sound"] = Sound;
                var payload = new JObject { ["aps"] = aps };
                foreach (var item in CustomItems)
                    payload[item.Key] = item.Value.Length == 1 ? JToken.FromObject(item.Value[0] ?? JValue.CreateNull()) : JToken.FromObject(item.Value);
                return payload.ToString(Formatting.None);
            }
        }
    }

    public class ApplePushChannelSettings
    {
        public ApplePushChannelSettings(bool production, byte[] certificateData, string certificatePassword, bool disableCertificateCheck)
        {
            Production = production;
            Certificate = new X509Certificate2(certificateData, certificatePassword);
            if (!disableCertificateCheck)
            {
                if (!Certificate.HasPrivateKey)
                    throw new ArgumentException("The Apple push certificate has no private key");
                if (DateTime.Now < Certificate.NotBefore || DateTime.Now > Certificate.NotAfter)
                    throw new ArgumentException("The Apple push certificate is not valid now");
            }
        }

        public bool Production { get; private set; }
        public X509Certificate2 Certificate { get; private set; }
    }

    internal class ApplePushChannel : IPushChannel
    {
        private const int MaxPayloadBytes = 2048;
        private readonly ApplePushChannelSettings settings;

        public ApplePushChannel(ApplePushChannelSettings settings)
        {
            this.settings = settings;
        }

        public void SendNotification(INotification notification)
        {
            var apple = (AppleNotification)notification;
            if (apple.DeviceToken == null || !Regex.IsMatch(apple.DeviceToken, "^[A-Fa-f0-9]{64}$"))
                throw new ArgumentException("APNs: invalid device token " + apple.DeviceToken);
            if (Encoding.UTF8.GetByteCount(apple.PayloadJson) > MaxPayloadBytes)
                throw new ArgumentException("APNs: payload larger than " + MaxPayloadBytes + " bytes");
        }
    }
}
