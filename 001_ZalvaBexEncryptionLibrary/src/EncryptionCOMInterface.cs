/*
 * Exposes the EncryptionCommon hashing helpers to COM clients through a dual interface with fixed
 * DispIds, and each method forwards to that static class. Phrase length, key length and the Base64
 * output format therefore come from EncryptionCommon's shared static settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZalvaBex.EncryptionLibrary
{
    [ComVisible(true)]
    [Guid("dad581c4-0119-4064-8890-e2d1ea5990f4")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface Crypto
    {
        /// <summary>
        /// Script callers bind to these dispatch numbers, and early-bound callers bind to the
        /// member order of a dual interface. Changing either breaks existing clients.
        /// </summary>
        [DispId(1)]
        string CreateKey();

        [DispId(2)]
        string Encrypt(string Phrase, string MyKey);

        [DispId(3)]
        string EncryptUserId(string Phrase, int UserId, string MyKey);

        [DispId(4)]
        bool VerifyKey(string key, string combinedPhraseAndEncryptedString);

        [DispId(5)]
        string[] SplitStringIntoPhraseAndHash(string stringToSplit);

        [DispId(6)]
        string CreatePhraseEncryptedCombinedString(string phrase, string key);
    }

    public class EncryptionCOMInterface : EncryptionLibrary.Crypto
    {
        public int KeyLength = 32;
        public int PhraseLength = 32;

        public string CreatePhrase()
        {
            return EncryptionCommon.CreatePhrase();
        }

        public string CreateKey()
        {
            return EncryptionCommon.CreateKey();
        }

        public string Encrypt(string Phrase, string MyKey)
        {
            return EncryptionCommon.Encrypt(Phrase, MyKey);
        }

        public string EncryptUserId(string Phrase, int UserId, string MyKey)
        {
            return EncryptionCommon.EncryptUserId(Phrase, UserId, MyKey);
        }

        public bool VerifyKey(string key, string combinedPhraseAndEncryptedString)
        {
            return EncryptionCommon.VerifyKey(key, combinedPhraseAndEncryptedString);
        }

        /// <summary>
        /// A generic Dictionary cannot cross COM, so the split comes back as a two-element array
        /// with the phrase at index 0 and the hash at index 1. When the input is null or shorter
        /// than the phrase length, an empty array comes back instead.
        /// </summary>
        public string[] SplitStringIntoPhraseAndHash(string stringToSplit)
        {
            Dictionary<string, string> stringAndHash = EncryptionCommon.SplitStringIntoPhraseAndHash(stringToSplit);
            if (stringAndHash.Count == 0)
            {
                return new string[0];
            }
            return new string[] {stringAndHash["phrase"], stringAndHash["encryptedString"]};
        }

        public string CreatePhraseEncryptedCombinedString(string phrase, string key)
        {
            return EncryptionCommon.CreatePhraseEncryptedCombinedString(phrase, key);
        }
    }
}
