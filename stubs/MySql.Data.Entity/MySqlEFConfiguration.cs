// Stand-in for MySql.Data.Entity (EF6 provider for MySQL/MariaDB): the code-based EF6 configuration that
// registers the provider for "MySql.Data.MySqlClient". Attach it with [DbConfigurationType(typeof(MySqlEFConfiguration))].
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using MySql.Data.MySqlClient;

namespace MySql.Data.Entity
{
    public class MySqlEFConfiguration : DbConfiguration
    {
        public MySqlEFConfiguration()
        {
            SetProviderFactory(MySqlProviderServices.ProviderInvariantName, MySqlClientFactory.Instance);
            SetProviderServices(MySqlProviderServices.ProviderInvariantName, MySqlProviderServices.Instance);
            SetMigrationSqlGenerator(MySqlProviderServices.ProviderInvariantName, () => new MySqlMigrationSqlGenerator());
            SetDefaultConnectionFactory(new MySqlConnectionFactory());
        }
    }

    /// <summary>Makes MySQL connections for contexts built from a connection string (or a bare database name)
    /// that no configuration file names.</summary>
    public class MySqlConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return new MySqlConnection(nameOrConnectionString.Contains("=") ? nameOrConnectionString : "Database=" + nameOrConnectionString);
        }
    }
}
