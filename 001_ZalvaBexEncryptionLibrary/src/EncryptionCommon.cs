/*
 * Builds and checks tokens made of a phrase followed by a SHA-512 hash of that phrase joined with
 * a key. CreatePhraseEncryptedCombinedString produces the token, SplitStringIntoPhraseAndHash cuts
 * it at PhraseLength, and VerifyKey rehashes the cut phrase with the key and compares.
 * PhraseLength is shared by phrase creation and splitting, so a token verifies only if its phrase
 * is exactly that long when checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace ZalvaBex.EncryptionLibrary
{
    public static class EncryptionCommon
    {
        /// <summary>
        /// Public, static and writable: changing PhraseLength moves the split point for every token
        /// checked afterwards.
        /// </summary>
        public static int KeyLength = 32;
        public static int PhraseLength = 32;
        public static string CreatePhrase() { return Randomizer.RandomNumberOfLettersAll(PhraseLength); }
        public static string CreateKey() { return Randomizer.RandomNumberOfLetters(KeyLength); }
        public static string Encrypt(string Phrase, string MyKey)
        {
            return Encrypt(Phrase, MyKey, EncodingUtility.encodingOptions.Base64String);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of Phrase + MyKey joined with no separator, so "ab" with "c" and
        /// "a" with "bc" give the same result.
        /// </summary>
        private static string Encrypt(string Phrase, string MyKey, EncodingUtility.encodingOptions encodingResult)
        {
            Byte[] phraseAsBytes = EncodingUtility.GetBytes(Phrase + MyKey, EncodingUtility.encodingOptions.UTF8);
            SHA512Managed Hash = new SHA512Managed();

            string hashedDataAsString = EncodingUtility.GetString(Hash.ComputeHash(phraseAsBytes), encodingResult);

            // A SHA-512 digest is 64 bytes, which Base64 writes as 88 characters ending in "==".
            // Base64 results are therefore always trimmed to 86 characters, while hex results stay
            // at 128.
            if (encodingResult == EncodingUtility.encodingOptions.Base64String && hashedDataAsString.Substring(hashedDataAsString.Length - 2).Equals("=="))
            {
                hashedDataAsString = hashedDataAsString.Substring(0, (hashedDataAsString.Length - 2));
            }

            return hashedDataAsString;
        }

        public static string EncryptUserId(string Phrase, int UserId, string MyKey)
        {
            string phrase;

            phrase = UserId.ToString();
            // Keeps the user id digits, then at most 22 characters of Phrase. For example, UserId
            // 42 with a 32-character phrase hashes "42" plus the first 22 characters, joined with
            // the key.
            if (Phrase.Length > 22)
            {
                phrase = phrase + Phrase.Substring(0, 22);
            }
            else
            {
                phrase = phrase + Phrase;
            }

            return Encrypt(phrase, MyKey);
        }

        public static bool VerifyKey(string key, string combinedPhraseAndEncryptedString)
        {
            Dictionary<string, string> theSplitStringYouSentMeAsDictionary = SplitStringIntoPhraseAndHash(combinedPhraseAndEncryptedString);
            if (theSplitStringYouSentMeAsDictionary.Count == 0)
            {
                return false;
            }
            string phrase = theSplitStringYouSentMeAsDictionary["phrase"];
            string encryptedString = theSplitStringYouSentMeAsDictionary["encryptedString"];

            string hashedData = Encrypt(phrase, key);
            // The comparison is exact and case-sensitive, so only Base64-built tokens match. A
            // hex-built token's 128-character hash never equals the 86-character recomputation.
            if (encryptedString.Equals(hashedData))
            {
                return true;
            }

            return false;
        }

        public static Dictionary<string, string> SplitStringIntoPhraseAndHash(string stringToSplit)
        {
            Dictionary<string, string> theSplitStringYouSentMeAsDictionary = new Dictionary<string, string>();
            // Length is tested on the trimmed string but cut from the original. Since the original
            // is at least as long, Substring cannot overrun, and any leading spaces become part of
            // the phrase. An input of exactly 32 characters gives an empty encryptedString.
            if (stringToSplit != null && stringToSplit.Trim().Length >= PhraseLength)
            {
                string phrase = stringToSplit.Substring(0, PhraseLength);
                string encryptedString = stringToSplit.Substring(PhraseLength);

                theSplitStringYouSentMeAsDictionary.Add("phrase", phrase);
                theSplitStringYouSentMeAsDictionary.Add("encryptedString", encryptedString);

            }
            return theSplitStringYouSentMeAsDictionary;
        }

        private static string CreatePhraseEncryptedCombinedString(string phrase, string key, EncodingUtility.encodingOptions encodingResult)
        {
            string encryptedString = Encrypt(phrase, key, encodingResult);
            return (phrase + encryptedString);
        }

        public static string CreatePhraseEncryptedCombinedString(string phrase, string key)
        {
            return CreatePhraseEncryptedCombinedString(phrase, key, EncodingUtility.encodingOptions.Base64String);
        }

        //Don't use this in production or from our clients.  We don't want to validate the hex string from our clients.
        public static string CreatePhraseEncryptedCombinedStringHexDONOTUSEFORTESTINGONLY(string phrase, string key)
        {
            return CreatePhraseEncryptedCombinedString(phrase, key, EncodingUtility.encodingOptions.Hex);
        }
    }
}
