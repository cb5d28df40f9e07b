/*
 * Sends the localized signup emails and checks whether a subdomain can be claimed. Each
 * SendStepNEmail builds one or two link snippets for the company's subdomain host and passes them,
 * with a subject key and a body key, to SendMail. SendMail fills the body template with the
 * snippets in order and mails it to the recipient, with the sender copied.
 * CheckSubdomainAvailability either throws with a localized message or returns the localized
 * "available" text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.I18n;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Network;

namespace Lorviren.Cloud.Web.Server.Managers
{
    public class SignupManager
    {
        public static void SendStep1Email(string subdomain, string sender, string recipient, string culture)
        {
            // The step-1 template gets two arguments: this chat link as {0} and the evisit link as
            // {1}.
            var userStep2Code = Step2Code(subdomain, culture);
            var userStep3Code = Step3Code(subdomain, culture);

            SendMail(subdomain, sender, recipient, culture, "lorviren_signup_email_step1_subject", "lorviren_signup_email_step1_body", userStep2Code, userStep3Code);
        }

        public static void SendStep2Email(string subdomain, string sender, string recipient, string culture)
        {
            var userStep2Code = Step2Code(subdomain, culture);

            SendMail(subdomain, sender, recipient, culture, "lorviren_signup_email_step2_subject", "lorviren_signup_email_step2_body", userStep2Code);
        }

        public static void SendStep3Email(string subdomain, string sender, string recipient, string culture)
        {
            var userStep3Code = Step3Code(subdomain, culture);

            SendMail(subdomain, sender, recipient, culture, "lorviren_signup_email_step3_subject", "lorviren_signup_email_step3_body", userStep3Code);
        }

        public static string CheckSubdomainAvailability(string subdomain, string culture)
        {
            // A null subdomain throws NullReferenceException here, before any database is opened.
            // Only surrounding whitespace is removed and case is kept, so "Acme" fails the pattern
            // below.
            subdomain = subdomain.Trim();

            using(var db = new LorvirenDb())
            {
                var r = new Regex("^[a-z0-9]+$");

                var badSubdomains = new List<string>() { "www", "mx", "cloud", "api", "alpha-cloud", "alpha-api", "beta-cloud", "beta-api" };

                // Only lowercase ASCII letters and digits pass: "acme1" continues, while "acme-1"
                // and an empty string are rejected. A pattern miss, a reserved name and an
                // existing company all throw the same message.
                if(!r.IsMatch(subdomain) || badSubdomains.Contains(subdomain))
                {
                    throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_subdomain_not_available", culture));
                }

                var company = db.Companies.Where(c => (c.Subdomain == subdomain)).FirstOrDefault();

                if(company != null)
                {
                    throw new Exception(i18n.TranslatedString("lorviren_cloud_exception_subdomain_not_available", culture));
                }

                return i18n.TranslatedString("lorviren_cloud_exception_subdomain_available", culture);
            }
        }

        private static void SendMail(string subdomain, string sender, string recipient, string culture, string subjectKey, string bodyKey, params string[] substitutions)
        {
            var cultureInfo = i18n.GetCultureFromString(culture);

            var subject = i18n.TranslatedString(subjectKey, cultureInfo, AuthenticationManager.CurrentIdentity);
            // string.Format fills the template's placeholders from the substitutions in order. A
            // template that refers to more placeholders than were passed throws FormatException.
            var body = string.Format(i18n.TranslatedString(bodyKey, cultureInfo, AuthenticationManager.CurrentIdentity), substitutions);

            var email = new Email(subject, body);
            email.Cc = sender;
            email.Send(recipient);
        }

        private static string Step2Code(string subdomain, string culture)
        {
            // The anchor markup is written with &lt; and &gt; entities, and its link text is the
            // localized evisit title. Step3Code differs only in pointing at Default.aspx#evisit
            // instead of ChatPage.aspx.
            return "&lt;a href=\"" + ConfigManager.Instance.GetHostStringWithSubdomain(subdomain) + "/ChatPage.aspx\"&gt;" + i18n.TranslatedString("lorviren_evisit_title", culture) + "&lt;/a&gt;";
        }

        private static string Step3Code(string subdomain, string culture)
        {
            return "&lt;a href=\"" + ConfigManager.Instance.GetHostStringWithSubdomain(subdomain) + "/Default.aspx#evisit\"&gt;" + i18n.TranslatedString("lorviren_evisit_title", culture) + "&lt;/a&gt;";
        }
    }
}
