using System;
using System.Data.Entity;
using System.IO;
using System.Net.Configuration;
using System.Reflection;
using System.Web;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Migrations;
using Xunit;

// The tests share one database, the stand-ins' static state and the configuration: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorviren.Tests
{
    /// <summary>
    /// The database of tests/App.config, emptied and brought to the latest migration with its Seed once per run, as
    /// the site's start does. Tests that need data call Ensure() and make rows of their own with unique names.
    /// </summary>
    public static class TestDatabase
    {
        private static readonly Lazy<bool> Ready = new Lazy<bool>(() =>
        {
            KeepAppConfig();
            Directory.CreateDirectory(MailFolder);
            // A database left by an earlier run is dropped without being checked against the model first.
            Database.SetInitializer<LorvirenDb>(null);
            using (var db = new LorvirenDb())
            {
                if (db.Database.Exists()) db.Database.Delete();
            }
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<LorvirenDb, Configuration>());
            using (var db = new LorvirenDb())
            {
                db.Database.Initialize(true);
            }
            return true;
        });

        public static void Ensure()
        {
            var ready = Ready.Value;
        }

        /// <summary>
        /// Under Mono the first HttpUtility encoding (InvitationManager, ChatManager) starts System.Web's runtime, which
        /// swaps ConfigurationManager over to a web configuration that, outside a host, has none of the test
        /// App.config (no pickup folder: mail fails). The runtime is started here once and the App.config reader put
        /// back; the swap is made only once.
        /// </summary>
        private static void KeepAppConfig()
        {
            HttpUtility.HtmlEncode("");
            var manager = typeof(ConfigurationManager);
            var system = manager.GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var client = manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            if (system.GetType() != client)
                manager.GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { Activator.CreateInstance(client, true) });
        }

        /// <summary>The pickup folder that System.Net.Mail writes each mail to (tests/App.config).</summary>
        public static string MailFolder
        {
            get { return ((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).SpecifiedPickupDirectory.PickupDirectoryLocation; }
        }
    }
}

namespace Lorviren.Tests
{
    /// <summary>
    /// Under Mono, the first HttpUtility encode or decode (UserManager's mail links, CredentialsManager's form answers)
    /// looks for the encoder in the web configuration, which switches ConfigurationManager to it for the whole process:
    /// from then on tests/App.config's settings, connection string and mail settings are gone. Setting the (default)
    /// encoder before any test keeps App.config the configuration, as a web host keeps its Web.config.
    /// </summary>
    internal static class TestProcess
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The attribute C# compiles a module initializer from; net48 does not define it.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
