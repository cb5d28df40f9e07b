/*
 * Describes a host with its naming, domain, theme, logo and per-feature display names, plus the
 * companies under it. Its enabled modules are stored as one comma-separated string.
 */
using System.ComponentModel.DataAnnotations;
using Lorviren.Cloud.Attributes;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Lorviren.Cloud.Models
{
    public class Host : BaseModel
    {
        public Host()
        {
            Companies = new List<Company>();
        }

        public string Name { get; set; }
        public string CodeName { get; set; }
        public string Domain { get; set; }
        public string ThemeName { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string ModuleData { get; set; }

		[JsonIgnore]
		public string[] Modules
		{
			// Splitting "a,b" gives ["a","b"], and an empty ModuleData gives one empty element.
			// Because Modules is JsonIgnore'd while ModuleData is not, JSON carries only the
			// joined string.
			get { return ModuleData.Split(','); }
			set { ModuleData = string.Join(",", value); }
		}

        public string LogoUrl { get; set; }
        public string FaviconUrl { get; set; }
        public string CollageName { get; set; }
        public string EVisitName { get; set; }
        public string MyLorvirenName { get; set; }
        public string InternalChatName { get; set; }
        public string LookingGlassName { get; set; }
        public string VitalsPlusName { get; set; }
        public virtual List<Company> Companies { get; set; }
    }
}
