using System;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Xml;
using Lorviren.Cloud.Web.Server.Database;

namespace Lorviren.Tools.MigrationTargets
{
    /// <summary>
    /// Writes the current model of LorvirenDb (EDMX, gzipped, base64: the form EF keeps in a migration's
    /// Target) with DefaultSchema "dbo" into 004_LorvirenCloudWebServer/src/Migrations/MigrationTargets.resources,
    /// which 004_LorvirenCloudWebServer/Directory.Build.targets embeds once per migration class as
    /// Lorviren.Cloud.Web.Server.Migrations.&lt;ClassName&gt;.resources. Run it after every model change:
    ///   dotnet build tools/MigrationTargets &amp;&amp; mono tools/MigrationTargets/bin/Debug/net48/MigrationTargets.exe
    /// (an optional argument gives another output path), then build 004 again.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "../../../../../004_LorvirenCloudWebServer/src/Migrations/MigrationTargets.resources");
            // The model alone is written: no database is initialised or touched.
            System.Data.Entity.Database.SetInitializer<LorvirenDb>(null);
            string target;
            using (var db = new LorvirenDb())
            using (var edmx = new MemoryStream())
            {
                using (var xml = XmlWriter.Create(edmx, new XmlWriterSettings { Indent = true }))
                    EdmxWriter.WriteEdmx(db, xml);
                using (var zipped = new MemoryStream())
                {
                    using (var gzip = new GZipStream(zipped, CompressionMode.Compress))
                        edmx.WriteTo(gzip);
                    target = Convert.ToBase64String(zipped.ToArray());
                }
            }
            using (var writer = new ResourceWriter(Path.GetFullPath(path)))
            {
                writer.AddResource("Target", target);
                writer.AddResource("DefaultSchema", "dbo");
            }
            Console.WriteLine("Wrote " + Path.GetFullPath(path));
            return 0;
        }
    }
}
