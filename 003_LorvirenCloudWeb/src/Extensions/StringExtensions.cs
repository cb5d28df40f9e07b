/*
 * String helpers for display text: splitting joined-capital words, title-casing, truncation,
 * newline replacement, XML escaping and null-checked formatting. ToTitleCase builds on ToWords and
 * takes its culture from the current thread.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace Lorviren.Cloud.Web.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// \B[A-Z] matches a capital that is not at a word boundary, so "FirstName" becomes "First
        /// Name" while the leading capital gets no space.
        /// </summary>
        public static string ToWords(this string s) => Regex.Replace(s, @"(\B[A-Z])", " $1");

        public static string ToTitleCase(this string s)
        {
            TextInfo ti = Thread.CurrentThread.CurrentCulture.TextInfo;
            return ti.ToTitleCase(s.ToWords());
        }

        public static string Truncate(this string s, int length)
        {
            if (s == null)
                return string.Empty;

            // A length at or above the string's length returns it unchanged; a negative length
            // reaches Substring, which throws.
            if (s.Length <= length)
                return s;
            return s.Substring(0, length);
        }

        public static string NewlinesToBr(this string s) => s.Replace("\n", "<br />");

        public static string XmlEscape(this string unescaped)
        {
            // Setting InnerText and reading back InnerXml lets the XML DOM escape characters such
            // as < and & for element text.
            var doc = new System.Xml.XmlDocument();
            var node = doc.CreateElement("root");
            node.InnerText = unescaped;
            return node.InnerXml;
        }

        public static string NewLinesToSpace(this string s)
        {
            // \r\n is replaced first so a Windows line break becomes one space, not two.
            return s.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
        }

        /// <summary>
        /// Formats the string with the specified arguments.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string FormatWith(this string format, params object[] args)
        {
            if (format == null) throw new System.ArgumentNullException(nameof(format));
            return string.Format(format, args);
        }

        public static string FormatWith(this string format, System.IFormatProvider provider, params object[] args)
        {
            if (format == null) throw new System.ArgumentNullException(nameof(format));
            return string.Format(provider, format, args);
        }
    }
}
