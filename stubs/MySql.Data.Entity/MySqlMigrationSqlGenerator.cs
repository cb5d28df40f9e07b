// Stand-in for MySql.Data.Entity (EF6 provider for MySQL/MariaDB): the migration SQL generator. Written from
// EF6's MigrationSqlGenerator contract, for the operations code-first migrations produce. MySQL has no schemas
// below the database, so "dbo." and any other schema prefix is dropped from table names.
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace MySql.Data.Entity
{
    public class MySqlMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            ProviderManifest = MySqlProviderServices.Instance.GetProviderManifest(providerManifestToken);
            var result = new List<MigrationStatement>();
            foreach (var op in migrationOperations)
            {
                switch (op)
                {
                    case CreateTableOperation o: result.Add(Generate(o)); break;
                    case DropTableOperation o: result.Add(Generate(o)); break;
                    case RenameTableOperation o: result.Add(Generate(o)); break;
                    case AddColumnOperation o: result.Add(Generate(o)); break;
                    case AlterColumnOperation o: result.Add(Generate(o)); break;
                    case DropColumnOperation o: result.Add(Generate(o)); break;
                    case RenameColumnOperation o: result.Add(Generate(o)); break;
                    case AddPrimaryKeyOperation o: result.Add(Generate(o)); break;
                    case DropPrimaryKeyOperation o: result.Add(Generate(o)); break;
                    case AddForeignKeyOperation o: result.Add(Generate(o)); break;
                    case DropForeignKeyOperation o: result.Add(Generate(o)); break;
                    case CreateIndexOperation o: result.Add(Generate(o)); break;
                    case DropIndexOperation o: result.Add(Generate(o)); break;
                    case SqlOperation o: result.Add(new MigrationStatement { Sql = o.Sql, SuppressTransaction = o.SuppressTransaction }); break;
                    case HistoryOperation o: result.AddRange(o.CommandTrees.Select(t => Statement(new SqlGen(true).Generate(t, out _)))); break;
                    case AlterTableOperation _: break; // annotations only
                    default: throw new NotSupportedException("The MySQL migration generator does not support " + op.GetType().Name + ".");
                }
            }
            return result;
        }

        protected static MigrationStatement Statement(string sql) { return new MigrationStatement { Sql = sql }; }

        /// <summary>The table name without its schema ("dbo.Users" becomes `Users`).</summary>
        protected static string Table(string name) { return SqlGen.Q(name.Substring(name.LastIndexOf('.') + 1)); }

        /// <summary>A constraint or index name within MySQL's 64 characters; longer names keep a hash of the whole.</summary>
        protected static string Name(string name)
        {
            if (name.Length <= 64) return SqlGen.Q(name);
            using (var md5 = MD5.Create())
            {
                var hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(name))).Replace("-", "").Substring(0, 8);
                return SqlGen.Q(name.Substring(0, 55) + "_" + hash);
            }
        }

        static string Columns(IEnumerable<string> names) { return string.Join(", ", names.Select(SqlGen.Q)); }

        protected virtual string Column(ColumnModel c, bool addingToTable = false)
        {
            var store = c.StoreType != null ? BuildStoreTypeUsage(c.StoreType, c) : ProviderManifest.GetStoreType(c.TypeUsage);
            var type = store != null ? MySqlProviderManifest.DdlType(store) : c.StoreType;
            var sql = SqlGen.Q(c.Name) + " " + type + (c.IsNullable == false ? " NOT NULL" : " NULL");
            if (c.IsIdentity && c.ClrType != typeof(Guid)) sql += " AUTO_INCREMENT";
            if (c.DefaultValueSql != null) sql += " DEFAULT " + c.DefaultValueSql;
            else if (c.DefaultValue != null) sql += " DEFAULT " + SqlGen.Lit(c.DefaultValue);
            else if (addingToTable && c.IsNullable == false && !c.IsIdentity) sql += " DEFAULT " + SqlGen.Lit(c.ClrDefaultValue);
            return sql;
        }

        protected virtual MigrationStatement Generate(CreateTableOperation op)
        {
            var parts = op.Columns.Select(c => Column(c)).ToList();
            if (op.PrimaryKey != null) parts.Add("PRIMARY KEY (" + Columns(op.PrimaryKey.Columns) + ")");
            return Statement("CREATE TABLE " + Table(op.Name) + " (" + string.Join(", ", parts) + ") ENGINE=InnoDB");
        }

        protected virtual MigrationStatement Generate(DropTableOperation op) { return Statement("DROP TABLE " + Table(op.Name)); }

        protected virtual MigrationStatement Generate(RenameTableOperation op) { return Statement("RENAME TABLE " + Table(op.Name) + " TO " + Table(op.NewName)); }

        protected virtual MigrationStatement Generate(AddColumnOperation op) { return Statement("ALTER TABLE " + Table(op.Table) + " ADD " + Column(op.Column, true)); }

        protected virtual MigrationStatement Generate(AlterColumnOperation op) { return Statement("ALTER TABLE " + Table(op.Table) + " MODIFY " + Column(op.Column)); }

        protected virtual MigrationStatement Generate(DropColumnOperation op) { return Statement("ALTER TABLE " + Table(op.Table) + " DROP COLUMN " + SqlGen.Q(op.Name)); }

        protected virtual MigrationStatement Generate(RenameColumnOperation op)
        {
            return Statement("ALTER TABLE " + Table(op.Table) + " RENAME COLUMN " + SqlGen.Q(op.Name) + " TO " + SqlGen.Q(op.NewName));
        }

        protected virtual MigrationStatement Generate(AddPrimaryKeyOperation op) { return Statement("ALTER TABLE " + Table(op.Table) + " ADD PRIMARY KEY (" + Columns(op.Columns) + ")"); }

        protected virtual MigrationStatement Generate(DropPrimaryKeyOperation op) { return Statement("ALTER TABLE " + Table(op.Table) + " DROP PRIMARY KEY"); }

        protected virtual MigrationStatement Generate(AddForeignKeyOperation op)
        {
            return Statement("ALTER TABLE " + Table(op.DependentTable) + " ADD CONSTRAINT " + Name(op.Name) + " FOREIGN KEY (" + Columns(op.DependentColumns) + ") REFERENCES "
                + Table(op.PrincipalTable) + " (" + Columns(op.PrincipalColumns) + ")" + (op.CascadeDelete ? " ON DELETE CASCADE" : ""));
        }

        protected virtual MigrationStatement Generate(DropForeignKeyOperation op)
        {
            return Statement("ALTER TABLE " + Table(op.DependentTable) + " DROP FOREIGN KEY " + Name(op.Name));
        }

        protected virtual MigrationStatement Generate(CreateIndexOperation op)
        {
            return Statement("CREATE " + (op.IsUnique ? "UNIQUE " : "") + "INDEX " + Name(op.Name) + " ON " + Table(op.Table) + " (" + Columns(op.Columns) + ")");
        }

        protected virtual MigrationStatement Generate(DropIndexOperation op) { return Statement("DROP INDEX " + Name(op.Name) + " ON " + Table(op.Table)); }
    }
}
