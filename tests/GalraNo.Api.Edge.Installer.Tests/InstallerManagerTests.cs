using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;

using GalraNo.Api.Edge.Installer.Engine;
using GalraNo.Api.Edge.Installer.Logger;
using GalraNo.Api.Edge.Installer.Manager;
using GalraNo.Api.Edge.Installer.Startup;

using SqlServerTds;

using StructureMap;

using Xunit;

namespace GalraNo.Api.Edge.Installer.Tests
{
	public class InstallerManagerTests
	{
		[Fact]
		public void Start_RefusesAWrongDatabaseThenInstallsTheService()
		{
			// the SQL Server stand-in, reached over TDS on a free port of this machine
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop();
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			Databases.Open(folder, "NGDemo", true).Dispose();
			new TdsServer(port, name => Databases.Open(folder, name)).Start();

			// the service exe and its config, beside the installer as it expects
			foreach (var file in new[] { "GalraNo.Api.Edge.Host.Service.exe", "GalraNo.Api.Edge.Host.Service.exe.config" })
			{
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
			}
			var server = string.Format("127.0.0.1,{0}", port);
			var output = new StringWriter();
			var directory = Environment.CurrentDirectory;
			try
			{
				Environment.CurrentDirectory = folder;
				Console.SetIn(new StringReader(string.Join("\n", server, "NoSuchDb", "", "", server, "", "", "", "n", "Edge.Test", "")));
				Console.SetOut(output);
				Container.For<Bootstrap>().GetInstance<InstallerManager>().Start(new string[0]);
			}
			finally
			{
				Environment.CurrentDirectory = directory;
				Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
			}

			Assert.Contains("GalraNo database connection information is invalid.", output.ToString());
			Assert.EndsWith("Installation completed.", output.ToString().Trim());
			var config = new XmlDocument();
			config.Load(Path.Combine(folder, "GalraNo.Api.Edge.Host.Service.exe.config"));
			Assert.Contains("Initial Catalog=NGDemo", config.SelectSingleNode("//connectionStrings/add[@name='Main']/@connectionString").Value);
			Assert.Equal("Edge.Test", config.SelectSingleNode("//appSettings/add[@key='HostName']/@value").Value);
			Assert.Equal(new[] { "Edge.Test" }, File.ReadAllLines(Path.Combine(folder, "GalraNo.Api.Edge.Host.Service.InstallState")));
			using (var db = Databases.Open(folder, "NGDemo"))
			using (var command = db.CreateCommand())
			{
				command.CommandText = "SELECT option_value FROM configuration_options WHERE app_name = 'API' AND instance_name = 'URL' AND key_name = 'URL'";
				Assert.Equal(string.Format("http://{0}:888/Edge.Test", Environment.MachineName), command.ExecuteScalar());
			}
		}

		// in this class, so that it does not run beside the test above: both change the working directory
		[Fact]
		public void InstallService_InstallsFromAFolderWhosePathHasSpaces()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + " edge installer")).FullName;
			foreach (var file in new[] { "GalraNo.Api.Edge.Host.Service.exe", "GalraNo.Api.Edge.Host.Service.exe.config" })
			{
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
			}
			var directory = Environment.CurrentDirectory;
			bool installed;
			try
			{
				Environment.CurrentDirectory = folder;
				var logger = new Logger.Logger();
				installed = new InstallerEngine(logger, new ConsoleWriter(logger)).InstallService();
			}
			finally
			{
				Environment.CurrentDirectory = directory;
			}

			Assert.True(installed);
			Assert.True(File.Exists(Path.Combine(folder, "GalraNo.Api.Edge.Host.Service.InstallState")));
		}
	}
}
