/*
 * Hands out Twilio objects built from four settings, read once from AppSettings when the class is
 * first used. These are a REST client, a capability allowing outgoing client calls to the
 * configured application, and the caller id.
 */
using System.Configuration;
using System.Net;
using System.Net.Security;
using Twilio;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class TwilioManager
    {
        private static string accountSid = ConfigurationManager.AppSettings["twilioAccountSid"];
        private static string authToken = ConfigurationManager.AppSettings["twilioAuthToken"];
        private static string appSid = ConfigurationManager.AppSettings["twilioAppSid"];
        private static string callerId = ConfigurationManager.AppSettings["twilioCallerId"];

        public static TwilioRestClient GetClient()
        {
            RequireValidCertificates();

            return (new TwilioRestClient(accountSid, authToken));
        }

        private static void RequireValidCertificates()
        {
            // This replaces the process-wide ServicePointManager callback on every GetClient call.
            // After that, every HTTPS request in the application domain accepts a certificate only
            // when it has no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback((s, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
        }

        public static TwilioCapability GetAllowOutgoingCapability()
        {
            var capability = new TwilioCapability(accountSid, authToken);
            capability.AllowClientOutgoing(appSid);

            return (capability);
        }

        public static string GetCallerId()
        {
            return (callerId);
        }
    }
}
