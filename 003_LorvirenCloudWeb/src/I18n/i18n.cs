/*
 * Looks up localized strings from the Strings resource manager and fills {Key} placeholders with
 * substitution values. The overloads resolve a culture from a culture name, an identity's
 * CultureInfoDetail or the current UI culture, and all of them reach the four-argument
 * TranslatedString. When an identity is given, its Host values are merged into the substitutions
 * without overriding keys the caller already supplied.
 */
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace Lorviren.Cloud.Web.I18n
{
    public class i18n
    {
        public static CultureInfo GetCultureFromString(string culture)
        {
            // Null, empty or whitespace-only names fall back; anything else is trimmed and passed
            // to CultureInfo, which throws for an unknown name.
            if (string.IsNullOrWhiteSpace(culture))
            {
                // fallback to the current ui culture
                return Thread.CurrentThread.CurrentUICulture;
            }
            else
            {
                return new CultureInfo(culture.Trim());
            }
        }

        public static String TranslatedString(string name, String culture)
        {
            var cultureInfo = GetCultureFromString(culture);

            // No identity is passed, so host placeholders are not filled by this overload.
            return TranslatedString(name, cultureInfo, null);
        }

        public static String TranslatedString(string name, MWIdentity identity)
        {
            // identity must not be null here, since CultureInfoDetail is read before any check.
            var cultureInfoDetail = identity.CultureInfoDetail;
            return TranslatedString(name, null, cultureInfoDetail != null ? cultureInfoDetail.CultureInfo : Thread.CurrentThread.CurrentUICulture, identity);
        }
        public static String TranslatedString(string name, Dictionary<string, string> substitutions, MWIdentity identity)
        {
            var cultureInfoDetail = identity.CultureInfoDetail;
            return TranslatedString(name, substitutions, cultureInfoDetail != null ? cultureInfoDetail.CultureInfo : Thread.CurrentThread.CurrentUICulture, identity);
        }

        public static String TranslatedString(string name, CultureInfo culture, MWIdentity identity)
        {
            return TranslatedString(name, null, culture, identity);
        }

        /// <summary>
        /// Adds the host's values under Host_* keys, skipping any key the caller already set, so
        /// caller values win. It changes and returns the same dictionary it was given, and adds
        /// nothing when Host is null.
        /// </summary>
        private static Dictionary<string, string> AddHostToSubstitutions(Dictionary<string, string> substitutions, MWIdentity identity)
        {
            var host = identity.Host;
            if (host != null)
            {
                if (!substitutions.ContainsKey("Host_CodeName"))
                {
                    substitutions.Add("Host_CodeName", host.CodeName);
                }
                if (!substitutions.ContainsKey("Host_Domain"))
                {
                    substitutions.Add("Host_Domain", host.Domain);
                }
                if (!substitutions.ContainsKey("Host_FaviconUrl"))
                {
                    substitutions.Add("Host_FaviconUrl", host.FaviconUrl);
                }
                if (!substitutions.ContainsKey("Host_LogoUrl"))
                {
                    substitutions.Add("Host_LogoUrl", host.LogoUrl);
                }
                if (!substitutions.ContainsKey("Host_Name"))
                {
                    substitutions.Add("Host_Name", host.Name);
                }
                if (!substitutions.ContainsKey("Host_ThemeName"))
                {
                    substitutions.Add("Host_ThemeName", host.ThemeName);
                }
                if (!substitutions.ContainsKey("Host_CollageName"))
                {
                    substitutions.Add("Host_CollageName", host.CollageName);
                }
                if (!substitutions.ContainsKey("Host_EVisitName"))
                {
                    substitutions.Add("Host_EVisitName", host.EVisitName);
                }
                if (!substitutions.ContainsKey("Host_MyLorvirenName"))
                {
                    substitutions.Add("Host_MyLorvirenName", host.MyLorvirenName);
                }
                if (!substitutions.ContainsKey("Host_InternalChatName"))
                {
                    substitutions.Add("Host_InternalChatName", host.InternalChatName);
                }
                if (!substitutions.ContainsKey("Host_LookingGlassName"))
                {
                    substitutions.Add("Host_LookingGlassName", host.LookingGlassName);
                }
                if (!substitutions.ContainsKey("Host_VitalsPlusName"))
                {
                    substitutions.Add("Host_VitalsPlusName", host.VitalsPlusName);
                }
            }
            return substitutions;
        }

        public static String TranslatedString(string name, Dictionary<String, String> substitutions, CultureInfo culture, MWIdentity identity)
        {
            if (substitutions == null)
            {
                // A null dictionary is replaced by an empty one so the host merge and the
                // replacement loop can run unchanged.
                substitutions = new Dictionary<string, string>();
            }
            if (identity != null)
            {
                substitutions = AddHostToSubstitutions(substitutions, identity);
            }
            ResourceManager resx;

            resx = Strings.ResourceManager;

            // GetString returns null when the name is absent for the culture and its fallback
            // cultures.
            var result = resx.GetString(name, culture);

            if (result == null)
            {
                // Dotted names are retried with underscores, e.g. "Home.Title" becomes
                // "Home_Title"; if that also fails, the name itself is returned with no
                // substitutions applied.
                result = resx.GetString(name.Replace(".", "_"), culture);
                if (result == null)
                {
                    return name;
                }
            }

            // Each pair replaces every occurrence of its wrapped key. A null value, such as an
            // unset host field, removes the placeholder, since string.Replace treats a null
            // replacement as empty.
            foreach (var kv in substitutions)
            {
                var key = WrapKey(kv.Key);
                result = result.Replace(key, kv.Value);
            }
            return result;
        }

        private static string WrapKey(string key)
        {
            // Keys without braces are wrapped, so "Host_Name" matches "{Host_Name}"; a key already
            // containing either brace is used as written.
            if (!key.Contains("{") && !key.Contains("}"))
            {
                key = "{" + key + "}";
            }
            return key;
        }
    }
}
