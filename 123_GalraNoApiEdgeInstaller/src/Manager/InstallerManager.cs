/*
 * Drives the whole interactive install in a fixed order. It checks prerequisites, gathers
 * connection strings and the service name, and updates the service's config file before saving it.
 * It then records install options in the main database and finally registers the service. Each
 * step that fails writes an error (or has already written one) and returns, so no later step runs.
 * Steps that already succeeded are not undone, so a failure after the save leaves the edited
 * config file on disk. When the first argument is "-u", Start does nothing at all.
 */
using GalraNo.Api.Edge.Installer.Engine;
using GalraNo.Api.Edge.Installer.Logger;
using System;
using System.IO;
using System.Xml;


namespace GalraNo.Api.Edge.Installer.Manager
{
	public class InstallerManager : IInstallerManager
	{
		private readonly ILogger m_Logger;
		private readonly IInstallerEngine m_InstallerEngine;
		private readonly IDatabaseConnectionStringEngine m_DatabaseConnectionStringEngine;
		private readonly IConfigurationEngine m_ConfigurationEngine;
		private readonly IDatabaseOperationEngine m_DatabaseOperationEngine;
		private readonly IConsoleWriter m_ConsoleWriter;

		public InstallerManager(ILogger logger, IInstallerEngine installerEngine, IDatabaseConnectionStringEngine databaseConnectionStringEngine, IConfigurationEngine configurationEngine, IDatabaseOperationEngine databaseOperationEngine, IConsoleWriter consoleWriter)
		{
			m_Logger = logger;
			m_InstallerEngine = installerEngine;
			m_DatabaseConnectionStringEngine = databaseConnectionStringEngine;
			m_ConfigurationEngine = configurationEngine;
			m_DatabaseOperationEngine = databaseOperationEngine;
			m_ConsoleWriter = consoleWriter;
		}


		public void Start(string[] args)
		{
			if (m_InstallerEngine.IsBeingInstalled(args))
			{
				Console.WriteLine("Welcome to the Edge Api Installer.\n" +
					"Please answer the questions below or simply hit enter to accept the default values.\n");

				Console.WriteLine("Checking Prerequisites...\n\n");

				// validate pre-reqs installed
				var msmqInstalled = m_InstallerEngine.ValidatePreRequisites("MSMQ");
				var npsInstalled = m_InstallerEngine.ValidatePreRequisites("NetTcpPortSharing");
				if (!msmqInstalled || !npsInstalled)
				{
					var succeeded = m_InstallerEngine.ContinueWithoutPreRequisites();
					if (!succeeded) return;
				}

				// gather information
				var connectionString = m_DatabaseConnectionStringEngine.CreateDatabaseConnectionString();
				// This is an empty string when the user says audit is not installed, and it is
				// still written below as the "Audit" entry with an empty value.
				var auditConnectionString = m_DatabaseConnectionStringEngine.CreateAuditDatabaseConnectionString();
				var serviceName = m_DatabaseConnectionStringEngine.GetServiceName();

				Console.WriteLine("Thank you, please wait while we complete the installation.\n\n");

				Console.WriteLine("Installing...");

				// perform install
				var path = "GalraNo.Api.Edge.Host.Service.exe.config";
				if (!File.Exists(path))
				{
					m_ConsoleWriter.WriteError("Unable to locate the service configuration file.  The installer must be run from the same location the service is located.");
					return;
				}

				var doc = new XmlDocument();
				// The stream is opened read-only and closed before Save, so the file is not held
				// open when it is overwritten.
				using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					doc.Load(stream);
				}

				if (!m_ConfigurationEngine.SetConnectionString(doc, "Main", connectionString))
				{
					m_ConsoleWriter.WriteError("Unable to set galrano connection string in the configuration file.");
					return;
				}

				if (!m_ConfigurationEngine.SetConnectionString(doc, "Audit", auditConnectionString))
				{
					m_ConsoleWriter.WriteError("Unable to set advanced audit connection string in the configuration file.");
					return;
				}

				// string.Format turns a null service name into an empty string rather than passing
				// null.
				if (!m_ConfigurationEngine.SetAppSetting(doc, "HostName", string.Format("{0}", serviceName)))
				{
					m_ConsoleWriter.WriteError("Unable to update settings in the configuration file.");
					return;
				}

				try
				{
					doc.Save(path);
				}
				catch (Exception e)
				{
					m_Logger.Info(e.Message);
					m_ConsoleWriter.WriteError("Unable to save the configuration file.");
					return;
				}

				// Only the main connection string is used for the database options. The date is
				// written as month and day without leading zeros, a four-digit year and 24-hour
				// time.
				if (!m_DatabaseOperationEngine.UpdateConfigurationOptions(connectionString, "API", "EDGE", "INSTALLED DATE", DateTime.Now.ToString("M/d/yyyy HH:mm:ss")))
				{
					m_ConsoleWriter.WriteError("Unable to update the database configuration options for the install.");
					return;
				}
				// The stored URL is built from this machine's name, port 888 and the service name,
				// so a service name containing spaces goes into the URL as typed.
				if (!m_DatabaseOperationEngine.UpdateConfigurationOptions(connectionString, "API", "URL", "URL", string.Format("http://{0}:888/{1}", Environment.MachineName, serviceName)))
				{
					m_ConsoleWriter.WriteError("Unable to update the database configuration options for the install.");
					return;
				}

				// InstallService prints its own error, so a failure here just ends the run without
				// a message.
				if (!m_InstallerEngine.InstallService())
				{
					return;
				}

				Console.WriteLine("\n\n");
				Console.WriteLine("Installation completed.");
			}
		}
	}
}
