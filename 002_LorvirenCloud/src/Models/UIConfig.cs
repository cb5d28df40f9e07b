using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

using Lorviren.Cloud.Attributes;
using Lorviren.Cloud.Localizations;

namespace Lorviren.Cloud.Models
{
    /// <summary>
    /// Configuration sent to the interface: supported cultures and the user's culture, available
    /// modules, timezones, the API host, a debug flag, a version string, transfer modes, and the
    /// current company and host.
    /// </summary>
    public class UIConfig 
    {
        public List<CultureInfoDetail> SupportedCultures { get; set;}
		public List<string> AvailableModules { get; set; }
        public CultureInfoDetail UserCulture { get; set; }
        public List<SimpleTimeZoneInfo> Timezones { get; set; }
        public string ApiHost { get; set; }
        public bool Debug { get; set; }
        public string Version { get; set; }
        public string[] TransferModes { get; set; }

        public Company CompanyContext { get; set; }
        public Host HostContext { get; set; }
    }
}
