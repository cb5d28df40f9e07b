/*
 * Exercises the web layer's helpers against fixed expected values: AES tokens and their expiry,
 * translated texts and their placeholders, and the string, date, reflection, collection and
 * shared-file helpers. The translation tests rely on the en-US texts, which are picked either
 * through an identity's CultureInfoDetail or by passing a culture directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web;
using Lorviren.Cloud.Web.Cryptography;
using Lorviren.Cloud.Web.Extensions;
using Lorviren.Cloud.Web.Helpers;
using Lorviren.Cloud.Web.I18n;
using Xunit;

namespace Lorviren.Tests.Web
{
    public class WebTests
    {
        private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");

        [Fact]
        public void AesTokensRoundTrip()
        {
            // A token is checked to hold no '+' or '/', the two base64 characters that would need
            // escaping in a URL.
            var token = AES.EncryptToToken("ann@example.com||1234");
            Assert.DoesNotContain('+', token);
            Assert.DoesNotContain('/', token);
            Assert.Equal("ann@example.com||1234", AES.DecryptFromToken(token));
            // An ID token made now parses back to the id as a string.
            Assert.Equal("42", AES.ParseIDToken(AES.GenerateIDToken(42, DateTime.UtcNow)));
        }

        [Fact]
        public void IdTokenExpiresAfterItsLifetime()
        {
            // Issued one hour more than TOKEN_LIFETIME_HOURS ago, the token is past its lifetime.
            var old = AES.GenerateIDToken(42, DateTime.UtcNow.AddHours(-AES.TOKEN_LIFETIME_HOURS - 1));
            Assert.Equal("The token has expired.", Assert.Throws<Exception>(() => AES.ParseIDToken(old)).Message);
            // A plain encrypted "42" is not in the form GenerateIDToken produces, so ParseIDToken
            // rejects it with a different message than expiry.
            var malformed = AES.EncryptToToken("42");
            Assert.Equal("The specified code was invalid.", Assert.Throws<Exception>(() => AES.ParseIDToken(malformed)).Message);
        }

        [Fact]
        public void TranslationFillsPlaceholders()
        {
            var identity = new MWIdentity
            {
                UserID = 3,
                Host = new Host { Name = "Acme" },
                CultureInfoDetail = new CultureInfoDetail { Name = "en-US", CultureInfo = English }
            };
            // The dictionary fills the text's {SessionId} placeholder by name.
            var text = i18n.TranslatedString("lorviren_cloud_exception_invalid_session_id",
                new Dictionary<string, string> { { "SessionId", "42" } }, identity);
            Assert.Equal("Session 42 was not found.", text);
            // Dotted names fall back to the underscored key; unknown names come back as they are.
            Assert.Equal("Verify your account", i18n.TranslatedString("lorviren.cloud.user.new.email.self.subject", "en-US"));
            Assert.Equal("no_such_key", i18n.TranslatedString("no_such_key", English, null));
            // This text uses a positional placeholder instead, so string.Format fills it.
            Assert.Equal("Your password reset code is 123456", string.Format(i18n.TranslatedString("lorviren_sms_reset", identity), "123456"));
        }

        [Fact]
        public void EmailTextsUseOnlyThePlaceholdersTheirCallersFill()
        {
            // These are the names each caller fills: the user mails get the first set, and the
            // invitation mails and event text get the second.
            var user = new[] { "Scheme", "Domain", "Username", "Code", "InvitedBy" };
            var invite = new[] { "Scheme", "Domain", "InvitedBy", "Username", "SessionId", "SessionCode", "Code", "StartTime" };
            var keys = new Dictionary<string, string[]>
            {
                { "lorviren_cloud_user_reset_email_body", user }, { "lorviren_cloud_user_new_email_body", user },
                { "lorviren_cloud_user_new_email_self_body", user },
                { "lorviren_cloud_invitationmanager_email_temporary_body", invite },
                { "lorviren_cloud_invitation_scheduled_email_existinguser_body", invite },
                { "lorviren_cloud_invitation_scheduled_event_description_html", invite },
                { "lorviren_cloud_notificationmanager_internalchat_message_internalchatfile", new[] { "FromName", "Detail" } },
                { "lorviren_evisit_transfer_session_intro", new[] { "Name" } },
            };
            foreach (var key in keys)
            {
                // Each placeholder is filled with "x". A result equal to the key would mean no
                // translation was found, and a leftover '{' would mean the text uses a name its
                // caller never fills.
                var text = i18n.TranslatedString(key.Key, key.Value.ToDictionary(k => k, k => "x"), English, null);
                Assert.NotEqual(key.Key, text);
                Assert.DoesNotContain("{", text);
            }
            // The signup bodies go through string.Format with one or two links.
            Assert.DoesNotContain("{", string.Format(i18n.TranslatedString("lorviren_signup_email_step1_body", "en-US"), "a", "b"));
            Assert.DoesNotContain("{", string.Format(i18n.TranslatedString("lorviren_signup_email_step2_body", "en-US"), "a"));
            Assert.DoesNotContain("{", string.Format(i18n.TranslatedString("lorviren_signup_email_step3_body", "en-US"), "a"));
        }

        [Fact]
        public void StringAndDateHelpers()
        {
            // A camelCase name splits into capitalised words.
            Assert.Equal("Patient Vitals", "patientVitals".ToTitleCase());
            Assert.Equal("abc", "abcdef".Truncate(3));
            // A null input gives an empty string rather than null.
            Assert.Equal(string.Empty, ((string)null).Truncate(3));
            Assert.Equal("a<br />b", "a\nb".NewlinesToBr());
            Assert.Equal("a b c", "a\r\nb\rc".NewLinesToSpace());
            Assert.Equal("&lt;a&amp;b&gt;", "<a&b>".XmlEscape());
            Assert.Equal("1-2", "{0}-{1}".FormatWith(1, 2));
            var code = StringHelpers.RandomNumberString(6);
            Assert.Equal(6, code.Length);
            Assert.True(code.All(char.IsDigit));
            // The added 1,234,567 ticks, about 0.12 s, are all dropped, so the result is the whole
            // second.
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5).Ticks, new DateTime(2020, 1, 2, 3, 4, 5).AddTicks(1234567).TicksWithoutNanoseconds());
        }

        /// <summary>
        /// A nullable int, an enum and a Guid let SetValueFromString be checked on three kinds of
        /// conversion.
        /// </summary>
        public class Target { public int? Count { get; set; } public Presence Presence { get; set; } public Guid Key { get; set; } }

        [Fact]
        public void ObjectCollectionAndFileHelpers()
        {
            var target = new Target { Count = 1 };
            // null clears the nullable property rather than failing.
            target.SetValueFromString("Count", null);
            Assert.Null(target.Count);
            target.SetValueFromString("Count", "7");
            // The string "1" becomes the enum member with value 1.
            target.SetValueFromString("Presence", "1");
            var key = Guid.NewGuid();
            target.SetValueFromString("Key", key.ToString());
            Assert.Equal(7, target.Count);
            Assert.Equal((Presence)1, target.Presence);
            Assert.Equal(key, target.Key);

            // "ab" and "ac" share the key 'a', and only the first of them is kept, in order.
            Assert.Equal(new[] { "ab", "b" }, new[] { "ab", "ac", "b" }.DistinctBy(s => s[0]).ToArray());

            var path = Path.GetTempFileName();
            try
            {
                // The test writes through a stream that stays open and allows others to read and
                // write, so ReadAllBytesShared has to read alongside it.
                using (var writer = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    writer.Write(new byte[] { 1, 2, 3 }, 0, 3);
                    // Flushing makes sure the three bytes are in the file before it is read.
                    writer.Flush();
                    Assert.Equal(new byte[] { 1, 2, 3 }, FileHelpers.ReadAllBytesShared(path));
                }
            }
            finally
            {
                // Deleting the file in finally keeps the temp file from outliving a failed assert.
                File.Delete(path);
            }
        }
    }
}
