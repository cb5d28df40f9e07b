using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lorviren.Cloud.Models.Binding
{
    /// <summary>
    /// Activity message carrying a command, a context and a raw JSON payload.
    /// </summary>
    public class ActivityPacket
    {
        public ActivityCommand Command { get; set; }
        public ActivityContext Context { get; set; }
        /// <summary>
        /// The getter is protected, so the payload is written on input but left out when the object
        /// is serialized.
        /// </summary>
        public JObject Data { protected get; set; }

        /// <summary>
        /// Image context gives an ImageActivityPacket; every other context returns the base packet
        /// as parsed. Null JSON input makes basePacket null and throws.
        /// </summary>
        public static ActivityPacket Parse(String json)
        {
            ActivityPacket basePacket = JsonConvert.DeserializeObject<ActivityPacket>(json);
            switch (basePacket.Context)
            {
                case ActivityContext.Image:
                    return new ImageActivityPacket(basePacket.Command, basePacket.Data);
                default:
                    return basePacket;
            }
        }
    }
}
