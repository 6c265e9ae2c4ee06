/*
 * Writes one option row into the database's configuration_options table, keyed by application
 * name, instance name and key name. The upsert first deletes any matching rows and then inserts a
 * fresh one, over a single connection opened from the given connection string. Any exception is
 * logged and reported as false. Both statements use parameters, so the values are never spliced
 * into the SQL text.
 */
using System;
using System.Data.SqlClient;
using GalraNo.Api.Edge.Installer.Logger;

namespace GalraNo.Api.Edge.Installer.Engine
{
	public class DatabaseOperationEngine : IDatabaseOperationEngine
	{
		private readonly ILogger m_Logger;

		public DatabaseOperationEngine(ILogger logger)
		{
			m_Logger = logger;
		}

		/// <summary>
		/// The delete and the insert are separate statements without a transaction. If the insert
		/// fails, false is returned after the delete has already run.
		/// </summary>
		public bool UpdateConfigurationOptions(string connectionString, string appName, string instanceName, string keyName, string optionValue)
		{
			try
			{
				using (var connection = new SqlConnection(connectionString))
				{
					connection.Open();

					using (var command = new SqlCommand("DELETE FROM configuration_options WHERE app_name = @appName AND instance_name = @instanceName AND key_name = @keyName", connection))
					{
						command.Parameters.AddWithValue("@appName", appName);
						command.Parameters.AddWithValue("@instanceName", instanceName);
						command.Parameters.AddWithValue("@keyName", keyName);
						command.ExecuteNonQuery();
					}

					// created_by and modified_by are always 0. The two timestamps come from
					// separate local DateTime.Now calls, so they can differ slightly.
					using (var command = new SqlCommand("INSERT INTO configuration_options (app_name, instance_name, key_name, option_value, created_by, modified_by, create_timestamp, modify_timestamp) VALUES (@appName, @instanceName, @keyName, @optionValue, 0, 0, @createdOn, @modifiedOn)", connection))
					{
						command.Parameters.AddWithValue("@appName", appName);
						command.Parameters.AddWithValue("@instanceName", instanceName);
						command.Parameters.AddWithValue("@keyName", keyName);
						command.Parameters.AddWithValue("@optionValue", optionValue);
						command.Parameters.AddWithValue("@createdOn", DateTime.Now);
						command.Parameters.AddWithValue("@modifiedOn", DateTime.Now);
						command.ExecuteNonQuery();
					}
				}
				return true;
			}
			catch (Exception e)
			{
				m_Logger.Info(e.Message);
				return false;
			}

		}
	}
}
