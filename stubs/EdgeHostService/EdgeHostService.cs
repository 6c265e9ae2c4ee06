// Stand-in for the Edge API host Windows service that the Edge API installer (123) configures and
// installs. It hosts nothing: it runs as a service named by its HostName setting.
using System.Configuration;
using System.ServiceProcess;

namespace GalraNo.Api.Edge.Host.Service
{
	public class EdgeHostService : ServiceBase
	{
		public EdgeHostService()
		{
			ServiceName = ConfigurationManager.AppSettings["HostName"];
		}

		private static void Main()
		{
			Run(new EdgeHostService());
		}
	}
}
