/*
 * Keeps the selected language in Configuration and the Localization resource culture in step, and
 * looks up resource strings by key. Both SwitchLanguage overloads set the two together, while
 * Localize and IsSelectedLanguageEqualTo read only Configuration.SelectedLanguage.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Lorviren.Cloud.Localizations
{
    public class LocalizationUtils
    {
		private const string ResourceId = "Lorviren.Cloud.Localizations.Localization";

        public static bool IsSelectedLanguageEqualTo(SupportedLanguage.SupportedLanguageISOCode languageToCheck)
        {
            // Compares lowercase two-letter codes, e.g. a pt-BR culture gives "pt", which matches
            // PT.
            return Configuration.SelectedLanguage.Culture.TwoLetterISOLanguageName.ToLower() == languageToCheck.ToString().ToLower();
        }

		public static void SwitchLanguage(SupportedLanguage supportedLanguage)
        {
            Configuration.SelectedLanguage = supportedLanguage;
			Localization.Culture = supportedLanguage.Culture;
        }

		public static void SwitchLanguage(SupportedLanguage.SupportedLanguageISOCode supportedLanguageCode)
		{
			// Builds the culture from the lowercase code, e.g. PT becomes the culture "pt".
			SupportedLanguage supportedLanguage = new SupportedLanguage(supportedLanguageCode);

			Configuration.SelectedLanguage = supportedLanguage;
			Localization.Culture = supportedLanguage.Culture;
		}

		public static String Localize(String key)
		{
			// A null key returns an empty string without a lookup.
			if(key == null)
			{
				return "";
			}

            // A new ResourceManager is created on each call, over this assembly's embedded
            // Localization resources.
            ResourceManager resourceManager = new ResourceManager(ResourceId, typeof(LocalizationUtils).GetTypeInfo().Assembly);
            CultureInfo ci = Configuration.SelectedLanguage.Culture;

            // GetString falls back through parent cultures to the neutral resources before it
            // returns null.
            String resource = resourceManager.GetString(key, ci);

            if (resource == null)
            {
                // A key missing from every fallback throws instead of being shown as is.
                throw new ArgumentException(
                    string.Format(
                        "Key '{0}' was not found in resources '{1}' for culture '{2}'.",
                        key, ResourceId, ci.Name),
                    "Text");
            }

            return resource;
		}
    }
}
