/*
 * Builds strings of random decimal digits from a cryptographic random number generator, using
 * rejection sampling so each digit is equally likely.
 */
using System.Linq;
using System.Security.Cryptography;

namespace Lorviren.Cloud.Web.Helpers
{
    public class StringHelpers
    {
        private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        public static string RandomNumberString(int size)
        {
            string chars = "0123456789";
            return new string(Enumerable.Repeat(chars, size)
            .Select(s => s[NextIndex(s.Length)]).ToArray());
        }

        private static int NextIndex(int max)
        {
            var buffer = new byte[1];
            // For max 10, limit is 250; bytes 250 to 255 are redrawn, so each remainder 0 to 9
            // comes from exactly 25 byte values.
            var limit = 256 - (256 % max);
            do
            {
                random.GetBytes(buffer);
            }
            while (buffer[0] >= limit);
            return buffer[0] % max;
        }
    }
}
