/*
 * Static wrappers for random salt, PBKDF2 derivation, hashing, HMAC-SHA1, and DSA and RSA signing.
 * Each family funnels down to one overload: a string is encoded as UTF-8, a whole array becomes
 * offset 0 and its length, and the last overload creates a .NET provider, uses it for one call and
 * disposes it. Nothing is kept between calls. Results are raw bytes, which
 * BitAssistant.GetHexString can render as text.
 */
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public static class Crypto
    {
        /// <summary>
        /// Fills length bytes from the cryptographic random generator. The default of 8 matches the
        /// default saltLength of the PBKDF2 overloads.
        /// </summary>
        public static byte[] GenerateSalt(int length = 8)
        {
            byte[] buffer = new byte[length];
            using (RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider())
            {
                provider.GetBytes(buffer);
            }

            return buffer;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of str with a freshly generated salt returned through salt. That
        /// salt must be kept, because reproducing the hash later requires the overload that takes a
        /// salt.
        /// </summary>
        public static byte[] GetPbkdf2Hash(string str, out byte[] salt, int saltLength = 8, int hashLength = 16, int iterations = 1000)
        {
            return GetPbkdf2Hash(Encoding.UTF8.GetBytes(str), out salt, saltLength, hashLength, iterations);
        }

        public static byte[] GetPbkdf2Hash(string str, byte[] salt, int hashLength = 16, int iterations = 1000)
        {
            return GetPbkdf2Hash(Encoding.UTF8.GetBytes(str), salt, hashLength, iterations);
        }

        public static byte[] GetPbkdf2Hash(byte[] buffer, out byte[] salt, int saltLength = 8, int hashLength = 16, int iterations = 1000)
        {
            salt = GenerateSalt(saltLength);
            return GetPbkdf2Hash(buffer, salt, hashLength, iterations);
        }

        /// <summary>
        /// Runs PBKDF2 through Rfc2898DeriveBytes, which uses HMAC-SHA1 with this constructor, for
        /// iterations rounds and returns hashLength bytes. The output is deterministic, so buffer,
        /// salt, iterations and hashLength must all match the stored values when comparing, for
        /// example with BitAssistant.SequencesAreEqualConstantTime.
        /// </summary>
        public static byte[] GetPbkdf2Hash(byte[] buffer, byte[] salt, int hashLength = 16, int iterations = 1000)
        {
            using (Rfc2898DeriveBytes hmac = new Rfc2898DeriveBytes(buffer, salt, iterations))
            {
                return hmac.GetBytes(hashLength);
            }
        }

        public static byte[] GetMd5Hash(string str)
        {
            return GetMd5Hash(Encoding.UTF8.GetBytes(str));
        }

        public static byte[] GetMd5Hash(byte[] buffer)
        {
            return GetMd5Hash(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Hashes count bytes from offset. The result is 16 bytes here; the SHA-1, SHA-256, SHA-384
        /// and SHA-512 methods return 20, 32, 48 and 64 bytes.
        /// </summary>
        public static byte[] GetMd5Hash(byte[] buffer, int offset, int count)
        {
            using (MD5CryptoServiceProvider csp = new MD5CryptoServiceProvider())
            {
                return csp.ComputeHash(buffer, offset, count);
            }
        }

        public static byte[] GetSha1Hash(string str)
        {
            return GetSha1Hash(Encoding.UTF8.GetBytes(str));
        }

        public static byte[] GetSha1Hash(byte[] buffer)
        {
            return GetSha1Hash(buffer, 0, buffer.Length);
        }

        public static byte[] GetSha1Hash(byte[] buffer, int offset, int count)
        {
            using (SHA1CryptoServiceProvider csp = new SHA1CryptoServiceProvider())
            {
                return csp.ComputeHash(buffer, offset, count);
            }
        }

        public static byte[] GetSha1Hmac(byte[] key, string str)
        {
            return GetSha1Hmac(key, Encoding.UTF8.GetBytes(str));
        }

        public static byte[] GetSha1Hmac(byte[] key, byte[] buffer)
        {
            return GetSha1Hmac(key, buffer, 0, buffer.Length);
        }

        /// <summary>
        /// The result is always 20 bytes, whatever the key length.
        /// </summary>
        public static byte[] GetSha1Hmac(byte[] key, byte[] buffer, int offset, int count)
        {
            using (HMACSHA1 hmac = new HMACSHA1(key))
            {
                return hmac.ComputeHash(buffer, offset, count);
            }
        }

        public static byte[] GetSha256Hash(string str)
        {
            return GetSha256Hash(Encoding.UTF8.GetBytes(str));
        }

        public static byte[] GetSha256Hash(byte[] buffer)
        {
            return GetSha256Hash(buffer, 0, buffer.Length);
        }

        public static byte[] GetSha256Hash(byte[] buffer, int offset, int count)
        {
            using (SHA256CryptoServiceProvider csp = new SHA256CryptoServiceProvider())
            {
                return csp.ComputeHash(buffer, offset, count);
            }
        }

        public static byte[] GetSha384Hash(string str)
        {
            return GetSha384Hash(Encoding.UTF8.GetBytes(str));
        }

        public static byte[] GetSha384Hash(byte[] buffer)
        {
            return GetSha384Hash(buffer, 0, buffer.Length);
        }

        public static byte[] GetSha384Hash(byte[] buffer, int offset, int count)
        {
            using (SHA384CryptoServiceProvider csp = new SHA384CryptoServiceProvider())
            {
                return csp.ComputeHash(buffer, offset, count);
            }
        }

        public static byte[] GetSha512Hash(string str)
        {
            return GetSha512Hash(Encoding.UTF8.GetBytes(str));
        }

        public static byte[] GetSha512Hash(byte[] buffer)
        {
            return GetSha512Hash(buffer, 0, buffer.Length);
        }

        public static byte[] GetSha512Hash(byte[] buffer, int offset, int count)
        {
            using (SHA512CryptoServiceProvider csp = new SHA512CryptoServiceProvider())
            {
                return csp.ComputeHash(buffer, offset, count);
            }
        }

        public static byte[] GetDsaSignature(byte[] privateKeyBlob, byte[] buffer)
        {
            return GetDsaSignature(privateKeyBlob, buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Imports a CSP key blob, which must hold the private key, then signs count bytes from
        /// offset; DSACryptoServiceProvider hashes the data with SHA-1 before signing.
        /// </summary>
        public static byte[] GetDsaSignature(byte[] privateKeyBlob, byte[] buffer, int offset, int count)
        {
            using (DSACryptoServiceProvider csp = new DSACryptoServiceProvider())
            {
                csp.ImportCspBlob(privateKeyBlob);

                return csp.SignData(buffer, offset, count);
            }
        }

        public static byte[] GetRsaSha1Signature(byte[] privateKeyBlob, byte[] buffer)
        {
            return GetRsaSha1Signature(privateKeyBlob, buffer, 0, buffer.Length);
        }

        public static byte[] GetRsaSha1Signature(byte[] privateKeyBlob, byte[] buffer, int offset, int count)
        {
            using (RSACryptoServiceProvider csp = new RSACryptoServiceProvider())
            {
                csp.ImportCspBlob(privateKeyBlob);

                return csp.SignData(buffer, offset, count, "SHA1");
            }
        }

        /// <summary>
        /// Verifies over the whole buffer with no offset, so a signature made from a slice must be
        /// checked by passing exactly that slice. Only the public key is needed, and a mismatch
        /// returns false.
        /// </summary>
        public static bool CheckDsaSignature(byte[] publicKeyBlob, byte[] buffer, byte[] signature)
        {
            using (DSACryptoServiceProvider csp = new DSACryptoServiceProvider())
            {
                csp.ImportCspBlob(publicKeyBlob);

                return csp.VerifyData(buffer, signature);
            }
        }

        /// <summary>
        /// The hash name here must match the SHA1 used by GetRsaSha1Signature, or valid signatures
        /// fail.
        /// </summary>
        public static bool CheckRsaSha1Signature(byte[] publicKeyBlob, byte[] buffer, byte[] signature)
        {
            using (RSACryptoServiceProvider csp = new RSACryptoServiceProvider())
            {
                csp.ImportCspBlob(publicKeyBlob);

                return csp.VerifyData(buffer, "SHA1", signature);
            }
        }
    }
}
