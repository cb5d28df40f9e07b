/*
 * Subclasses the MySQL migration SQL generator to strip the schema prefix from table names in
 * foreign-key add and drop operations before the base class builds the statement.
 */
using MySql.Data.Entity;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;

namespace Lorviren.Cloud.Web.Server.Migrations
{
    public class FixedMySqlMigrationSqlGenerator : MySqlMigrationSqlGenerator
    {
        //override to fix dbo. prefix problem with FK's (owner,name) format required for foreign keys on MySql
        protected override MigrationStatement Generate(AddForeignKeyOperation op)
        {
            op.PrincipalTable = TrimSchema(op.PrincipalTable);
            op.DependentTable = TrimSchema(op.DependentTable);

            var baseResult = base.Generate(op);

            return baseResult;
        }

        protected override MigrationStatement Generate(DropForeignKeyOperation op)
        {
            op.PrincipalTable = TrimSchema(op.PrincipalTable);
            op.DependentTable = TrimSchema(op.DependentTable);

            var baseResult = base.Generate(op);

            return baseResult;
        }

        /// <summary>
        /// Removes every "dbo." occurrence, not only a leading one, so "dbo.Users" becomes "Users".
        /// </summary>
        private string TrimSchema(string table)
        {
            return table.Replace("dbo.", "");
        }
    }
}
