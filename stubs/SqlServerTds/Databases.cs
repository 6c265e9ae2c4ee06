// Stand-in for SQL Server's databases: the database NAME is the SQL Server stand-in's database file
// NAME.db in the data folder; a name with no file is no database, unless it is being created.
using System.Data.Common;
using System.IO;
using GalraNo.Stubs.SqlServer;

namespace SqlServerTds
{
	public static class Databases
	{
		/// <summary>
		/// A new database gets the schema, as the SQL Server stand-in creates it.
		/// </summary>
		public static DbConnection Open(string folder, string name, bool create = false)
		{
			var path = Path.Combine(folder, name + ".db");
			if (!create && !File.Exists(path)) return null;
			var connection = SqlServerFactory.Instance.CreateConnection();
			connection.ConnectionString = "Data Source=" + path;
			connection.Open();
			return connection;
		}
	}
}
