using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using GalraNo.Core;

namespace GalraNo.Data
{
    /// <summary>
    /// One connection to a database, opened on first use and closed on Dispose. Statements run in
    /// the client's smart transaction while one is open; an open transaction that was not committed
    /// is rolled back on Dispose.
    /// </summary>
    public class DatabaseClient : IDisposable
    {
        private DbConnection _connection;
        private DbTransaction _transaction;
        private TimeZoneDbHelper _timeZoneDbHelper;

        /// <summary>
        /// Opens the process's main database, the connection string named "Main" in its
        /// configuration.
        /// </summary>
        public DatabaseClient(InstanceMgr processInstance)
            : this(processInstance, DatabaseDriver.SqlClient, ConfigurationManager.ConnectionStrings["Main"].ConnectionString)
        {
        }

        /// <summary>
        /// Opens another SQL Server database by its data source name and login.
        /// </summary>
        public DatabaseClient(InstanceMgr processInstance, string dsn, string userId, string password)
            : this(processInstance, DatabaseDriver.SqlClient, "Data Source=" + dsn + ";User ID=" + userId + ";Password=" + password)
        {
        }

        public DatabaseClient(InstanceMgr processInstance, DatabaseDriver driver, string connectionString)
        {
            ProcessInstance = processInstance;
            DBDriver = new DBDriver(driver);
            ConnectionString = connectionString;
        }

        public InstanceMgr ProcessInstance { get; private set; }

        public DBDriver DBDriver { get; private set; }

        public string ConnectionString { get; private set; }

        public DatabaseType DBType
        {
            get { return DatabaseType.SqlServer; }
        }

        public TimeZoneDbHelper TimeZoneDbHelper
        {
            get { return _timeZoneDbHelper ?? (_timeZoneDbHelper = new TimeZoneDbHelper(this)); }
        }

        private DbConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    DbConnection connection = DbProviderFactories.GetFactory(ProviderName).CreateConnection();
                    connection.ConnectionString = ConnectionString;
                    connection.Open();
                    _connection = connection;
                }
                return _connection;
            }
        }

        /// <summary>
        /// The provider of the process's configured connection string that this one is, when it
        /// names one (providerName); else the driver's own.
        /// </summary>
        private string ProviderName
        {
            get
            {
                return ConfigurationManager.ConnectionStrings.Cast<ConnectionStringSettings>()
                    .Where(c => c.ConnectionString == ConnectionString && !string.IsNullOrEmpty(c.ProviderName))
                    .Select(c => c.ProviderName).FirstOrDefault() ?? DBDriver.InvariantName;
            }
        }

        public int ExecuteNonQuery(string sql, params SmartParam[] parameters)
        {
            using (DBCommand command = CreateDBCommand(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row as a number; 0 when there is no row or it is null.
        /// </summary>
        public decimal ExecuteScalar(string sql, params SmartParam[] parameters)
        {
            object value = ExecuteSmartValue(sql, parameters).Value;
            return value == null || value is DBNull ? 0 : Convert.ToDecimal(value);
        }

        /// <summary>
        /// The first column of the first row; a null value when there is no row.
        /// </summary>
        public SmartValue ExecuteSmartValue(string sql, params SmartParam[] parameters)
        {
            using (DBCommand command = CreateDBCommand(sql, parameters))
            {
                return new SmartValue(command.ExecuteScalar());
            }
        }

        public int ExecuteStoredProcedure(string procedureName, params SmartParam[] parameters)
        {
            using (DBCommand command = CreateDBCommand(procedureName, parameters))
            {
                command.CommandType = CommandType.StoredProcedure;
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A command text with no white space is the name of a stored procedure; anything else is a
        /// statement.
        /// </summary>
        public DBCommand CreateDBCommand(string sql, params SmartParam[] parameters)
        {
            parameters = parameters ?? new SmartParam[0];
            DbCommand command = Connection.CreateCommand();
            command.Transaction = _transaction;
            command.CommandType = Regex.IsMatch(sql.Trim(), @"\s") ? CommandType.Text : CommandType.StoredProcedure;
            foreach (SmartParam parameter in parameters)
            {
                string name = "@" + parameter.Name.TrimStart('@').Trim('#');
                if (!parameter.Name.StartsWith("@"))
                    sql = Regex.Replace(sql, @"(?<![\w@#])" + Regex.Escape(parameter.Name) + @"(?![\w#])", name);
                DbParameter dbParameter = command.CreateParameter();
                dbParameter.ParameterName = name;
                dbParameter.Direction = parameter.Direction;
                if (parameter.DbType.HasValue)
                    dbParameter.DbType = parameter.DbType.Value;
                dbParameter.Value = parameter.Value.IsNull ? DBNull.Value : parameter.Value.Value;
                command.Parameters.Add(dbParameter);
            }
            command.CommandText = sql.Trim();
            return new DBCommand(command, parameters);
        }

        internal static void ReadOutputs(DbCommand command, SmartParam[] parameters)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].Direction != ParameterDirection.Input)
                    parameters[i].Value = new SmartValue(command.Parameters[i].Value);
            }
        }

        public void BeginSmartTransaction()
        {
            _transaction = Connection.BeginTransaction();
        }

        public void CommitSmartTransaction()
        {
            _transaction.Commit();
            _transaction = null;
        }

        public void RollbackSmartTransaction()
        {
            _transaction.Rollback();
            _transaction = null;
        }

        public void Dispose()
        {
            if (_transaction != null)
                RollbackSmartTransaction();
            if (_connection != null)
                _connection.Dispose();
            _connection = null;
        }
    }
}
