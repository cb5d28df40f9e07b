/*
 * Converts between byte arrays and strings under one enum switch, so callers choose a text
 * encoding, Base64 or hex by value. GetString and GetBytes send each option to a matching To/From
 * helper. The helpers and getEncoding share five static encoding instances. In the two converters,
 * any option without a case of its own falls through to UTF-8.
 */
using System;
using System.Text;

namespace ZalvaBex.EncryptionLibrary
{
    public class EncodingUtility
    {
        /// <summary>
        /// Base64String and Hex turn bytes into text but are not character encodings, so
        /// getEncoding has no Encoding of its own for them.
        /// </summary>
        public enum encodingOptions
        {
            ASCII,
            UTF7,
            UTF8,
            UTF32,
            Unicode,
            Base64String,
            Hex
        }

        /// <summary>
        /// Each instance is created once and reused by the To/From helpers and handed out as-is by
        /// getEncoding.
        /// </summary>
        private static System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
        private static System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
        private static System.Text.UTF7Encoding utf7 = new System.Text.UTF7Encoding();
        private static System.Text.UTF32Encoding utf32 = new System.Text.UTF32Encoding();
        private static System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding();

        public static string GetString(byte[] data, encodingOptions eo)
        {
            // UTF8 has no case of its own here; it, and any value outside the enum, takes the
            // default branch.
            switch (eo)
            {
                case encodingOptions.ASCII:
                    return ToASCII(data);
                case encodingOptions.Unicode:
                    return ToUnicode(data);
                case encodingOptions.Base64String:
                    return ToBase64String(data);
                case encodingOptions.UTF7:
                    return ToUTF7(data);
                case encodingOptions.UTF32:
                    return ToUTF32(data);
                case encodingOptions.Hex:
                    return ToHex(data);
                default:
                    return ToUTF8(data);
            }
        }
        /// <summary>
        /// Mirrors GetString, so GetBytes(GetString(b, eo), eo) gives back b for Base64String and
        /// Hex. For text encodings, bytes that are not valid in that encoding need not survive the
        /// round trip.
        /// </summary>
        public static byte[] GetBytes(string message, encodingOptions eo)
        {
            switch (eo)
            {
                case encodingOptions.ASCII:
                    return FromASCII(message);
                case encodingOptions.Unicode:
                    return FromUnicode(message);
                case encodingOptions.Base64String:
                    return FromBase64String(message);
                case encodingOptions.UTF7:
                    return FromUTF7(message);
                case encodingOptions.UTF32:
                    return FromUTF32(message);
                case encodingOptions.Hex:
                    return FromHex(message);
                default:
                    return FromUTF8(message);
            }
        }


        protected static string ToBase64String(byte[] data) { return Convert.ToBase64String(data); }
        protected static string ToUnicode(byte[] data) { return unicode.GetString(data); }
        protected static string ToASCII(byte[] data) { return ascii.GetString(data); }
        protected static string ToUTF7(byte[] data) { return utf7.GetString(data); }
        protected static string ToUTF8(byte[] data) { return utf8.GetString(data); }
        protected static string ToUTF32(byte[] data) { return utf32.GetString(data); }
        /// <summary>
        /// BitConverter writes uppercase pairs joined by dashes, e.g. {0x0A, 0xFF} becomes "0A-FF",
        /// and removing the dashes leaves "0AFF".
        /// </summary>
        protected static string ToHex(byte[] data) { return BitConverter.ToString(data).Replace("-", ""); }
        protected static byte[] FromBase64String(string originalString) { return Convert.FromBase64String(originalString); }
        protected static byte[] FromUnicode(string originalString) { return unicode.GetBytes(originalString); }
        protected static byte[] FromASCII(string originalString) { return ascii.GetBytes(originalString); }
        protected static byte[] FromUTF7(string originalString) { return utf7.GetBytes(originalString); }
        protected static byte[] FromUTF8(string originalString) { return utf8.GetBytes(originalString); }
        protected static byte[] FromUTF32(string originalString) { return utf32.GetBytes(originalString); }
        /// <summary>
        /// Reads two characters at a time as one base-16 byte, so "0aff" and "0AFF" both give
        /// {0x0A, 0xFF}. An odd length makes the last Substring throw, and a non-hex pair makes
        /// Convert.ToByte throw FormatException.
        /// </summary>
        public static byte[] FromHex(string originalString)
        {
            int NumberChars = originalString.Length;
            // Integer division sizes the result: 4 characters give 2 bytes.
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(originalString.Substring(i, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Base64String, Hex and Unicode all reach the default branch and get the UTF-16 instance.
        /// </summary>
        public static System.Text.Encoding getEncoding(encodingOptions eo)
        {
            switch (eo)
            {
                case encodingOptions.ASCII:
                    return ascii;
                case encodingOptions.UTF7:
                    return utf7;
                case encodingOptions.UTF8:
                    return utf8;
                case encodingOptions.UTF32:
                    return utf32;
                default:
                    return unicode;
            }
        }
    }
}
