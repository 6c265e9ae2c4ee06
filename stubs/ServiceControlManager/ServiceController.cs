// Stand-in for System.ServiceProcess.ServiceController (the Windows service control manager), which
// Mono does not implement on Linux. Only the members the Edge API installer (123) calls are here.
using System.Linq;

namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Running = 4
	}

	public class ServiceController
	{
		/// <summary>
		/// The Windows services whose work Mono does inside the calling process on this machine:
		/// MSMQ (System.Messaging) and Net.Tcp port sharing (WCF net.tcp). They answer as running.
		/// </summary>
		private static readonly string[] s_RuntimeServices = { "MSMQ", "NetTcpPortSharing" };

		public string ServiceName { get; }

		public ServiceControllerStatus Status { get; }

		private ServiceController(string serviceName, ServiceControllerStatus status)
		{
			ServiceName = serviceName;
			Status = status;
		}

		public static ServiceController[] GetServices()
		{
			return s_RuntimeServices.Select(o => new ServiceController(o, ServiceControllerStatus.Running)).ToArray();
		}
	}
}
