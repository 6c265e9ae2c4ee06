using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

namespace GalraNo.ServiceManager.Plugin.Framework.SQLDiscovery
{
    /// <summary>
    /// Lists the SQL Server instances on the network and the databases of one of them, for the
    /// plugins' database pick lists.
    /// </summary>
    public static class SQLServerDiscovery
    {
        /// <summary>Each instance as "server" or "server\instance".</summary>
        public static IEnumerable<string> DatabaseServers()
        {
            List<string> servers = new List<string>();
            DataTable table = SqlDataSourceEnumerator.Instance.GetDataSources();
            foreach (DataRow row in table.Rows)
            {
                string instance = row["InstanceName"] as string;
                servers.Add(String.IsNullOrEmpty(instance) ? (string)row["ServerName"] : row["ServerName"] + "\\" + instance);
            }
            return servers;
        }

        public static IEnumerable<string> Databases(string serverName, string userName, string password)
        {
            List<string> databases = new List<string>();
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = serverName, UserID = userName, Password = password, InitialCatalog = "master" };
            using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
            using (SqlCommand command = new SqlCommand("SELECT name FROM sys.databases ORDER BY name", connection))
            {
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        databases.Add(reader.GetString(0));
            }
            return databases;
        }
    }
}
