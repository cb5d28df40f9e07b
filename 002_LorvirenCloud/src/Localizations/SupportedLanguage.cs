using System;
using System.Globalization;

namespace Lorviren.Cloud.Localizations
{
    /// <summary>
    /// Responsible to provide the supported language for the application.
    /// </summary>
    public class SupportedLanguage
    {
		/// <summary>
		/// Member names must match two-letter ISO language names, because the constructor
		/// lowercases them into culture names.
		/// </summary>
		public enum SupportedLanguageISOCode
		{
			EN, //English
			PT  //Portuguese
		}
		
		/// <summary>
		/// Gets the culture.
		/// </summary>
		/// <value>SupportedLanguage with the default Cultured Info</value>
		public CultureInfo Culture
		{
			get;
			private set;
		}

        public SupportedLanguage(SupportedLanguageISOCode code)
        {
            // EN becomes culture "en" and PT becomes "pt", both neutral cultures.
            Culture = new CultureInfo (code.ToString().ToLower());
        }

    	/// <summary>
    	/// Returns a supported language object.
    	/// </summary>
    	/// <returns>A SupportLanguage object</returns>
    	/// <param name="twoLetterISOLanguageName">Two letter ISO language name from a Devices language.</param>
		public static SupportedLanguage SupportedLanguageFromCode(string twoLetterISOLanguageName)
		{
			// If TryParse fails, code keeps its default of EN, so an unsupported language such as
			// "fr" gives English.
			SupportedLanguageISOCode code;

            // A null name throws a NullReferenceException from ToUpper before parsing.
            Enum.TryParse<SupportedLanguageISOCode>(twoLetterISOLanguageName.ToUpper(), out code);

            return new SupportedLanguage(code);
		}
    }
}
