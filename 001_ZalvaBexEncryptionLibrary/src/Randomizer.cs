using System;
using System.Security.Cryptography;
using System.Text;

namespace ZalvaBex.EncryptionLibrary
{
    public static class Randomizer
    {
        private const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private const string LettersAndDigits = Letters + "0123456789";

        /// <summary>A random string of the given length drawn from letters and digits.</summary>
        public static string RandomNumberOfLettersAll(int length)
        {
            return Random(length, LettersAndDigits);
        }

        /// <summary>A random string of the given length drawn from letters only.</summary>
        public static string RandomNumberOfLetters(int length)
        {
            return Random(length, Letters);
        }

        private static string Random(int length, string alphabet)
        {
            var bytes = new byte[length];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            var result = new StringBuilder(length);
            foreach (var b in bytes)
            {
                result.Append(alphabet[b % alphabet.Length]);
            }
            return result.ToString();
        }
    }
}
