// Stand-in for MySql.Data.Entity (EF6 provider for MySQL/MariaDB): the provider services for the ADO.NET
// provider "MySql.Data.MySqlClient". Written from EF6's DbProviderServices contract; commands run through
// MySql.Data, whose values are handed to EF in the CLR types the command tree promises.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using MySql.Data.MySqlClient;

namespace MySql.Data.Entity
{
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "MySql.Data.MySqlClient";

        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        /// <summary>The manifest does not depend on the server version, so every connection shares one token.</summary>
        protected override string GetDbProviderManifestToken(DbConnection connection) { return "MariaDB10"; }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) { return MySqlProviderManifest.Instance; }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var gen = new SqlGen(false);
            var sql = gen.Generate(commandTree, out var types);
            return new Definition(sql, commandTree.Parameters.Select(p => p.Key).ToList(), gen.Params, types);
        }

        sealed class Definition : DbCommandDefinition
        {
            readonly string sql; readonly List<string> names; readonly List<MySqlParameter> values; readonly Type[] types;

            public Definition(string sql, List<string> names, List<MySqlParameter> values, Type[] types)
            {
                this.sql = sql; this.names = names; this.values = values; this.types = types;
            }

            public override DbCommand CreateCommand()
            {
                var cmd = new MySqlCommand(sql);
                foreach (var n in names) cmd.Parameters.Add(new MySqlParameter { ParameterName = n });
                foreach (var p in values) cmd.Parameters.Add(new MySqlParameter(p.ParameterName, p.Value));
                return new Command(cmd, types);
            }
        }

        #region Database
        static MySqlConnectionStringBuilder ServerOnly(DbConnection connection, out string database)
        {
            var b = new MySqlConnectionStringBuilder(connection.ConnectionString);
            database = b.Database;
            b.Database = "";
            return b;
        }

        static object OnServer(DbConnection connection, int? timeout, string sql, bool scalar)
        {
            var b = ServerOnly(connection, out var db);
            using (var conn = new MySqlConnection(b.ConnectionString))
            using (var cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = sql.Replace("{db}", SqlGen.Q(db));
                cmd.Parameters.AddWithValue("@db", db);
                if (timeout.HasValue) cmd.CommandTimeout = timeout.Value;
                return scalar ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
            }
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            return Convert.ToInt64(OnServer(connection, commandTimeout, "SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @db", true)) > 0;
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, Lazy<StoreItemCollection> storeItemCollection)
        {
            return DbDatabaseExists(connection, commandTimeout, (StoreItemCollection)null);
        }

        /// <summary>Creates the empty database; EF's migrations (registered in MySqlEFConfiguration) create the tables.</summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // Unlike MySql.Data.Entity, which after CREATE DATABASE also runs a table script built
            // from the store model, this stub throws for any model with entity sets and creates
            // only the empty database.
            if (storeItemCollection != null && storeItemCollection.GetItems<EntityContainer>().Any(c => c.BaseEntitySets.Any()))
                throw new NotSupportedException("The MySQL provider creates tables through migrations only.");
            OnServer(connection, commandTimeout, "CREATE DATABASE {db} CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci", false);
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            OnServer(connection, commandTimeout, "DROP DATABASE {db}", false);
        }
        #endregion

        /// <summary>A MySqlCommand whose readers return values in the types EF expects.</summary>
        sealed class Command : DbCommand
        {
            readonly MySqlCommand c; readonly Type[] types;

            public Command(MySqlCommand c, Type[] types) { this.c = c; this.types = types; }

            public override string CommandText { get { return c.CommandText; } set { c.CommandText = value; } }
            public override int CommandTimeout { get { return c.CommandTimeout; } set { c.CommandTimeout = value; } }
            public override CommandType CommandType { get { return c.CommandType; } set { c.CommandType = value; } }
            public override bool DesignTimeVisible { get; set; }
            public override UpdateRowSource UpdatedRowSource { get { return c.UpdatedRowSource; } set { c.UpdatedRowSource = value; } }
            protected override DbConnection DbConnection { get { return c.Connection; } set { c.Connection = (MySqlConnection)value; } }
            protected override DbParameterCollection DbParameterCollection { get { return c.Parameters; } }
            protected override DbTransaction DbTransaction { get { return c.Transaction; } set { c.Transaction = (MySqlTransaction)value; } }
            public override void Cancel() { c.Cancel(); }
            protected override DbParameter CreateDbParameter() { return c.CreateParameter(); }
            protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return new Reader(c.ExecuteReader(behavior), types); }
            public override int ExecuteNonQuery() { return c.ExecuteNonQuery(); }
            public override object ExecuteScalar() { return c.ExecuteScalar(); }
            public override void Prepare() { c.Prepare(); }
            protected override void Dispose(bool disposing) { if (disposing) c.Dispose(); base.Dispose(disposing); }
        }

        /// <summary>MySQL gives COUNT as Int64, comparisons and CASE as Int32 where EF expects Int32 or Boolean, etc.:
        /// each value of the first result is converted to the column's type in the command tree.</summary>
        sealed class Reader : DbDataReader
        {
            readonly DbDataReader r; Type[] types;

            public Reader(DbDataReader r, Type[] types) { this.r = r; this.types = types; }

            static object Convert(object v, Type t)
            {
                if (t == null || v is DBNull || t.IsInstanceOfType(v)) return v;
                if (t == typeof(Guid)) return v is byte[] b ? new Guid(b) : Guid.Parse(v.ToString());
                if (t == typeof(bool) && v is string s) return s != "0" && s.Length > 0;
                if (t == typeof(TimeSpan) && v is DateTime d) return d.TimeOfDay;
                if (t == typeof(byte[]) && v is string str) return System.Text.Encoding.UTF8.GetBytes(str);
                return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            }

            Type TypeOf(int i) { return types != null && i < types.Length ? types[i] : null; }
            T Get<T>(int i) { return (T)Convert(r.GetValue(i), typeof(T)); }

            public override object GetValue(int i) { return Convert(r.GetValue(i), TypeOf(i)); }
            public override bool GetBoolean(int i) { return Get<bool>(i); }
            public override byte GetByte(int i) { return Get<byte>(i); }
            public override char GetChar(int i) { return Get<char>(i); }
            public override DateTime GetDateTime(int i) { return Get<DateTime>(i); }
            public override decimal GetDecimal(int i) { return Get<decimal>(i); }
            public override double GetDouble(int i) { return Get<double>(i); }
            public override float GetFloat(int i) { return Get<float>(i); }
            public override Guid GetGuid(int i) { return Get<Guid>(i); }
            public override short GetInt16(int i) { return Get<short>(i); }
            public override int GetInt32(int i) { return Get<int>(i); }
            public override long GetInt64(int i) { return Get<long>(i); }
            public override string GetString(int i) { return Get<string>(i); }
            public override T GetFieldValue<T>(int i) { return Get<T>(i); }
            public override int GetValues(object[] values)
            {
                int n = Math.Min(values.Length, FieldCount);
                for (int i = 0; i < n; i++) values[i] = GetValue(i);
                return n;
            }
            public override Type GetFieldType(int i) { return TypeOf(i) ?? r.GetFieldType(i); }
            public override long GetBytes(int i, long o, byte[] b, int bo, int l) { return r.GetBytes(i, o, b, bo, l); }
            public override long GetChars(int i, long o, char[] b, int bo, int l) { return r.GetChars(i, o, b, bo, l); }
            public override string GetDataTypeName(int i) { return r.GetDataTypeName(i); }
            public override string GetName(int i) { return r.GetName(i); }
            public override int GetOrdinal(string name) { return r.GetOrdinal(name); }
            public override bool IsDBNull(int i) { return r.IsDBNull(i); }
            public override object this[int i] { get { return GetValue(i); } }
            public override object this[string name] { get { return GetValue(r.GetOrdinal(name)); } }
            public override int FieldCount { get { return r.FieldCount; } }
            public override int Depth { get { return r.Depth; } }
            public override bool HasRows { get { return r.HasRows; } }
            public override bool IsClosed { get { return r.IsClosed; } }
            public override int RecordsAffected { get { return r.RecordsAffected; } }
            public override bool Read() { return r.Read(); }
            public override bool NextResult() { types = null; return r.NextResult(); }
            public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
            public override void Close() { r.Close(); }
            protected override void Dispose(bool disposing) { if (disposing) r.Dispose(); base.Dispose(disposing); }
        }
    }
}
