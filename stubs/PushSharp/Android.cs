// Stand-in for PushSharp 2.x (PushSharp.Android): Google Cloud Messaging notifications and their
// channel. The channel sends nothing; it refuses what GCM would refuse (no registration id, data
// that is not a JSON object, data over GCM's 4096-byte limit).
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using PushSharp.Core;

namespace PushSharp.Android
{
    public class GcmNotification : INotification
    {
        public List<string> RegistrationIds { get; } = new List<string>();
        public string JsonData { get; set; }

        public GcmNotification ForDeviceRegistrationId(string registrationId)
        {
            RegistrationIds.Add(registrationId);
            return this;
        }

        public GcmNotification WithJson(string json)
        {
            JsonData = json;
            return this;
        }
    }

    public class GcmPushChannelSettings
    {
        public GcmPushChannelSettings(string senderAuthToken)
        {
            SenderAuthToken = senderAuthToken;
        }

        public string SenderAuthToken { get; private set; }
    }

    internal class GcmPushChannel : IPushChannel
    {
        private const int MaxDataBytes = 4096;
        private readonly GcmPushChannelSettings settings;

        public GcmPushChannel(GcmPushChannelSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Returns after these checks with nothing sent, whereas PushSharp's GCM channel posts the
        /// message to Google over HTTP.
        /// </summary>
        public void SendNotification(INotification notification)
        {
            var gcm = (GcmNotification)notification;
            if (string.IsNullOrEmpty(settings.SenderAuthToken))
                throw new InvalidOperationException("GCM: no sender auth token");
            if (gcm.RegistrationIds.Count == 0 || gcm.RegistrationIds.Exists(string.IsNullOrWhiteSpace))
                throw new ArgumentException("GCM: missing registration id");
            if (gcm.JsonData != null)
            {
                if (!(JToken.Parse(gcm.JsonData) is JObject))
                    throw new ArgumentException("GCM: data must be a JSON object");
                if (Encoding.UTF8.GetByteCount(gcm.JsonData) > MaxDataBytes)
                    throw new ArgumentException("GCM: data larger than " + MaxDataBytes + " bytes");
            }
        }
    }
}
