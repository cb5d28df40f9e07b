using System.Data.Entity.Infrastructure.Pluralization;

namespace Lorviren.Cloud.Web.Server.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// EF's own English pluralizer, so a model type's plural is the name EF gives its table
        /// (Company -> Companies, Credentials -> Credentials).
        /// </summary>
        private static readonly IPluralizationService Pluralizer = new EnglishPluralizationService();

        public static string Pluralize(this string word)
        {
            return Pluralizer.Pluralize(word);
        }
    }
}
