namespace GalraNo.Data
{
    /// <summary>
    /// The ADO.NET driver a DatabaseClient opens its connection with.
    /// </summary>
    public enum DatabaseDriver
    {
        SqlClient
    }

    /// <summary>
    /// The database product behind a client, for the SQL that differs between products.
    /// </summary>
    public enum DatabaseType
    {
        SqlServer
    }

    /// <summary>
    /// A client's driver, as the client was opened with it.
    /// </summary>
    public class DBDriver
    {
        public DBDriver(DatabaseDriver driverType)
        {
            DBDriverType = driverType;
        }

        public DatabaseDriver DBDriverType { get; private set; }

        /// <summary>
        /// The ADO.NET provider invariant name of the driver.
        /// </summary>
        public string InvariantName
        {
            get { return "System.Data.SqlClient"; }
        }
    }
}
