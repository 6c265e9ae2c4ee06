// Stand-in for SQL Server: a connection to the SQLite file named by "Data Source". A new database
// is created from the schema script (the "Schema" key, or sql/schema.sql in the application
// folder) on first open.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace GalraNo.Stubs.SqlServer
{
    public sealed class SqlServerConnection : DbConnection
    {
        private readonly SqliteConnection _inner = new SqliteConnection();
        private string _connectionString;

        static SqlServerConnection()
        {
            SqlServerFunctions.Register();
        }

        internal SqliteConnection Inner
        {
            get { return _inner; }
        }

        /// <summary>
        /// The schema's scalar functions by name: their parameters (comma separated) and body.
        /// </summary>
        internal Dictionary<string, string[]> Functions { get; private set; }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        public override string Database
        {
            get { return _inner.Database; }
        }

        public override string DataSource
        {
            get { return Setting("Data Source"); }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public override void Open()
        {
            _inner.ConnectionString = "Data Source=" + DataSource + ";Version=3;BinaryGUID=False";
            _inner.Open();
            if (Scalar("SELECT COUNT(*) FROM sqlite_master WHERE name = 'standin_procedures'") == 0)
            {
                string schema = Setting("Schema");
                if (schema.Length == 0)
                    schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "schema.sql");
                SqlServerDialect.LoadSchema(_inner, File.ReadAllText(schema));
            }
            SqlServerDialect.CreateSystemViews(_inner);
            Functions = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            using (var command = new SqliteCommand("SELECT name, parameters, body FROM standin_functions", _inner))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    Functions[reader.GetString(0)] = new[] { reader.GetString(1), reader.GetString(2) };
            }
        }

        public override void Close()
        {
            _inner.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return _inner.BeginTransaction();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerCommand { Connection = this };
        }

        private long Scalar(string sql)
        {
            using (var command = new SqliteCommand(sql, _inner))
                return Convert.ToInt64(command.ExecuteScalar());
        }

        private string Setting(string key)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = _connectionString };
            object value;
            return builder.TryGetValue(key, out value) ? Convert.ToString(value) : string.Empty;
        }
    }
}
