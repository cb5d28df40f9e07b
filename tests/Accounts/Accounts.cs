using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;

namespace Lorviren.Tests.Accounts
{
    /// <summary>Rows of their own, the request's caller and the delivered mail, for the account tests.</summary>
    internal static class Accounts
    {
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        public static Company NewCompany()
        {
            TestDatabase.Ensure();
            var name = Unique("acc");
            using (var db = new LorvirenDb()) return CompanyManager.CreateCompany(db, name, name);
        }

        /// <summary>A user registered the way the API does it, without the claim mail.</summary>
        public static User NewUser(Company company, string password = "first-pass", bool admin = false, string phone = null)
        {
            SignIn(null);
            return UserManager.RegisterUser(null, new RegisterModel { Username = Unique("u") + "@acc.localhost", DisplayName = Unique("User "), Subdomain = company.Subdomain, Password = password, ConfirmPassword = password, Phone = phone, SendClaimAccountEmail = false }, admin);
        }

        /// <summary>The caller of the request as the site's authentication leaves it on the thread (null: anonymous).</summary>
        public static void SignIn(User user)
        {
            var identity = user == null ? new MWIdentity { UserID = 0, IsAuthenticated = false } : AuthenticationManager.GetMWIdentity(user, true);
            Thread.CurrentPrincipal = new GenericPrincipal(identity, new string[0]);
        }

        public static bool SignsIn(User user, string password)
        {
            return UserManager.ValidateUser(new LoginModel { Username = user.Username, Password = password });
        }

        /// <summary>The .eml files in the pickup folder sent to this address with this subject.</summary>
        public static List<string> Mails(string to, string subject)
        {
            return TestDatabase.Mails()
                .Where(m => Regex.IsMatch(m, "^To: " + Regex.Escape(to) + "\r?$", RegexOptions.Multiline)
                         && Regex.IsMatch(m, "^Subject: " + Regex.Escape(subject) + "\r?$", RegexOptions.Multiline)).ToList();
        }

        /// <summary>The code of the mail's link to the page, checking that the link goes to the user's company.</summary>
        public static string Code(string mail, Company company, string page)
        {
            var link = Regex.Match(mail, "href=\"" + Regex.Escape(ConfigManager.Instance.GetHostStringWithSubdomain(company.Subdomain) + "/" + page + "?Code=") + "([A-Za-z0-9_-]+)\"");
            if (!link.Success) throw new Exception("No " + page + " link in the mail:\n" + mail);
            return link.Groups[1].Value;
        }
    }
}
