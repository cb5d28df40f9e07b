using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Reflection;
using ConfigurationElement = System.Configuration.ConfigurationElement;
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

        /// <summary>Points the configured "LorvirenDb" connection string (read-only once loaded), which new LorvirenDb()
        /// uses, at another database; returns the one it replaced.</summary>
        public static string UseConnectionString(string value)
        {
            var settings = ConfigurationManager.ConnectionStrings["LorvirenDb"];
            var original = settings.ConnectionString;
            var readOnly = typeof(ConfigurationElement).GetField("readOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                ?? typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            readOnly.SetValue(settings, false);
            settings.ConnectionString = value;
            return original;
        }

        /// <summary>Every mail delivered to the pickup folder, oldest first.</summary>
        public static string[] Mails()
        {
            return Directory.GetFiles(MailFolder, "*.eml").OrderBy(File.GetLastWriteTimeUtc).Select(File.ReadAllText).ToArray();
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
