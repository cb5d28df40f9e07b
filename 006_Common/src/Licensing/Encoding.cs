/*
 * Converts between bytes and RFC 4648 base-32 text through the shared Base32 instance. It packs
 * bits through an int buffer, five bits per character on output and eight bits per byte on input.
 */
using System;
using System.Text;

namespace Common.Licensing
{
    /// <summary>
    /// Text encodings of licence data. Kept in Common.Licensing so that Common's own
    /// unqualified <c>Encoding.UTF8</c> still means System.Text.Encoding.
    /// </summary>
    public static class Encoding
    {
        public static readonly Base32Encoding Base32 = new Base32Encoding();

        /// <summary>
        /// RFC 4648 base-32 (A-Z, 2-7), '=' padded on output; padding is optional on input.
        /// </summary>
        public class Base32Encoding
        {
            private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

            public string ToString(byte[] data)
            {
                // The capacity rounds up to whole 8-character groups: 5 bytes give 8 characters,
                // and 1 byte also gives 8.
                var result = new StringBuilder((data.Length + 4) / 5 * 8);
                int buffer = 0, bits = 0;
                foreach (byte b in data)
                {
                    buffer = (buffer << 8) | b;
                    bits += 8;
                    while (bits >= 5)
                    {
                        bits -= 5;
                        result.Append(Alphabet[(buffer >> bits) & 31]);
                    }
                }
                // Leftover bits are shifted up to fill one last character. For example, one byte
                // leaves 3 bits after the first character; they are shifted left by 2, and then
                // six '=' pad the output to 8 characters.
                if (bits > 0)
                    result.Append(Alphabet[(buffer << (5 - bits)) & 31]);
                while (result.Length % 8 != 0)
                    result.Append('=');
                return result.ToString();
            }

            public byte[] ToBytes(string data)
            {
                data = data.TrimEnd('=').ToUpperInvariant();
                // Trailing partial bits are dropped: two characters hold 10 bits, giving 10 * 5 /
                // 8 = 1 byte. Only trailing '=' is trimmed, so an '=' anywhere else throws
                // FormatException.
                var result = new byte[data.Length * 5 / 8];
                int buffer = 0, bits = 0, index = 0;
                foreach (char c in data)
                {
                    int value = Alphabet.IndexOf(c);
                    if (value < 0)
                        throw new FormatException("Invalid base-32 character '" + c + "'.");
                    buffer = (buffer << 5) | value;
                    bits += 5;
                    if (bits >= 8)
                    {
                        bits -= 8;
                        result[index++] = (byte)(buffer >> bits);
                    }
                }
                return result;
            }
        }
    }
}
