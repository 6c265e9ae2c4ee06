/*
 * Asks on the console for the database server, database, user and password, and tests each set of
 * answers before accepting it. Every answer comes from GetAnswer, where an empty reply accepts the
 * default shown in brackets. A candidate is accepted only if GetValidConnectionString can open a
 * SQL Server connection and query a version table. Otherwise the user is asked again, with no
 * limit on retries. The audit string is gathered only when the user confirms that the audit
 * feature is installed.
 */
using System;
using System.Data.SqlClient;
using GalraNo.Api.Edge.Installer.Logger;

namespace GalraNo.Api.Edge.Installer.Engine
{
	public class DatabaseConnectionStringEngine : IDatabaseConnectionStringEngine

	{
		private readonly ILogger m_Logger;
		private readonly IConsoleWriter m_ConsoleWriter;

		public string DatabaseServer { get; set; }

		public string DatabaseName { get; set; }

		public DatabaseConnectionStringEngine(ILogger logger, IConsoleWriter consoleWriter)
		{
			m_Logger = logger;
			m_ConsoleWriter = consoleWriter;
		}

		public string GetServiceName()
		{
			return GetAnswer("Please enter the name for this service.", "GalraNo.Api.Edge");
		}

		public string CreateDatabaseConnectionString()
		{
			string connectionString;

			// Only a connection that succeeds ends this loop, so bad details keep the user here
			// until they are corrected or the process is stopped.
			while (true)
			{
				var server = GetAnswer("\n\nPlease enter the GalraNo Database Server Name", "localhost");
				var database = GetAnswer("Please enter the GalraNo Database Name", "NGDemo");
				var username = GetAnswer("Please enter the GalraNo Database User Name", "sa");
				var password = GetAnswer("Please enter the GalraNo Database Password", "");
				connectionString = GetValidConnectionString(server, database, username, password);

				if (connectionString != null) break;

				m_ConsoleWriter.WriteError("GalraNo database connection information is invalid.  Please try again...");
			}

			return connectionString;
		}

		public string CreateAuditDatabaseConnectionString()
		{
			var isInstalled = GetAnswer("Is Advanced Audit Installed?", "Y");
			// The check ignores case and the default is "Y", so a blank reply also takes this
			// branch. Any answer other than y skips it.
			if (!string.IsNullOrWhiteSpace(isInstalled) && isInstalled.ToLower() == "y")
			{
				string connectionString;

				while (true)
				{
					var server = GetAnswer("Please enter the Advanced Audit Database Server Name", "localhost");
					var database = GetAnswer("Please enter the Advanced Audit Database Name", "NGAuditProd");
					var username = GetAnswer("Please enter the Advanced Audit Database User Name", "sa");
					var password = GetAnswer("Please enter the Advanced Audit Database Password", "");
					connectionString = GetValidConnectionString(server, database, username, password);

					if (connectionString != null) break;

					m_ConsoleWriter.WriteError("Audit database connection information is invalid.  Please try again...");
				}

				return connectionString;
			}
			// The empty string is the "not installed" result, and callers receive it as a normal
			// connection string.
			return string.Empty;
		}

		/// <summary>
		/// A reply that is null (end of input), empty or only whitespace gives the default. Any
		/// other reply is trimmed, so " db01 " becomes "db01".
		/// </summary>
		private static string GetAnswer(string question, string defaultValue)
		{
			Console.WriteLine(question);
			Console.Write(string.Format("({0}) :", defaultValue));
			var answer = Console.ReadLine();
			if (!string.IsNullOrWhiteSpace(answer))
			{
				return answer.Trim();
			}
			return defaultValue;
		}

		private string GetValidConnectionString(string server, string database, string username, string password)
		{
			var cs = new SqlConnectionStringBuilder
			{
				DataSource = server,
				InitialCatalog = database,
				UserID = username,
				Password = password,
			};
			// The returned string is captured before ConnectTimeout is set. This way the 2-second
			// timeout applies only to this test connection and is not part of the stored value.
			var valid = cs.ConnectionString;

			try
			{
				cs.ConnectTimeout = 2;
				using (var connection = new SqlConnection(cs.ConnectionString))
				{
					using (var command = new SqlCommand("SELECT TOP 1 version FROM version", connection))
					{
						connection.Open();
						// The query is run so that a server lacking the version table (a wrong
						// database) throws, and those details get rejected.
						command.ExecuteNonQuery();

						return valid;
					}
				}
			}
			catch (Exception e)
			{
				m_Logger.Info(e.Message);
				// Null tells the calling loop to report an error and ask again.
				return null;
			}
		}
	}
}
