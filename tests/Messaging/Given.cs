using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web;
using Lorviren.Cloud.Web.Serialization;
using Lorviren.Cloud.Web.Server.Database;
using PushSharp;
using PushSharp.Core;

namespace Lorviren.Tests.Messaging
{
    /// <summary>Rows of a test's own (unique names), the signed-in user, and what the mail folder and the push
    /// stand-in received.</summary>
    static class Given
    {
        public static string Id() { return Guid.NewGuid().ToString("N").Substring(0, 12); }

        /// <summary>A company with subdomain "m{id}" and one user per name ("name@{id}.example").</summary>
        public static User[] Users(string id, params string[] names)
        {
            TestDatabase.Ensure();
            SerializationSettings.Initialize();
            var company = new Company { Name = "Messaging " + id, Subdomain = "m" + id };
            var users = names.Select(n => new User { Username = n.ToLower() + "@" + id + ".example", DisplayName = n, Company = company }).ToArray();
            using (var db = new LorvirenDb())
            {
                db.Users.AddRange(users);
                db.SaveChanges();
            }
            return users;
        }

        /// <summary>The user as the site's sign-in leaves it on the request thread.</summary>
        public static void SignIn(User user)
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new MWIdentity { UserID = user.Id, CompanyID = user.CompanyId, Name = user.Username, IsAuthenticated = true }, new string[0]);
        }

        /// <summary>The mails sent to this address, as written to the pickup folder.</summary>
        public static string[] MailsTo(string address)
        {
            return TestDatabase.Mails()
                .Where(m => Regex.IsMatch(m, "^To: .*" + Regex.Escape(address), RegexOptions.Multiline | RegexOptions.IgnoreCase)).ToArray();
        }

        /// <summary>The invite.ics attached to a mail, decoded.</summary>
        public static string Calendar(string mail)
        {
            var part = Regex.Match(mail, @"filename=""?invite\.ics""?\r?\n\r?\n([A-Za-z0-9+/=\r\n]+?)\r?\n\r?\n");
            return Encoding.UTF8.GetString(Convert.FromBase64String(part.Groups[1].Value.Replace("\r", "").Replace("\n", "")));
        }

        /// <summary>The notifications the push stand-in accepted that match, once as many as expected arrived
        /// (NotificationManager queues from the thread pool).</summary>
        public static T[] Pushed<T>(Func<T, bool> match, int expected) where T : INotification
        {
            var watch = Stopwatch.StartNew();
            T[] found;
            while ((found = PushBroker.Sent.OfType<T>().Where(match).ToArray()).Length < expected && watch.Elapsed.TotalSeconds < 10)
                Thread.Sleep(50);
            return found;
        }

        /// <summary>A PKCS#12 Apple push certificate (password "pw") made with openssl, valid now.</summary>
        public static string ApnCertificate()
        {
            var dir = Path.Combine(Path.GetTempPath(), "lorviren-apn-" + Id());
            Directory.CreateDirectory(dir);
            Run(dir, "req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -days 2 -subj /CN=push");
            Run(dir, "pkcs12 -export -in c.pem -inkey k.pem -out apn.p12 -passout pass:pw -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
            return Path.Combine(dir, "apn.p12");
        }

        private static void Run(string dir, string args)
        {
            var p = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true });
            p.StandardError.ReadToEnd();
            p.WaitForExit();
        }
    }
}
