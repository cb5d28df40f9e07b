using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Common
{
  /// <summary>
  /// Extension methods for the string class.
  /// </summary>
  public static class StringExtensions
  {
    /// <summary>
    /// Converts a string to its camel-cased equivalent without spaces.
    /// </summary>
    public static string CamelCase(this string s, bool startWithLowerCase = false)
    {
      // Convert each sub-string to its camel-case equivalent and then join back together without spaces.
      s = String.Join(String.Empty, s.Split(' ').ToList().ConvertAll(x => x.CamelCasePrivate(false)));

      // Change first-character based on caller's request.
      return s.CamelCasePrivate(startWithLowerCase);
    }

    /// <summary>
    /// Changes only the first character, so "hello world" split into words joins as "HelloWorld",
    /// and "hELLO" becomes "HELLO". Empty pieces from repeated spaces pass through unchanged.
    /// </summary>
    private static string CamelCasePrivate(this string s, bool startWithLowerCase)
    {
      if (String.IsNullOrEmpty(s))
        return s;

      var prefix = s.Substring(0, 1);
      if (startWithLowerCase)
        prefix = prefix.ToLowerInvariant();
      else
        prefix = prefix.ToUpperInvariant();

      return prefix + s.Substring(1);
    }

    /// <summary>
    /// Converts a camel-cased string without spaces into words separated by spaces.
    /// </summary>
    public static string CamelCaseReverse(this string s)
    {
      // Splits before every capital except the first character: "FirstName" gives "First Name",
      // and "ID" gives "I D".
      return String.Join(" ", Regex.Split(s, @"(?<!^)(?=[A-Z])"));
    }
  }
}
