/*
 * Holds process-wide settings read once from the application configuration, with defaults for
 * missing or unparsable values, plus a cache that maps company subdomains to ids in both
 * directions. Instance creates the single object on first use. The cache stays inactive until
 * SetCompanySubdomainMap seeds it; before then, set and remove calls do nothing and lookups return
 * 0 or null. Every cache access takes the same lock, and the two dictionaries are kept as inverses
 * of each other.
 */
using System.Collections.Generic;
using log4net;
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Enums;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class ConfigManager
    {
        private static log4net.ILog Log = log4net.LogManager.GetLogger(typeof(ConfigManager));
        private static ConfigManager _ConfigManager;

        public ConfigManager()
        {
            // get/set from App.config or web.config
            int defaultPort = 80;
            int port;
            // Port falls back to 80 when the setting is missing or not an integer.
            Port = Int32.TryParse(ConfigurationManager.AppSettings["port"], out port) ? port : defaultPort;
            BindTo = ConfigurationManager.AppSettings["bindTo"];
            Domain = ConfigurationManager.AppSettings["domain"];
            TLD = ConfigurationManager.AppSettings["tld"];
            Scheme = ConfigurationManager.AppSettings["scheme"];
            bool pinnedPublicViewable = false;
            // TryParse leaves false on failure, so a missing or malformed value means false.
            bool.TryParse(ConfigurationManager.AppSettings["PinnedPublicSessionsViewableOutsideCompany"], out pinnedPublicViewable);
            PinnedPublicSessionsViewableOutsideCompany = pinnedPublicViewable;
            ZalvaBexServer = ConfigurationManager.AppSettings["zalvabex.server"];
            ZalvaBexKey = ConfigurationManager.AppSettings["zalvabex.key"];
            int dsClinicId = 0;
            // Clinic and user ids default to 0 when they are absent or unparsable.
            Int32.TryParse(ConfigurationManager.AppSettings["zalvabex.clinicid"], out dsClinicId);
            ZalvaBexClinicID = dsClinicId;
            int dsUserid = 0;
            Int32.TryParse(ConfigurationManager.AppSettings["zalvabex.userid"], out dsUserid);
            ZalvaBexUserID = dsUserid;
            DefaultLanguage = ConfigurationManager.AppSettings["defaultLang"];
            if (String.IsNullOrEmpty(DefaultLanguage))
            {
                DefaultLanguage = "en-US";
            }
            Log.InfoFormat("default language: {0}", DefaultLanguage);

            // Only en-US and pt-BR are listed; DefaultLanguage is not checked against this list.
            SupportedCultures = new List<CultureInfo>
            {
                CultureInfo.GetCultureInfo("en-US"),
                CultureInfo.GetCultureInfo("pt-BR")
            };
            Log.InfoFormat("Culture 1 {0}", SupportedCultures[0].DisplayName);
            Log.InfoFormat("Culture 2 {0}", SupportedCultures[1].DisplayName);

            Modules = new List<string>() { "collage", "evisit", "mymedweb", "internalchat", "lookingglass", "vitalsplus" };
            // The modules setting is comma-separated, and each entry is trimmed and lowercased.
            // AvailableModules keeps only known modules, in the order of Modules; for example,
            // "EVisit, collage, other" gives collage, then evisit.
            string[] availableModules = ConfigurationManager.AppSettings["modules"].Split(',').Select(m => m.ToLowerInvariant().Trim()).ToArray();

            AvailableModules = Modules.Where(s => availableModules.Contains(s)).ToList();

            bool singleCompanyMode = false;
            // SingleCompanyMode is assigned only on a successful parse, so otherwise it keeps its
            // default of false.
            if (Boolean.TryParse(ConfigurationManager.AppSettings["singleCompanyMode"], out singleCompanyMode))
            {
                SingleCompanyMode = singleCompanyMode;
            }

            DefaultCompany = ConfigurationManager.AppSettings["defaultCompanyCodeName"];
            if (String.IsNullOrWhiteSpace(DefaultCompany))
            {
                // A blank setting falls back to __default, which CompanyManager uses to find or
                // create the default company.
                DefaultCompany = "__default";
            }
        }

        public List<CultureInfo> SupportedCultures { get; set; }

        public List<string> Modules { get; set; }
        public List<string> AvailableModules { get; set; }

        public static ConfigManager Instance {
            get
            {
                // Created lazily on first access; every later read returns the same object.
                if (_ConfigManager == null)
                {
                    _ConfigManager = new ConfigManager();
                }

                return _ConfigManager;
            }
        }

        public string Domain { get; set; }
        public string BindTo { get; set; }
        public string TLD { get; set; }
        public int Port { get; set; }
        public string Scheme { get; set; }
        public bool? PinnedPublicSessionsViewableOutsideCompany { get; set; }

        public string ZalvaBexServer { get; set; }
        public string ZalvaBexKey { get; set; }

        public int ZalvaBexUserID { get; set; }
        public int ZalvaBexClinicID { get; set; }

        public string GetHostStringWithSubdomain(string subdomain)
        {
            return Scheme + "://" + subdomain + ConfigManager.Instance.TLD;
        }

        public bool SingleCompanyMode { get; set; }
        public string DefaultCompany { get; set; }

        public string DefaultLanguage { get; set; }
        
        #region CompanySubdomain Cache
        private object _companySubdomainMapLock = new object();
        /// <summary>
        /// Maps subdomain to company id; _companyIdMap holds the reverse, and both change together
        /// under the lock.
        /// </summary>
        private IDictionary<string, int> _companySubdomainMap;
        private IDictionary<int, string> _companyIdMap;

        /// <summary>
        /// Seeds the cache once: when the maps already exist, the outer check returns without
        /// reading values. The inner check stops two threads that both saw null from creating the
        /// maps twice.
        /// </summary>
        public void SetCompanySubdomainMap(IEnumerable<KeyValuePair<int, string>> values)
        {
            if (_companySubdomainMap == null)
            {
                lock(_companySubdomainMapLock)
                {
                    if (_companySubdomainMap == null)
                    {
                        _companySubdomainMap = new Dictionary<string, int>();
                        _companyIdMap = new Dictionary<int, string>();
                    }

                    foreach (KeyValuePair<int, string> value in values)
                    {
                        SetCompanySubdomain(value.Key, value.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Drops any previous subdomain for the id first, so renaming a company frees its old key;
        /// the nested lock is reentrant on the same thread. Dictionary.Add throws if another
        /// company already holds this subdomain.
        /// </summary>
        public void SetCompanySubdomain(int id, string subdomain)
        {
            lock (_companySubdomainMapLock)
            {
                if (_companySubdomainMap != null)
                {
                    RemoveCompanySubdomain(id);

                    _companySubdomainMap.Add(subdomain, id);
                    _companyIdMap.Add(id, subdomain);
                }
            }
        }

        public void RemoveCompanySubdomain(int id)
        {
            lock (_companySubdomainMapLock)
            {
                if (_companySubdomainMap != null)
                {
                    if (_companyIdMap.ContainsKey(id))
                    {
                        string subdomain = _companyIdMap[id];
                        _companyIdMap.Remove(id);
                        _companySubdomainMap.Remove(subdomain);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when the cache is not seeded or the subdomain is unknown. The lookup is exact
        /// and the callers shown store lowercase keys, so "Acme" misses an "acme" entry.
        /// </summary>
        public int CompanyIdForSubdomain(string subdomain)
        {
            int companyIdentifier = 0;
            lock (_companySubdomainMapLock)
            {
                if (_companySubdomainMap != null)
                {
                    if (_companySubdomainMap.ContainsKey(subdomain))
                    {
                        companyIdentifier = _companySubdomainMap[subdomain];
                    }
                }
            }

            return companyIdentifier;
        }

        /// <summary>
        /// Returns null when the cache is not seeded or the id has no subdomain.
        /// </summary>
        public string CompanySubdomainForId(int companyId)
        {
            string subdomain = null;
            lock (_companySubdomainMapLock)
            {
                if (_companyIdMap != null)
                {
                    if (_companyIdMap.ContainsKey(companyId))
                    {
                        subdomain = _companyIdMap[companyId];
                    }
                }
            }

            return subdomain;
        }
        #endregion
    }
}
