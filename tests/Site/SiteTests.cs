/*
 * Runs page-level checks against the one site instance started by the Site collection fixture, and
 * every test here shares that site's database. Most tests send requests through the fixture and
 * read the status, Location, cookies or the UIConfig JSON embedded in the body. Mailed links come
 * from accounts registered or reset through UserManager, while site.Sql reads or changes rows
 * directly. Changes one test makes, such as a user's language or an added support server, stay in
 * the database for the rest. The last test also calls the localization parser directly through
 * HandlerRequest.
 */
using System;
using System.Data.Entity.Migrations.Infrastructure;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Hosting;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Site;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Lorviren.Tests.Handlers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorviren.Tests.Site
{
    [Collection("Site")]
    public class SiteTests
    {
        private readonly SiteFixture site;

        /// <summary>
        /// xUnit passes the collection's single SiteFixture to every instance of this class, so
        /// each test talks to the same running site.
        /// </summary>
        public SiteTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void W1_StartMigratesAndSeedsTheEmptyDatabase()
        {
            // The latest migration id is the greatest in ordinal order among all concrete
            // IMigrationMetadata types. The history table must end with that id, which shows the
            // start ran every migration.
            var latest = typeof(LorvirenDb).Assembly.GetTypes()
                .Where(t => typeof(IMigrationMetadata).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => ((IMigrationMetadata)Activator.CreateInstance(t)).Id).OrderBy(id => id, StringComparer.Ordinal).Last();
            Assert.Equal(latest, site.Sql("SELECT MigrationId FROM __MigrationHistory ORDER BY MigrationId DESC LIMIT 1"));
            // The MySQL connector returns COUNT(*) as a long, hence 1L and 4L.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM Users WHERE Username='admin@lorviren.example'"));
            Assert.Equal(4L, site.Sql("SELECT COUNT(*) FROM Products"));
            Assert.Equal("ext-all-gray", site.Sql("SELECT ThemeName FROM Hosts LIMIT 1"));
            Assert.NotEqual(0L, site.Sql("SELECT COUNT(*) FROM GlassSetups"));
        }

        [Fact]
        public void W2_TheCookieAndCompanyHeaderMakeTheIdentity()
        {
            // The language is set before signing in, so the UIConfig must carry it as the user's
            // culture.
            site.Sql("UPDATE Users SET Language='pt-BR' WHERE Username='kathrineeaton@example.com'");
            var cookie = site.SignIn("kathrineeaton@example.com");

            // The company header chooses the company context, and UIConfig extracts the JSON
            // object that the page assigns.
            var config = JObject.Parse(SiteFixture.UIConfig(site.Request("/Map.aspx", cookie: cookie, company: "mw").Body));

            Assert.Equal("pt-BR", (string)config["UserCulture"]["Name"]);
            Assert.Equal("mw", (string)config["CompanyContext"]["Subdomain"]);
        }

        [Fact]
        public void W3_LoginRendersRedirectsAndSendsCompaniesToTheirAuthSource()
        {
            var get = site.Request("/Login.aspx");
            Assert.Contains("window.LorvirenCloud.UIConfig = {", get.Body);
            Assert.Contains("href=\"/scripts/ext-4.2.2.1144/resources/css/ext-all-gray.css\"", get.Body);
            // A plain GET of the login page sets the forms cookie to Logout, which signs the
            // browser out.
            Assert.Contains(".ASPXAUTH=Logout", get.Cookies);

            // A body that doesn't start with { is sent form-encoded. The mw.localhost Host header
            // makes the redirect absolute, on that host and the fixture's port.
            var post = site.Request("/Login.aspx", host: "mw.localhost", body: "Redirect=/Map.aspx");
            Assert.Equal(302, post.Status);
            Assert.Equal("http://mw.localhost:" + site.Port + "/Map.aspx", post.Location);

            // Both statements go in one call. LAST_INSERT_ID() is the new support server's id,
            // which becomes the company's primary auth source.
            site.Sql("INSERT INTO SupportServers (CompanyId, ServerType, Name, IsDeleted) SELECT Id, 0, 'sso', 0 FROM Companies WHERE Subdomain='alpha-cloud';"
                + " UPDATE Companies SET PrimaryAuthSourceId=LAST_INSERT_ID() WHERE Subdomain='alpha-cloud'");
            var external = site.Request("/Login.aspx", host: "alpha-cloud.localhost");
            Assert.Equal("http://beta-api.localhost/rest.ashx/oauth/externallogin", external.Location);
            Assert.Contains("X-Lorviren-Company=alpha-cloud", external.Cookies);
        }

        [Fact]
        public void W4_DefaultShowsAnonymousOrTheSignedInConfig()
        {
            var anonymous = site.Request("/Default.aspx");
            Assert.Contains("window.LorvirenCloudAuthenticated=false;", anonymous.Body);
            Assert.Contains("href=\"/scripts/ext-4.2.2.1144/resources/css/ext-all-gray.css\"", anonymous.Body);

            // A signed-in request gets no anonymous flag, and its UIConfig culture is en-US.
            var signedIn = site.Request("/Default.aspx", cookie: site.SignIn("leahbowers@example.com")).Body;
            Assert.DoesNotContain("LorvirenCloudAuthenticated", signedIn);
            Assert.Equal("en-US", (string)JObject.Parse(SiteFixture.UIConfig(signedIn))["UserCulture"]["Name"]);
        }

        [Fact]
        public void W5_ShellPagesCarryTheUIConfig()
        {
            foreach (var page in new[] { "Signup", "Create", "CreateExternal", "Join", "GlassSetup", "Map", "ChatPage", "ChatPage2", "ResetMobile" })
            {
                var body = site.Request("/" + page + ".aspx").Body;
                Assert.Contains("collage", (string)JObject.Parse(SiteFixture.UIConfig(body))["AvailableModules"][0]);
                // All nine pages carry a UIConfig whose first module contains "collage". Only
                // Signup, Map, ChatPage and ChatPage2 leave out the gray theme stylesheet.
                Assert.Equal(page != "Signup" && page != "Map" && page != "ChatPage" && page != "ChatPage2", body.Contains("resources/css/ext-all-gray.css"));
            }
        }

        [Fact]
        public void W6_AMailedVerifyLinkSignsInOnItsHostUntilLoginSignsOut()
        {
            // Each run uses a unique address, "verify" plus 8 hex digits, so registering never
            // meets an existing user.
            var username = "verify" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var link = site.Register(username);
            Assert.StartsWith("http://mw.lorviren.localhost:" + site.Port + "/Verify.aspx?Code=", link);
            var browser = new CookieContainer();
            // Browse sends the absolute link through the site acting as a proxy and follows
            // redirects. The result is the page the verify link ends on, and the cookies are kept
            // in browser.
            var home = site.Browse(link, browser);
            Assert.DoesNotContain("LorvirenCloudAuthenticated", home);
            Assert.Equal("mw", (string)JObject.Parse(SiteFixture.UIConfig(home))["CompanyContext"]["Subdomain"]);
            // Loading the login page signs the browser out, so Default then shows the anonymous
            // flag.
            site.Browse("http://mw.lorviren.localhost:" + site.Port + "/Login.aspx", browser);
            Assert.Contains("window.LorvirenCloudAuthenticated=false;", site.Browse("http://mw.lorviren.localhost:" + site.Port + "/Default.aspx", browser));

            var code = SiteFixture.Code(link);
            // Following the link has made the temporary user a regular one.
            Assert.Equal(0, Convert.ToInt32(site.Sql("SELECT Temporary FROM Users WHERE Username='" + username + "'")));

            // Once the user is no longer temporary, its code sends Verify to the login page, just
            // as a bad code does.
            Assert.Equal("/Login.aspx", site.Request("/Verify.aspx?Code=" + code).Location);
            Assert.Equal("/Login.aspx", site.Request("/Verify.aspx?Code=bad").Location);
        }

        [Fact]
        public void W7_ClaimHandsTheDecodedCodeToTheScript()
        {
            var username = "claim" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var code = SiteFixture.Code(site.Register(username));
            var id = site.Sql("SELECT Id FROM Users WHERE Username='" + username + "'");
            // Claim writes the decoded email, the code, both session values and the user id into
            // script variables. The id, returned by Sql as an object, is concatenated into the
            // expected text.
            var body = site.Request("/Claim.aspx?Code=" + code + "&SessionId=12&SessionCode=xyz").Body;
            Assert.Contains("window.MWDecodedEmail='" + username + "'; window.MWCode='" + code + "'; window.MWSessionId='12'; window.MWUserId='" + id + "'; window.MWSessionCode='xyz'", body);

            Assert.Contains("window.MWError=", site.Request("/Claim.aspx?Code=bad").Body);
        }

        [Fact]
        public void W8_ResetAndForgotPasswordDecodeTheCode()
        {
            var id = site.Sql("SELECT Id FROM Users WHERE Username='biancaleach@example.com'");
            // A temporary user's code, used below to show that both pages pass such codes on to
            // Claim.
            var temporaryCode = SiteFixture.Code(site.Register("reset" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com"));
            foreach (var page in new[] { "/Reset.aspx", "/ForgotPassword.aspx" })
            {
                // A new reset mail is sent for each page, so each page gets a fresh code.
                var code = SiteFixture.Code(site.MailedLink("biancaleach@example.com", "Reset", () => UserManager.ResetUser(new ResetModel { Username = "biancaleach@example.com" })));
                Assert.Contains("window.MWDecodedEmail='biancaleach@example.com'; window.MWCode='" + code + "'; window.MWUserId='" + id + "'",
                    site.Request(page + "?Code=" + code).Body);

                Assert.Equal("/Claim.aspx?Code=" + temporaryCode, site.Request(page + "?Code=" + temporaryCode).Location);

                Assert.Contains("window.MWError=", site.Request(page + "?Code=bad").Body);
            }
        }

        [Fact]
        public void W9_GenerateCodeReturnsAQrImageOrAnError()
        {
            // A body starting with { is posted as JSON, and the response's data field is a BMP
            // data URL.
            var page = site.Request("/GenerateCode.aspx", body: "{\"session\":42}");
            var data = (string)JObject.Parse(page.Body)["data"];
            // The data URL prefix is cut off and the rest is base64-decoded. A BMP header starts
            // with "BM" and holds the pixel width at byte 18, which must be 600.
            var image = Convert.FromBase64String(data.Substring("data:image/bmp;base64,".Length));
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(image, 0, 2));
            Assert.Equal(600, BitConverter.ToInt32(image, 18));
            // The session given as a number, as a string or as a query parameter must always
            // produce the same image.
            Assert.Equal((string)JObject.Parse(site.Request("/GenerateCode.aspx", body: "{\"session\":\"42\"}").Body)["data"],
                (string)JObject.Parse(site.Request("/GenerateCode.aspx?session=42").Body)["data"]);

            // Random(1) produces the same 4000 bytes on every run, and in base64 they become 5336
            // characters. The page must answer this payload with an error rather than an image.
            var noise = new byte[4000];
            new Random(1).NextBytes(noise);
            var tooBig = site.Request("/GenerateCode.aspx", body: "{\"x\":\"" + Convert.ToBase64String(noise) + "\"}");
            Assert.NotNull(JObject.Parse(tooBig.Body)["error"]);
        }

        [Fact]
        public void W10_LocalizationServesTheCultureFileOrTheDefault()
        {
            var pt = site.Request("/Localization.aspx?culture=pt-BR");
            Assert.StartsWith("application/json", pt.ContentType);
            Assert.Equal("Entrar", (string)JObject.Parse(pt.Body)["login_title"]);
            // An unknown culture falls back to the default file's English text.
            Assert.Equal("Sign in", (string)JObject.Parse(site.Request("/Localization.aspx?culture=xx-YY").Body)["login_title"]);
            HandlerRequest.InSite(BlankLinesAndARepeatedKey);
        }

        private static void BlankLinesAndARepeatedKey()
        {
            Directory.CreateDirectory(Path.Combine(HandlerRequest.AppPath, "scripts", "lang"));
            // The language file has blank lines and login_title twice. The parser, given a current
            // HttpContext for a Localization.aspx request, must skip the blank lines and keep the
            // later value.
            File.WriteAllText(Path.Combine(HandlerRequest.AppPath, "scripts", "lang", "Application_xx-RK.txt"), "login_title=Sign in\n\n\nlogin_title=Sign in again\n");
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Localization.aspx", "culture=xx-RK", new StringWriter()));
            Assert.Equal("Sign in again", LocalizationUtils.ParseLocalizationFile("xx-RK")["login_title"]);
        }
    }
}
