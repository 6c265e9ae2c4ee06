// Stand-in for the Edge API host service's installer: installs the service under the HostName that
// the Edge API installer (123) wrote into this exe's configuration.
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install;
using System.ServiceProcess;

namespace GalraNo.Api.Edge.Host.Service
{
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		public ProjectInstaller()
		{
			var config = ConfigurationManager.OpenExeConfiguration(GetType().Assembly.Location);
			Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
			Installers.Add(new ServiceInstaller { ServiceName = config.AppSettings.Settings["HostName"].Value, StartType = ServiceStartMode.Automatic });
		}
	}
}
