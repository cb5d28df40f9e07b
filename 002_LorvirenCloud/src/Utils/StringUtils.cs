/*
 * Small string helpers: checking a string for any fragment from a list, parsing delimited
 * key/value text into a dictionary, and looking up a key with a fallback.
 */
using System;
using System.Collections.Generic;

using Lorviren.Cloud.Localizations;

using NewtonsoftJson = Newtonsoft.Json;


namespace Lorviren.Cloud.Utils
{
    public class StringUtils
    {
        public static bool StringContainsFragmentFromList(string str, List<string> list)
        {
            foreach (var item in list)
            {
                // Returns on the first match; an empty list gives false.
                if (str.Contains(item))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// For "a=1; b = 2;c=;d=x=y" the result is {a:1, b:2}. Here c is skipped for an empty value
        /// and d for splitting into three parts. Trimming happens after the split, and a later
        /// duplicate key overwrites an earlier one.
        /// </summary>
        public static Dictionary<string, string> DictionaryFromDelimitedKeyValueString(string line, char valueDelimiter = '=', char pairDelimiter = ';')
        {
            var dictionary = new Dictionary<string, string>();
            var lines = line.Split(pairDelimiter);
            foreach (var l in lines)
            {
                try
                {
                    var pair = l.Split(valueDelimiter);
                    if (pair.Length == 2 && !string.IsNullOrWhiteSpace(pair[1]))
                    {
                        var key = pair[0].Trim();
                        var val = pair[1].Trim();
                        dictionary[key] = val;
                    }
                }
                catch (Exception)
                {
                }
            }
            return dictionary;
        }

        public static string GetValue(Dictionary<string, string> dictionary, string key, string defaultValue = null)
        {
            // A missing key returns defaultValue, which is null unless given.
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            return defaultValue;
        }

    }
}
