using Lorviren.Cloud.Web.Extensions;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Lorviren.Cloud.Web.Cryptography
{

    /// <summary>
    /// Builds and reads URL-safe tokens made of a random IV followed by the AES ciphertext of a
    /// string.
    /// </summary>
    public class AES
    {
        static byte[] Key = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=");

        /// <summary>
        /// Age in hours after which ParseIDToken rejects a token; this is a public static field, so
        /// changing it affects every later parse.
        /// </summary>
        public static int TOKEN_LIFETIME_HOURS = 48;

        /// <summary>
        /// Throws ArgumentNullException for null or empty plainText, so callers must pass at least
        /// one character.
        /// </summary>
        public static string EncryptToToken(string plainText)
        {
            // This instance only supplies a fresh random IV; the encryption itself runs on a
            // separate AesManaged instance with Key.
            using (var aesAlg = new AesManaged())
            {

                // The same IV is used by the encryptor and prefixed to the output, and
                // DecryptFromToken splits on that prefix length.
                var encrypted = EncryptStringToBytes_Aes(plainText, Key, aesAlg.IV);

                //put IV at the beginning of the message

                var message = new byte[aesAlg.IV.Length + encrypted.Length];

                Array.Copy(aesAlg.IV, message, aesAlg.IV.Length);
                Array.Copy(encrypted, 0, message, aesAlg.IV.Length, encrypted.Length);

                // Example: a 16-byte IV plus 16 bytes of ciphertext is 32 bytes, which base64
                // writes as 44 chars ending in one '='; the token is those 43 chars plus the digit
                // '1'.
                return UrlTokenEncode(message);
            }
        }

        /// <summary>
        /// Reports a malformed, too short or undecryptable token by throwing, never by returning
        /// null.
        /// </summary>
        public static string DecryptFromToken(string token)
        {
            // Used only for its IV length (16 bytes for AES) to split the message; its own random
            // IV is discarded.
            using (var aesAlg = new AesManaged())
            {
                var message = UrlTokenDecode(token);
                // A null message means the last char was not a padding count; a message no longer
                // than the IV would leave no ciphertext.
                if (message == null || message.Length <= aesAlg.IV.Length)
                {
                    throw new Exception("The specified code was invalid.");
                }

                var iv = new byte[aesAlg.IV.Length];
                var encrypted = new byte[message.Length - iv.Length];

                // The first IV-length bytes are the IV and the rest is ciphertext, mirroring the
                // layout written by EncryptToToken.
                Array.Copy(message, iv, iv.Length);
                Array.Copy(message, iv.Length, encrypted, 0, message.Length - iv.Length);
                // Ciphertext whose padding does not check out makes the read throw a
                // CryptographicException.
                return DecryptStringFromBytes_Aes(encrypted, Key, iv);
            }
        }

        // from https://referencesource.microsoft.com/#System.Web/Security/Cryptography/HttpEncryptionOld.cs

        // Encodes the specified byte array according to the Base64 encoding scheme
        // such that it can be passed to the UrlTokenEncode method.
        // The standard Convert.ToBase64 method cannot be applied to url output due to
        // the prescence of non-url-safe characters '+', '/', and '='.  This routine will
        // convert those three to symbols that are url-safe.
        internal static string UrlTokenEncode(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Empty input gives an empty string with no padding digit, and UrlTokenDecode maps an
            // empty string back to an empty array.
            if (input.Length < 1)
            {
                return String.Empty;
            }

            string base64Str = null;
            int endPos = 0;
            char[] base64Chars = null;

            // Step 1: Do a Base64 encoding
            base64Str = Convert.ToBase64String(input);
            if (base64Str == null)
                return null;

            // Step 2: Find how many padding chars are present in the end
            for (endPos = base64Str.Length; endPos > 0; endPos--)
            {
                // Base64 output ends in at most two '=' chars, so this loop stops within two
                // steps.
                if (base64Str[endPos - 1] != '=') // Found a non-padding char!
                {
                    break; // Stop here
                }
            }

            // Step 3: Create char array to store all non-padding chars,
            //      plus a char to indicate how many padding chars are needed
            base64Chars = new char[endPos + 1];
            // Example: "QUI=" has one pad char, so endPos is 3 and the stored char is '1'; the
            // digit takes the place of the '=' chars.
            base64Chars[endPos] = (char)((int)'0' + base64Str.Length - endPos); // Store a char at the end, to indicate how many padding chars are needed

            // Step 4: Replace any url-unsafe chars while copying them into the char array
            for (int iter = 0; iter < endPos; iter++)
            {
                char c = base64Str[iter];

                switch (c)
                {
                    case '+':
                        base64Chars[iter] = '-';
                        break;

                    case '/':
                        base64Chars[iter] = '_';
                        break;

                    // Never reached, because the loop ends before the padding and base64 has '='
                    // only at the end.
                    case '=':
                        base64Chars[iter] = c;
                        break;

                    default:
                        base64Chars[iter] = c;
                        break;
                }
            }

            // Step 5: Return a string created from the char array
            return new string(base64Chars);

        }


        // Decodes the byte array encoded by the Base64UrlEncode method.
        // The original UrlTokenEncode encoded non-url-safe characters with url-safe symbols.
        // In this step, we convert them back before we pass the array onto the normal Base64 routine.
        internal static byte[] UrlTokenDecode(string input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            int len = input.Length;
            if (len < 1)
            {
                // empty string => empty byte array
                return new byte[0];
            }


            // Step 1: Calculate the number of padding chars to append to this string.
            //      The number of padding chars is stored in the last char of the argument string.
            int numPadChars = (int)input[len - 1] - (int)'0';
            // A count outside 0 to 10 means the last char is not a padding digit, and null is
            // returned instead of throwing.
            if ((numPadChars < 0) || (numPadChars > 10))
            {
                return null;
            }

            // Step 2: Create array to store the chars (not including the last char)
            //          and the padding chars
            char[] base64Chars = new char[len - 1 + numPadChars];

            // Step 3: Copy in the chars. Transform the non-url-safe chars back to the original url-unsafe chars.
            for (int iter = 0; iter < len - 1; iter++)
            {
                char c = input[iter];
                switch (c)
                {
                    case '-':
                        base64Chars[iter] = '+';
                        break;
                    case '_':
                        base64Chars[iter] = '/';
                        break;
                    default:
                        base64Chars[iter] = c;
                        break;
                }
            }

            // Step 4: add padding chars
            for (int iter = len - 1; iter < base64Chars.Length; iter++)
            {
                base64Chars[iter] = '=';
            }

            // Do the actual conversion
            return Convert.FromBase64CharArray(base64Chars, 0, base64Chars.Length);

        }

        /// <summary>
        /// The timestamp is cut to whole seconds and written as ticks; ParseIDToken expects exactly
        /// one "||" separator.
        /// </summary>
        public static string GenerateIDToken(int id, DateTime timestamp) =>
            EncryptToToken($"{id}||{timestamp.TicksWithoutNanoseconds()}");

        /// <summary>
        /// Returns the id as text. Throws on a wrong part count, on non-numeric or out-of-range
        /// ticks, or on a token older than TOKEN_LIFETIME_HOURS.
        /// </summary>
        public static string ParseIDToken(string token)
        {
            var decryptedActivationCode = DecryptFromToken(token);
            var parts = decryptedActivationCode.Split(new string[] { "||" }, StringSplitOptions.None);
            if (parts.Length != 2)
            {
                throw new Exception("The specified code was invalid.");
            }
            var id = parts[0];
            var ticks = Int64.Parse(parts[1]);
            // The ticks are read as UTC, so GenerateIDToken needs a UTC timestamp or the age check
            // shifts by the local offset.
            var creationInstant = new DateTime(ticks, DateTimeKind.Utc);
            // Example: with 48 hours, a token created at 10:00 UTC is accepted until 10:00 UTC two
            // days later.
            if (DateTime.UtcNow.AddHours(-TOKEN_LIFETIME_HOURS) > creationInstant)
            {
                throw new Exception("The token has expired.");
            }
            return id;
        }

        /// <summary>
        /// Writes the text as UTF-8 (the StreamWriter default) and encrypts it with AesManaged
        /// defaults, CBC mode with PKCS7 padding.
        /// </summary>
        private static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");

            byte[] encrypted;

            // Create an AesManaged object
            // with the specified key and IV.

            using (var aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (var swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }

                        // Read only after the StreamWriter is disposed. That closes the
                        // CryptoStream, which writes the final padded block; MemoryStream.ToArray
                        // still works once the stream is closed.
                        encrypted = msEncrypt.ToArray();

                    }
                }
            }
            // Return the encrypted bytes from the memory stream.
            return encrypted;
        }

        /// <summary>
        /// Reverses EncryptStringToBytes_Aes; the StreamReader reads UTF-8 by default, matching the
        /// writer.
        /// </summary>
        private static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (cipherText == null || cipherText.Length <= 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");

            // Declare the string used to hold
            // the decrypted text.
            string plaintext = null;

            // Create an AesManaged object
            // with the specified key and IV.

            using (var aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return plaintext;
        }
    }
}
