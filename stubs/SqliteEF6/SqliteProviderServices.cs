// Stand-in: an Entity Framework 6 provider for SQLite over Mono's Mono.Data.Sqlite, in place of the
// SQL Server provider the project was written for (no EF6 provider for a database that runs here is
// served). The SQL of queries and of insert, update and delete is written by the served package
// System.Data.SQLite.EF6; this class runs it through Mono.Data.Sqlite, and keeps the database file.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.Entity.Migrations.Sql;
using System.IO;
using Mono.Data.Sqlite;

namespace SqliteEF6
{
    public sealed class SqliteProviderServices : DbProviderServices
    {
        public static readonly SqliteProviderServices Instance = new SqliteProviderServices();

        static readonly DbProviderServices generator = (DbProviderServices)((IServiceProvider)System.Data.SQLite.EF6.SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        SqliteProviderServices()
        {
            AddDependencyResolver(new SingletonDependencyResolver<Func<MigrationSqlGenerator>>(() => new SqliteMigrationSqlGenerator(), "Mono.Data.Sqlite"));
            DbInterception.Add(new ForeignKeys());
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "ISO8601";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return generator.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand generated = generator.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            // last_rows_affected() is a function of System.Data.SQLite's own; SQLite's changes() is the same.
            var command = new SqliteCommand(generated.CommandText.Replace("last_rows_affected()", "changes()"));
            foreach (DbParameter parameter in generated.Parameters)
                command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.DbType) { Direction = parameter.Direction, IsNullable = parameter.IsNullable, Value = parameter.Value });
            return CreateCommandDefinition(new Command(command));
        }

        /// <summary>
        /// The database file named by the connection's Data Source, with |DataDirectory| resolved.
        /// </summary>
        static string DatabaseFile(DbConnection connection)
        {
            const string macro = "|DataDirectory|";
            var source = (string)new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString }["Data Source"];
            if (!source.StartsWith(macro))
                return source;
            var folder = (string)AppDomain.CurrentDomain.GetData("DataDirectory") ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(folder, source.Substring(macro.Length).TrimStart('/', '\\'));
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // In this stub a database exists when its file exists, so any file at that path
            // counts. SQL Server's EF6 provider asks the server about the database instead.
            return File.Exists(DatabaseFile(connection));
        }

        // The tables come from the migration SQL generator, which Database.Create uses once it is registered.
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // This stub makes only an empty file and ignores commandTimeout and
            // storeItemCollection, whereas SQL Server's EF6 provider creates the database on the
            // server.
            File.Create(DatabaseFile(connection)).Dispose();
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // This stub only deletes the file and ignores commandTimeout, whereas SQL Server's EF6
            // provider drops the database on the server.
            File.Delete(DatabaseFile(connection));
        }
    }

    /// <summary>
    /// Entity Framework sets a command's transaction before its connection, which SqliteCommand
    /// refuses for a null transaction; this wrapper hands the rest on unchanged.
    /// </summary>
    sealed class Command : DbCommand, ICloneable
    {
        readonly SqliteCommand command;

        public Command(SqliteCommand command) { this.command = command; }

        public object Clone() => new Command((SqliteCommand)command.Clone());
        public override string CommandText { get => command.CommandText; set => command.CommandText = value; }
        public override int CommandTimeout { get => command.CommandTimeout; set => command.CommandTimeout = value; }
        public override CommandType CommandType { get => command.CommandType; set => command.CommandType = value; }
        public override UpdateRowSource UpdatedRowSource { get => command.UpdatedRowSource; set => command.UpdatedRowSource = value; }
        public override bool DesignTimeVisible { get => command.DesignTimeVisible; set => command.DesignTimeVisible = value; }
        protected override DbConnection DbConnection { get => command.Connection; set => command.Connection = (SqliteConnection)value; }
        protected override DbParameterCollection DbParameterCollection => command.Parameters;
        protected override DbTransaction DbTransaction
        {
            get => command.Transaction;
            set { if (value != null || command.Connection != null) command.Transaction = (SqliteTransaction)value; }
        }
        public override void Cancel() => command.Cancel();
        protected override DbParameter CreateDbParameter() => command.CreateParameter();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => command.ExecuteReader(behavior);
        public override int ExecuteNonQuery() => command.ExecuteNonQuery();
        public override object ExecuteScalar() => command.ExecuteScalar();
        public override void Prepare() => command.Prepare();
        protected override void Dispose(bool disposing) { command.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>
    /// SQLite leaves foreign keys off on each connection it opens, and cannot turn them on inside a
    /// transaction, so they are turned on as Entity Framework opens a connection.
    /// </summary>
    sealed class ForeignKeys : IDbConnectionInterceptor
    {
        public void Opened(DbConnection connection, DbConnectionInterceptionContext interceptionContext)
        {
            if (connection is SqliteConnection && connection.State == ConnectionState.Open)
                new SqliteCommand("PRAGMA foreign_keys = ON", (SqliteConnection)connection).ExecuteNonQuery();
        }

        public void BeganTransaction(DbConnection connection, BeginTransactionInterceptionContext interceptionContext) { }
        public void BeginningTransaction(DbConnection connection, BeginTransactionInterceptionContext interceptionContext) { }
        public void Closed(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
        public void Closing(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
        public void ConnectionStringGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void ConnectionStringGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void ConnectionStringSet(DbConnection connection, DbConnectionPropertyInterceptionContext<string> interceptionContext) { }
        public void ConnectionStringSetting(DbConnection connection, DbConnectionPropertyInterceptionContext<string> interceptionContext) { }
        public void ConnectionTimeoutGetting(DbConnection connection, DbConnectionInterceptionContext<int> interceptionContext) { }
        public void ConnectionTimeoutGot(DbConnection connection, DbConnectionInterceptionContext<int> interceptionContext) { }
        public void DatabaseGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void DatabaseGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void DataSourceGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void DataSourceGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void Disposed(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
        public void Disposing(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
        public void EnlistedTransaction(DbConnection connection, EnlistTransactionInterceptionContext interceptionContext) { }
        public void EnlistingTransaction(DbConnection connection, EnlistTransactionInterceptionContext interceptionContext) { }
        public void Opening(DbConnection connection, DbConnectionInterceptionContext interceptionContext) { }
        public void ServerVersionGetting(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void ServerVersionGot(DbConnection connection, DbConnectionInterceptionContext<string> interceptionContext) { }
        public void StateGetting(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> interceptionContext) { }
        public void StateGot(DbConnection connection, DbConnectionInterceptionContext<ConnectionState> interceptionContext) { }
    }
}
