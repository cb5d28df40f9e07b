/*
 * Loads per-culture key=value text files into JSON objects and caches each by culture for the life
 * of the process. Localize looks up a key for the request's culture or a given one, loading the
 * file on first use, and returns ??? when the key is absent. ParseLocalizationFile uses the
 * default file when the culture's file does not exist or resolves outside the default file's
 * folder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Web;
using FM;
using RestSharp;

namespace Lorviren.Cloud.Web.Site
{
    public class LocalizationUtils
    {
        /// <summary>
        /// Keyed by culture, with "" for the default file. Entries are never removed here, so an
        /// edited file shows only after a restart.
        /// </summary>
        private static readonly ConcurrentDictionary<string, JsonObject> Localizations = new ConcurrentDictionary<string, JsonObject>();

        public static string Localize(string key)
        {
            return Localize(key, HttpContext.Current.Request["culture"]);
        }

        public static string Localize(string key, string culture)
        {
            if (culture == null)
            {
                culture = "";
            }

            // Two threads can both miss and parse the same file; the later write wins, which only
            // repeats work.
            if (!Localizations.ContainsKey(culture))
            {
                ParseLocalizationFile(culture);
            }

            var json = Localizations[culture];
            try
            {
                // A key missing from the file yields ???, as does a lookup that throws, which is
                // also logged.
                if(json != null && json[key] != null)
                    return json[key].ToString();
            }            
            catch (Exception)
            {
                Log.ErrorFormat("i18n Localization Not found for key: {0} culture {1}", key, culture);
            }
            return "???";
        }

        public static JsonObject ParseLocalizationFile(string culture)
        {
            if (culture == null)
            {
                culture = "";
            }
            if (Localizations.ContainsKey(culture))
            {
                return Localizations[culture];
            }

            var resultJson = new JsonObject();
            
            var path = GetLocalizationFilePath(culture);
            // The resolved folder is compared with the default file's folder. For example, culture
            // fr loads Application_fr.txt beside Application.txt, while a culture whose path
            // leaves that folder gets the default.
            if (!File.Exists(path) || Path.GetDirectoryName(Path.GetFullPath(path)) != Path.GetDirectoryName(Path.GetFullPath(GetLocalizationFilePath(null))))
            {
                path = GetLocalizationFilePath(null);
            }

            var lines = File.ReadAllLines(path);
            foreach(var line in lines)
            {
                // Only the first '=' separates key and value, and the rest are rejoined, so a=b=c
                // gives key a and value b=c. A line without '=' gets an empty value, and a later
                // duplicate key replaces the earlier one.
                var parts = line.Split('=');
                resultJson[parts[0]] = string.Join("=",parts.Skip(1).ToArray());
            }
            Localizations[culture] = resultJson;

            return resultJson;
        }

        private static string GetLocalizationFilePath(string culture)
        {
            // A null or blank culture gives Application.txt; otherwise an underscore joins them,
            // e.g. de gives Application_de.txt.
            return HttpContext.Current.Server.MapPath("~")+"/scripts/lang/Application"+(string.IsNullOrWhiteSpace(culture)?"":"_")+culture+".txt";
        }
    }
}
