/*
 * Exercises four server pieces: the enum and model registries that write JavaScript for clients,
 * the company subdomain cache and the default host lookup. The enum and type tests set static
 * prefixes, register assembly types plus the nested Tilt and Reading, then match fragments of the
 * generated script and the registry records. The cache test works on a new ConfigManager. The host
 * test changes a host row in the shared test database and restores it in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Lorviren.Cloud.Enums;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using Lorviren.Cloud.Web.Server.Managers;
using Xunit;

namespace Lorviren.Tests.Server
{
    public class ServerTests
    {
        /// <summary>
        /// A short-based enum with a negative member. Its values map is expected to quote -1 as a
        /// key while 1 stays bare.
        /// </summary>
        public enum Tilt : short { Down = -1, Up = 1 }

        /// <summary>
        /// Checks type mapping: Level as double, Channel as byte and Grade as char are expected to
        /// appear as float, int and string. Label's DataMember attribute leaves its listing
        /// unchanged.
        /// </summary>
        public class Reading
        {
            [DataMember] public string Label { get; set; }
            public double Level { get; set; }
            public byte Channel { get; set; }
            public char Grade { get; set; }
        }

        [Fact]
        public void EnumManagerWritesTheEnumScriptClientsLoad()
        {
            // The prefix is static, so it stays set for anything that serializes enums after this
            // test.
            EnumManager.SerializePrefix = "Lorviren.Enums.";
            EnumManager.RegisterEnumsIn(typeof(Presence).Assembly, "Lorviren.Cloud.Enums");
            EnumManager.RegisterEnum<Tilt>();

            var js = EnumManager.SerializeToJson();

            Assert.StartsWith("if(!window.Lorviren){ window.Lorviren = {}; }\nif(!window.Lorviren.Enums){ window.Lorviren.Enums = {}; }\nLorviren.Enums.EnumList = [", js);
            // Each registered enum is expected to yield three objects: code names to values, code
            // names to display names, and values back to code names.
            Assert.Contains("Lorviren.Enums.Presence = { \"offline\": 1, \"busy\": 2, \"active\": 3, \"idle\": 4 };\n"
                + "Lorviren.Enums.PresenceNames = { \"offline\": \"Offline\", \"busy\": \"Busy\", \"active\": \"Active\", \"idle\": \"Idle\" };\n"
                + "Lorviren.Enums.PresenceValues = { 1: \"offline\", 2: \"busy\", 3: \"active\", 4: \"idle\" };", js);
            Assert.Contains("Lorviren.Enums.TiltValues = { \"-1\": \"down\", 1: \"up\" };", js);
            // Registration by namespace is also checked through the records: DeviceType, picked up
            // from the assembly, must list medCollage as 6.
            Assert.Contains(EnumManager.GetRegisteredEnumRecords(), r => r.Type == typeof(DeviceType) && r.Items.Any(i => i.CodeName == "medCollage" && i.Value == 6));
        }

        [Fact]
        public void TypeManagerWritesModelFieldsAndPluralNames()
        {
            TypeManager.SerializePrefix = "Lorviren.Models.";
            TypeManager.RegisterTypesIn(typeof(BaseModel).Assembly, "Lorviren.Cloud.Models", typeof(BaseModel));
            TypeManager.RegisterType<Reading>();

            var js = TypeManager.SerializeToJson();

            Assert.StartsWith("if(!window.Lorviren){ window.Lorviren = {}; }\nif(!window.Lorviren.Models){ window.Lorviren.Models = {}; }\n", js);
            // Fields must appear in this order. Each has a display name (CreatedOn becomes
            // "Created On"), a client type name and a null flag, and date fields also carry a date
            // format.
            Assert.Contains("Lorviren.Models.Department = [{\"name\": \"Name\", \"displayName\" : \"Name\", \"type\" : \"string\", \"useNull\": false}, "
                + "{\"name\": \"Id\", \"displayName\" : \"Id\", \"type\" : \"int\", \"useNull\": false}, "
                + "{\"name\": \"CreatedOn\", \"displayName\" : \"Created On\", \"type\" : \"date\", \"useNull\": true, \"dateFormat\" : \"microsoft\" }, ", js);
            var records = TypeManager.GetRegisteredTypeRecords();
            // For plural names, Company becomes Companies while Credentials stays as it is.
            Assert.Equal("Companies", records.Single(r => r.Type == typeof(Company)).PluralName);
            Assert.Equal("Credentials", records.Single(r => r.Type == typeof(Credentials)).PluralName);
            // Navigation properties count as complex types. A collection is also enumerable while
            // a single reference is not, and TypeName gives the element type.
            Assert.Contains(records.Single(r => r.Type == typeof(User)).Properties, p => p.Name == "Devices" && p.IsComplexType && p.IsEnumerable && p.TypeName == "Device");
            Assert.Contains(records.Single(r => r.Type == typeof(User)).Properties, p => p.Name == "Company" && p.IsComplexType && !p.IsEnumerable && p.TypeName == "Company");
            Assert.Equal(new[] { "Label string", "Level float", "Channel int", "Grade string" }, records.Single(r => r.Type == typeof(Reading)).Properties.Select(p => p.Name + " " + p.TypeName));
        }

        [Fact]
        public void SubdomainCacheFollowsCompanyChangesOnceLoaded()
        {
            var config = new ConfigManager();
            // A new ConfigManager reports port 80. Before a subdomain map is loaded, setting a
            // subdomain has no effect on lookups, which return 0, the result for an unknown name.
            Assert.Equal(80, config.Port);
            config.SetCompanySubdomain(7, "early");
            Assert.Equal(0, config.CompanyIdForSubdomain("early"));

            // Once the map is loaded, renames and removals are tracked: the old name then gives 0
            // and a removed id gives null.
            config.SetCompanySubdomainMap(new[] { new KeyValuePair<int, string>(1, "acme"), new KeyValuePair<int, string>(2, "zeta") });
            config.SetCompanySubdomain(1, "acme-health");
            config.RemoveCompanySubdomain(2);

            Assert.Equal(1, config.CompanyIdForSubdomain("acme-health"));
            Assert.Equal(0, config.CompanyIdForSubdomain("acme"));
            Assert.Equal("acme-health", config.CompanySubdomainForId(1));
            Assert.Null(config.CompanySubdomainForId(2));
        }

        [Fact]
        public void TheDefaultHostIsNoDeletedOne()
        {
            TestDatabase.Ensure();
            using (var db = new LorvirenDb())
            {
                // The first host is marked deleted and saved, so HostById(0) must return some
                // other host or none at all. The finally block restores the row for the other
                // tests that share this database.
                var host = db.Hosts.First();
                host.IsDeleted = true;
                db.SaveChanges();
                try
                {
                    Assert.NotEqual(host.Id, HostManager.HostById(0)?.Id);
                }
                finally
                {
                    host.IsDeleted = false;
                    db.SaveChanges();
                }
            }
        }
    }
}
