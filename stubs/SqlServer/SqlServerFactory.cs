// Stand-in for SQL Server (the System.Data.SqlClient provider): an ADO.NET provider factory whose
// connections run the SQL Server dialect on a SQLite database file through Mono.Data.Sqlite.
// A process selects it by registering it for the invariant name System.Data.SqlClient in its
// configuration (system.data/DbProviderFactories).
using System.Data.Common;

namespace GalraNo.Stubs.SqlServer
{
    public sealed class SqlServerFactory : DbProviderFactory
    {
        public static readonly SqlServerFactory Instance = new SqlServerFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlServerConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqlServerCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new SqlServerParameter();
        }
    }
}
