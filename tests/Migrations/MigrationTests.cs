/*
 * Checks the database migrations against the Entity Framework model in three ways. One test writes
 * the live context's model as EDMX and requires every migration's stored Target to decompress to
 * the same XML. Another creates a throwaway MySQL database and points the shared connection string
 * at it. It then migrates and seeds that database, checks the seeded rows and logins, migrates
 * again and requires identical row counts. A third test moves a second throwaway database forward
 * and back with its own migrator configuration, and both databases are dropped in finally blocks.
 */
using System;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Lorviren.Cloud.Models.Binding;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Lorviren.Cloud.Web.Server.Migrations;
using MySql.Data.MySqlClient;
using Xunit;

namespace Lorviren.Tests.Migrations
{
    /// <summary>The migration test points the "LorvirenDb" connection string at a database of its own for a while,
    /// so it runs apart from the tests that use that connection string.</summary>
    [CollectionDefinition("Migrations", DisableParallelization = true)]
    public class MigrationsCollection { }

    [Collection("Migrations")]
    public class MigrationTests
    {
        [Fact]
        public void EveryMigrationTargetIsTheCurrentModel()
        {
            XDocument model;
            TestDatabase.Ensure();
            using (var db = new LorvirenDb())
            using (var edmx = new MemoryStream())
            {
                // The writer is disposed before the stream is read so all its output is flushed.
                // Position is then rewound to 0; without that, Load would start at the end of the
                // stream and find nothing.
                using (var writer = XmlWriter.Create(edmx)) EdmxWriter.WriteEdmx(db, writer);
                edmx.Position = 0;
                model = XDocument.Load(edmx);
            }
            // Only classes that are both DbMigration and IMigrationMetadata count, and each needs
            // a parameterless constructor for the Activator call below. An empty list fails at
            // once, so the loop cannot pass by having nothing to check.
            var migrations = typeof(Configuration).Assembly.GetTypes().Where(t => typeof(DbMigration).IsAssignableFrom(t) && typeof(IMigrationMetadata).IsAssignableFrom(t)).ToList();
            Assert.NotEmpty(migrations);
            foreach (var type in migrations)
            {
                // Target holds the model as gzip-compressed EDMX in base64. It is decoded,
                // decompressed and compared node by node with the live model, so any difference
                // fails and the message names the migration.
                var target = ((IMigrationMetadata)Activator.CreateInstance(type)).Target;
                using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(target)), CompressionMode.Decompress))
                    Assert.True(XNode.DeepEquals(model.Root, XDocument.Load(gzip).Root), type.Name + "'s Target is not the model: run tools/MigrationTargets");
            }
        }

        [Fact]
        public void MigrationsBringAnEmptyDatabaseToTheModelAndSeedItOnce()
        {
            var configured = ConfigurationManager.ConnectionStrings["LorvirenDb"].ConnectionString;
            // With Database emptied, the connection reaches the server without needing any
            // database, which the CREATE and DROP statements require.
            var server = new MySqlConnectionStringBuilder(configured) { Database = "" }.ConnectionString;
            // The name takes the first 8 of the GUID's 32 hex digits, so separate runs get
            // separate databases.
            var fresh = new MySqlConnectionStringBuilder(configured) { Database = "lorviren_migrations_" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            Execute(server, "CREATE DATABASE `" + fresh.Database + "`");
            // UseConnectionString hands back the value it replaced. It is put back in finally,
            // before the drop, so later tests use the usual database even when an assert here
            // fails.
            var original = TestDatabase.UseConnectionString(fresh.ConnectionString);
            try
            {
                // On the empty database the initializer applies every migration and then runs the
                // configuration's seed.
                using (var db = new LorvirenDb()) new MigrateDatabaseToLatestVersion<LorvirenDb, Configuration>().InitializeDatabase(db);

                using (var db = new LorvirenDb())
                {
                    Assert.Equal("medwebcloud", db.Hosts.Single().CodeName);
                    Assert.Equal(new[] { "collage-android", "collage-ios", "collage-web", "collage-win" }, db.Products.Select(p => p.CodeName).OrderBy(n => n).ToArray());
                    Assert.Equal(new[] { "example.com", "lorviren.example", "partner.example" }, db.Companies.Select(c => c.Name).OrderBy(n => n).ToArray());
                    var setup = db.GlassConfigurations.Include("VoiceCommands.Phrases").Single();
                    Assert.Equal("Default", setup.Name);
                    Assert.Null(setup.CompanyId);
                    Assert.Equal(25, setup.VoiceCommands.Count);
                    Assert.Equal(new[] { "wake up", "wakeup" }, setup.VoiceCommands.Single(v => v.Key == "start-listening").Phrases.Select(p => p.Phrase).OrderBy(p => p).ToArray());
                    // Each contact's owner must be an existing user. The owner ids are fetched
                    // first, then each one is checked with a query of its own.
                    Assert.All(db.Contacts.Select(c => c.OwnerUserId).ToList(), owner => Assert.True(db.Users.Any(u => u.Id == owner)));
                }
                // Each entry is a username and a password split at the bar, and the whole entry
                // serves as the failure message.
                foreach (var login in new[] { "admin@lorviren.example|<admin-password>", "scarter@lorviren.example|<password-1>", "lmorgan@lorviren.example|<password-2>", "kparker@lorviren.example|<password-3>" })
                    Assert.True(UserManager.ValidateUser(new LoginModel { Username = login.Split('|')[0], Password = login.Split('|')[1] }), login);

                // The row counts are taken, no migration may be pending, and the initializer then
                // runs a second time. Equal counts before and after show that seeding again adds
                // no rows and no history entries.
                var rows = Rows();
                Assert.Empty(new DbMigrator(new Configuration()).GetPendingMigrations());
                using (var db = new LorvirenDb()) new MigrateDatabaseToLatestVersion<LorvirenDb, Configuration>().InitializeDatabase(db);
                Assert.Equal(rows, Rows());
            }
            finally
            {
                TestDatabase.UseConnectionString(original);
                Execute(server, "DROP DATABASE IF EXISTS `" + fresh.Database + "`");
            }
        }

        [Fact]
        public void DevicesInSessionsRollsBackToTheNullableAdHocFlagItFound()
        {
            var configured = ConfigurationManager.ConnectionStrings["LorvirenDb"].ConnectionString;
            var server = new MySqlConnectionStringBuilder(configured) { Database = "" }.ConnectionString;
            var fresh = new MySqlConnectionStringBuilder(configured) { Database = "lorviren_rollback_" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            Execute(server, "CREATE DATABASE `" + fresh.Database + "`");
            try
            {
                // This test builds its own configuration and aims it at the fresh database through
                // TargetDatabase, so the shared connection string is never touched. ContextKey
                // repeats the normal configuration's full name, so the history rows are read as
                // belonging to the same context.
                var configuration = new DbMigrationsConfiguration<LorvirenDb> { MigrationsAssembly = typeof(Configuration).Assembly, MigrationsNamespace = typeof(Configuration).Namespace,
                    ContextKey = typeof(Configuration).FullName, TargetDatabase = new DbConnectionInfo(fresh.ConnectionString, "MySql.Data.MySqlClient") };
                // The MySQL provider's SQL comes from FixedMySqlMigrationSqlGenerator for every
                // step this migrator runs.
                configuration.SetSqlGenerator("MySql.Data.MySqlClient", new FixedMySqlMigrationSqlGenerator());
                var migrator = new DbMigrator(configuration);
                // The database is migrated up to the No-Op migration, and then a device with a
                // NULL IsAvailableAdHoc is stored.
                migrator.Update("201512162248169_No-Op");
                Execute(fresh.ConnectionString, "INSERT INTO Devices (DeviceType, DevicePlatform, Presence, IsDeleted, IsAvailableAdHoc) VALUES (1, 1, 1, 0, NULL)");

                // DeviceSessions' id sorts before the No-Op's, so this Update reverts to it. There
                // is no assert: the test passes when the revert and the second NULL insert both
                // succeed, which shows the flag is nullable again.
                migrator.Update("201512161858326_DeviceSessions");
                Execute(fresh.ConnectionString, "INSERT INTO Devices (DeviceType, DevicePlatform, Presence, IsDeleted, IsAvailableAdHoc) VALUES (1, 1, 1, 0, NULL)");
            }
            finally
            {
                Execute(server, "DROP DATABASE IF EXISTS `" + fresh.Database + "`");
            }
        }

        /// <summary>The row counts of the seeded tables and of the migration history.</summary>
        private static string Rows()
        {
            // Ten counts are joined with commas, for example "1,4,3,...", in a fixed order so that
            // two calls can be compared as strings. The last count is the number of migrations
            // recorded in the database's history.
            using (var db = new LorvirenDb())
                return string.Join(",", db.Hosts.Count(), db.Products.Count(), db.Companies.Count(), db.CompanyDomains.Count(), db.Users.Count(), db.Contacts.Count(),
                    db.GlassConfigurations.Count(), db.GlassCommands.Count(), db.GlassPhrases.Count(), new DbMigrator(new Configuration()).GetDatabaseMigrations().Count());
        }

        private static void Execute(string connectionString, string sql)
        {
            // A new connection is made for each statement, opened only once the command exists and
            // closed again by the using blocks.
            using (var connection = new MySqlConnection(connectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
