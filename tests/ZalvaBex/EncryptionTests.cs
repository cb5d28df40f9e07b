/*
 * Pins the encryption library's outputs: a keyed hash against a fixed value, the phrase-plus-hash
 * string and its key check, the same through the Crypto interface, and the UTF-8, hex and base64
 * conversions.
 */
using System.Linq;
using Xunit;
using ZalvaBex.EncryptionLibrary;

namespace Lorviren.Tests.ZalvaBex
{
    public class EncryptionTests
    {
        [Fact]
        public void KeyedHashIsSha512OfPhraseAndKeyWithoutPadding()
        {
            // The expected value is 86 characters long, which is the base64 length of a 64-byte
            // digest with its two '=' of padding left off.
            Assert.Equal("BN8epBgOpiJuDOVWhUqo2ZO62rMhNlD0HfY5aeuzLpEkAtulpVAoSgwyqkimyPi/iOdsT1U/FKemv2R2Z4vrJQ",
                EncryptionCommon.Encrypt("hello", "key"));
            // For id 42 and a 40-character phrase, the text that gets hashed is "42" followed by
            // 22 characters of the phrase, 24 characters in all.
            Assert.Equal(EncryptionCommon.Encrypt("42" + new string('p', 22), "key"), EncryptionCommon.EncryptUserId(new string('p', 40), 42, "key"));
        }

        [Fact]
        public void PhraseAndHashStringVerifiesWithItsKeyOnly()
        {
            var key = EncryptionCommon.CreateKey();
            var phrase = EncryptionCommon.CreatePhrase();
            Assert.Equal(32, key.Length);
            Assert.True(key.All(char.IsLetter));
            Assert.True(phrase.All(char.IsLetterOrDigit));
            // Two phrases made one after another come out different.
            Assert.NotEqual(phrase, EncryptionCommon.CreatePhrase());

            var combined = EncryptionCommon.CreatePhraseEncryptedCombinedString(phrase, key);
            Assert.True(EncryptionCommon.VerifyKey(key, combined));
            // A newly made key does not verify a string combined with another key.
            Assert.False(EncryptionCommon.VerifyKey(EncryptionCommon.CreateKey(), combined));
            // Splitting a string too short to hold a phrase and a hash gives an empty result, not
            // an exception.
            Assert.Empty(EncryptionCommon.SplitStringIntoPhraseAndHash("short"));
        }

        [Fact]
        public void ComInterfaceSplitsWhatItCombined()
        {
            // Typing the variable as Crypto checks the COM class through the interface its callers
            // use.
            Crypto com = new EncryptionCOMInterface();
            var key = com.CreateKey();
            var combined = com.CreatePhraseEncryptedCombinedString("p".PadRight(32, 'x'), key);
            var parts = com.SplitStringIntoPhraseAndHash(combined);
            // The combined string splits back into the same 32-character phrase, followed by the
            // phrase's hash under the key.
            Assert.Equal("p".PadRight(32, 'x'), parts[0]);
            Assert.Equal(com.Encrypt(parts[0], key), parts[1]);
            Assert.True(com.VerifyKey(key, combined));
        }

        [Fact]
        public void EncodingUtilityRoundTrips()
        {
            var bytes = EncodingUtility.GetBytes("Olá", EncodingUtility.encodingOptions.UTF8);
            var hex = EncodingUtility.GetString(bytes, EncodingUtility.encodingOptions.Hex);
            // The letter á takes two bytes in UTF-8, so the three letters become four bytes, which
            // is eight hex digits.
            Assert.Equal("4F6CC3A1", hex);
            Assert.Equal(bytes, EncodingUtility.GetBytes(hex, EncodingUtility.encodingOptions.Hex));
            Assert.Equal("Olá", EncodingUtility.GetString(EncodingUtility.GetBytes("T2zDoQ==", EncodingUtility.encodingOptions.Base64String), EncodingUtility.encodingOptions.UTF8));
        }
    }
}
