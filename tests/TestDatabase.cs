using System;
using System.Data.Entity;
using System.IO;
using System.Net.Configuration;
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

        /// <summary>The pickup folder that System.Net.Mail writes each mail to (tests/App.config).</summary>
        public static string MailFolder
        {
            get { return ((SmtpSection)System.Configuration.ConfigurationManager.GetSection("system.net/mailSettings/smtp")).SpecifiedPickupDirectory.PickupDirectoryLocation; }
        }
    }
}
