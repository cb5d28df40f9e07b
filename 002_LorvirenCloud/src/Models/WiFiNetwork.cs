/*
 * A Wi-Fi network's SSID, security type and passphrase, held as strings.
 */
using System;

namespace Lorviren.Cloud.Models
{
    public class WiFiNetwork : BaseModel
    {
        public String SSID { get; set; }
        public String Security { get; set; }
        public String Passphrase { get; set; }
    }
}
