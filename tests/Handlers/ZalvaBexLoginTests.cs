/*
 * Runs the external login handler in the hosted site domain with a fresh key and a configured
 * server, user and clinic, and posts a patient form. It checks that the returned page auto-submits
 * a form whose query carries the clinic and user ids, a code the key verifies, a user check value
 * derived from that code, and the patient fields unchanged.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Lorviren.Cloud.Web.Server.Managers;
using Lorviren.Cloud.Web.Site.Handlers;
using ZalvaBex.EncryptionLibrary;
using Xunit;

namespace Lorviren.Tests.Handlers
{
    public class ZalvaBexLoginTests
    {
        [Fact]
        public void PostedPatientIsPostedOnToItsSignedAddress() => HandlerRequest.InSite(HandOff);

        private static void HandOff()
        {
            var key = EncryptionCommon.CreateKey();
            // These settings live on the ConfigManager instance of the site domain, so they apply
            // to the handler run below.
            ConfigManager.Instance.ZalvaBexServer = "https://zalvabex.example/patient";
            ConfigManager.Instance.ZalvaBexKey = key;
            ConfigManager.Instance.ZalvaBexUserID = 42;
            ConfigManager.Instance.ZalvaBexClinicID = 7;

            var page = HandlerRequest.Run(new ZalvaBexLogin(), "POST", "Handlers/ZalvaBexLogin.ashx", "",
                "application/x-www-form-urlencoded", Encoding.ASCII.GetBytes("PatientId=p-9&FirstName=Ann&LastName=O%27Brien&DateOfBirth=1970-02-03")).Item2;

            var action = Regex.Match(page, "<form id='dose' method='POST' action='([^']*)'></form><script type='text/javascript'>document.getElementById\\('dose'\\).submit\\(\\);</script>").Groups[1].Value;
            Assert.StartsWith("https://zalvabex.example/patient?", action);
            var query = HttpUtility.ParseQueryString(new Uri(action).Query);
            // The query keys must appear in exactly this order.
            Assert.Equal(new[] { "ClinicId", "UserId", "Code", "UserIdVerify", "PatientId", "FirstName", "LastName", "DateOfBirth" }, query.AllKeys);
            Assert.Equal("7", query["ClinicId"]);
            Assert.Equal("42", query["UserId"]);
            Assert.True(EncryptionCommon.VerifyKey(key, query["Code"]));
            // UserIdVerify is the user id encrypted with the first PhraseLength characters of Code
            // and the same key.
            Assert.Equal(EncryptionCommon.EncryptUserId(query["Code"].Substring(0, EncryptionCommon.PhraseLength), 42, key), query["UserIdVerify"]);
            // O%27Brien was URL-decoded from the posted form and comes back as O'Brien once the
            // query is parsed.
            Assert.Equal("p-9|Ann|O'Brien|1970-02-03", string.Join("|", query["PatientId"], query["FirstName"], query["LastName"], query["DateOfBirth"]));
        }
    }
}
