// Stand-in: the SQLite migration SQL generator of the EF6 provider in this folder, used by
// Database.Create and by migrations. It writes only the operations this project's models need.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;

namespace SqliteEF6
{
    public class SqliteMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            ProviderManifest = SqliteProviderServices.Instance.GetProviderManifest(providerManifestToken);
            var operations = migrationOperations.ToList();
            var statements = new List<string>();
            foreach (var operation in operations)
            {
                // Only table creation, index creation and history inserts give SQL in this stub,
                // with foreign keys folded into their table. Any other operation, such as dropping
                // a table or adding a column, throws NotSupportedException, whereas EF6's SQL
                // Server generator writes SQL for those operations.
                if (operation is CreateTableOperation createTable)
                    statements.Add(CreateTable(createTable, operations.OfType<AddForeignKeyOperation>().Where(fk => fk.DependentTable == createTable.Name)));
                else if (operation is CreateIndexOperation index)
                    // Index names are global in SQLite, so the table's name goes in front.
                    statements.Add(string.Format("CREATE {0}INDEX {1} ON {2} ({3})", index.IsUnique ? "UNIQUE " : "",
                        Quote(Name(index.Table) + "_" + index.Name), Quote(Name(index.Table)), string.Join(", ", index.Columns.Select(Quote))));
                else if (operation is HistoryOperation history)
                    statements.AddRange(history.CommandTrees.Cast<DbInsertCommandTree>().Select(Insert));
                else if (!(operation is AddForeignKeyOperation))
                    throw new NotSupportedException(operation.GetType().Name);
            }
            return statements.Select(sql => new MigrationStatement { Sql = sql });
        }

        // SQLite cannot add a foreign key to a table later, so they are declared here.
        string CreateTable(CreateTableOperation table, IEnumerable<AddForeignKeyOperation> foreignKeys)
        {
            var lines = table.Columns.Select(column => Quote(column.Name) + " " + (column.IsIdentity ? "integer PRIMARY KEY AUTOINCREMENT"
                : (column.StoreType ?? ProviderManifest.GetStoreType(column.TypeUsage).EdmType.Name) + (column.IsNullable == false ? " NOT NULL" : ""))).ToList();
            if (!table.Columns.Any(column => column.IsIdentity))
                lines.Add("PRIMARY KEY (" + string.Join(", ", table.PrimaryKey.Columns.Select(Quote)) + ")");
            lines.AddRange(foreignKeys.Select(fk => string.Format("FOREIGN KEY ({0}) REFERENCES {1} ({2}){3}", string.Join(", ", fk.DependentColumns.Select(Quote)),
                Quote(Name(fk.PrincipalTable)), string.Join(", ", fk.PrincipalColumns.Select(Quote)), fk.CascadeDelete ? " ON DELETE CASCADE" : "")));
            return "CREATE TABLE " + Quote(Name(table.Name)) + " (" + string.Join(", ", lines) + ")";
        }

        static string Insert(DbInsertCommandTree insert)
        {
            var clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
            return string.Format("INSERT INTO {0} ({1}) VALUES ({2})", Quote(((DbScanExpression)insert.Target.Expression).Target.Table),
                string.Join(", ", clauses.Select(clause => Quote(((DbPropertyExpression)clause.Property).Property.Name))),
                string.Join(", ", clauses.Select(clause => Literal(((DbConstantExpression)clause.Value).Value))));
        }

        static string Literal(object value)
        {
            var bytes = value as byte[];
            if (bytes != null)
                return "X'" + BitConverter.ToString(bytes).Replace("-", "") + "'";
            var text = value as string;
            return text != null ? "'" + text.Replace("'", "''") + "'" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        // Tables are named without the schema ("dbo.Companies" is Companies), as the queries name them.
        static string Name(string table)
        {
            return table.Split('.').Last();
        }

        static string Quote(string name)
        {
            return "[" + name + "]";
        }
    }
}
