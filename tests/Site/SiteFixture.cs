using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Threading;
using System.Xml.Linq;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Managers;
using MySql.Data.MySqlClient;
using Xunit;

namespace Lorviren.Tests.Site
{
    /// <summary>
    /// The site as the README's start command runs it (start.sh: MariaDB, fastcgi-mono-server4 behind nginx), on
    /// its own port, run folder and new empty database, so it migrates and seeds that database at start.
    /// The site folder is the real one, linked entry by entry, with a Web.config naming the test database.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public readonly string Root, Run, Database = "lorviren_site_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly int Port;
        /// <summary>The site's base domain for mailed links (Web.config's "domain" and "tld"), with the fixture's port.</summary>
        public readonly string Domain, TLD;

        public SiteFixture()
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(Root, "start.sh"))) Root = Path.GetDirectoryName(Root.TrimEnd('/'));
            Run = Path.Combine(Path.GetTempPath(), "lorviren-site-" + Guid.NewGuid().ToString("N"));
            var site = Path.Combine(Run, "site");
            Directory.CreateDirectory(site);
            Port = FreePort();
            var source = Path.Combine(Root, "005_LorvirenCloudWebSite");
            foreach (var entry in Directory.GetFileSystemEntries(source).Where(e => Path.GetFileName(e) != "Web.config"))
                Bash("ln -s \"" + entry + "\" \"" + Path.Combine(site, Path.GetFileName(entry)) + "\"");
            File.WriteAllText(Path.Combine(site, "Web.config"),
                File.ReadAllText(Path.Combine(source, "Web.config")).Replace("Database=lorviren;", "Database=" + Database + ";")
                    .Replace("lorviren.localhost:8080", "lorviren.localhost:" + Port));
            var settings = XDocument.Load(Path.Combine(site, "Web.config")).Descendants("appSettings").Elements("add");
            Domain = settings.Single(a => (string)a.Attribute("key") == "domain").Attribute("value").Value;
            TLD = settings.Single(a => (string)a.Attribute("key") == "tld").Attribute("value").Value;

            Bash("bash scripts/mariadb.sh");
            Sql("CREATE DATABASE " + Database);
            try
            {
                Bash("bash start.sh", new Dictionary<string, string> {
                    { "LORVIREN_PORT", Port.ToString() }, { "LORVIREN_FCGI_PORT", FreePort().ToString() },
                    { "LORVIREN_RUN", Path.Combine(Run, "run") }, { "LORVIREN_SITE", site }, { "LORVIREN_BUILD", "0" } });
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Bash("bash stop.sh", new Dictionary<string, string> { { "LORVIREN_RUN", Path.Combine(Run, "run") } });
            Sql("DROP DATABASE " + Database);
            Directory.Delete(Run, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private string Bash(string command, Dictionary<string, string> env = null)
        {
            var info = new ProcessStartInfo("bash", "-c '" + command + " 2>&1'") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true };
            foreach (var pair in env ?? new Dictionary<string, string>()) info.EnvironmentVariables[pair.Key] = pair.Value;
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0) throw new Exception(command + " failed:\n" + output);
                return output;
            }
        }

        /// <summary>Runs SQL on the test database (or, to create or drop it, on the server); the first value.</summary>
        public object Sql(string sql)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=3306;Uid=lorviren;Pwd=lorviren;SslMode=None;AllowUserVariables=true"))
            {
                connection.Open();
                if (!sql.Contains("DATABASE ")) connection.ChangeDatabase(Database);
                using (var command = new MySqlCommand(sql, connection)) return command.ExecuteScalar();
            }
        }

        public class Page
        {
            public int Status;
            public string Location, Cookies, Body, ContentType;
        }

        public Page Request(string path, string host = null, string cookie = null, string body = null, string company = null)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + path);
            request.AllowAutoRedirect = false;
            request.Timeout = 300000;
            if (host != null) request.Host = host + ":" + Port;
            if (cookie != null) request.Headers["Cookie"] = cookie;
            if (company != null) request.Headers["X-Lorviren-Company"] = company;
            if (body != null)
            {
                request.Method = "POST";
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = body.StartsWith("{") ? "application/json" : "application/x-www-form-urlencoded";
                using (var stream = request.GetRequestStream()) stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return new Page { Status = (int)response.StatusCode, Location = response.Headers["Location"], Cookies = string.Join("\n", response.Headers.GetValues("Set-Cookie") ?? new string[0]), ContentType = response.ContentType, Body = reader.ReadToEnd() };
        }

        /// <summary>
        /// A GET of url as a browser makes it: to the host and port the url names (here, by way of the site's nginx
        /// taking the absolute url as a proxy would), with the browser's cookies, following redirects; the body.
        /// </summary>
        public string Browse(string url, CookieContainer browser)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = new WebProxy("127.0.0.1", Port);
            request.CookieContainer = browser;
            request.Timeout = 300000;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        /// <summary>The code the account emails carry (UserManager.GetEmailCode) for a seeded user.</summary>
        public string EmailCode(string username, bool temporary)
        {
            Sql("UPDATE Users SET Temporary=" + (temporary ? 1 : 0) + " WHERE Username='" + username + "'");
            return UserManager.GetEmailCode(new User { Username = username }, DateTime.UtcNow);
        }

        /// <summary>
        /// Makes an account call of the server (as the REST API does) on the site's database and base domain, and
        /// returns the link to page in the mail it sent to username (the pickup folder of tests/App.config).
        /// </summary>
        public string MailedLink(string username, string page, Action send)
        {
            Directory.CreateDirectory(TestDatabase.MailFolder);
            Thread.CurrentPrincipal = new GenericPrincipal(new MWIdentity(), new string[0]);
            var original = TestDatabase.UseConnectionString(new MySqlConnectionStringBuilder(
                System.Configuration.ConfigurationManager.ConnectionStrings["LorvirenDb"].ConnectionString) { Database = Database }.ConnectionString);
            string domain = ConfigManager.Instance.Domain, tld = ConfigManager.Instance.TLD;
            ConfigManager.Instance.Domain = Domain;
            ConfigManager.Instance.TLD = TLD;
            try
            {
                send();
            }
            finally
            {
                TestDatabase.UseConnectionString(original);
                ConfigManager.Instance.Domain = domain;
                ConfigManager.Instance.TLD = tld;
            }
            var mail = TestDatabase.Mails()
                .Last(m => Regex.IsMatch(m, "^To: " + Regex.Escape(username) + "\r?$", RegexOptions.Multiline));
            return Regex.Match(mail, @"http://\S+/" + page + @"\.aspx\?Code=[A-Za-z0-9_-]+").Value;
        }

        /// <summary>The code a mailed link carries.</summary>
        public static string Code(string link)
        {
            return link.Substring(link.IndexOf("?Code=") + 6);
        }

        /// <summary>A new temporary user of the site's "mw" company, registered with the mail that asks to verify it; its link.</summary>
        public string Register(string username)
        {
            return MailedLink(username, "Verify", () => UserManager.RegisterUser(null, new RegisterModel { Username = username, DisplayName = "New User",
                Subdomain = "mw", Password = "new-password", ConfirmPassword = "new-password", SendClaimAccountEmail = true }));
        }

        /// <summary>Signs a seeded user in through Verify.aspx; the forms cookie it sets.</summary>
        public string SignIn(string username)
        {
            var page = Request("/Verify.aspx?Code=" + Uri.EscapeDataString(EmailCode(username, true)));
            Assert.Equal("/Default.aspx", page.Location);
            return Regex.Match(page.Cookies, @"\.ASPXAUTH=[^;,]+").Value;
        }

        public static string UIConfig(string body)
        {
            return Regex.Match(body, @"window\.LorvirenCloud\.UIConfig = (\{.*\})").Groups[1].Value;
        }
    }

    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }
}
