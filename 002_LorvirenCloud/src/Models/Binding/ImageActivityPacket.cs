/*
 * Activity packet for the Image context whose ImageId is read from and written into the JSON Data
 * object.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Lorviren.Cloud.Models.Binding
{
    public class ImageActivityPacket : ActivityPacket
    {
        public String ImageId
        {
            // GetValue returns null when Data has no ImageId key, and the Value call then fails.
            get { return this.Data.GetValue("ImageId").Value<String>(); }
            private set { this.Data["ImageId"] = value; }
        }

        public ImageActivityPacket(ActivityCommand cmd, JObject payload)
        {
            Command = cmd;
            Context = ActivityContext.Image;
            Data = payload;
        }
    }
}
