// Stand-in for the Remote Manager agent: hosts the service and the discovery answer.
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;
using GalraNo.ServiceManager.Contract.Service;

namespace RemoteManagerAgent
{
    public class RemoteManagerHost : IDisposable
    {
        public const int Port = 8735;
        private const string DiscoveryProbe = "GalraNo.ServiceManager.RemoteManager.Discover";

        private readonly IPAddress _address;
        private readonly string _folder;
        private ServiceHost _host;
        private UdpClient _discovery;

        /// <summary>folder holds Components.xml, the manifest and the logs.</summary>
        public RemoteManagerHost(IPAddress address, string folder)
        {
            _address = address;
            _folder = folder;
        }

        public void Start()
        {
            RemoteManager service = new RemoteManager(_folder);
            _host = new ServiceHost(service, new Uri("http://" + _address + ":" + Port + "/RemoteManager"));
            BasicHttpBinding binding = new BasicHttpBinding { MaxReceivedMessageSize = 64 * 1024 * 1024 };
            binding.ReaderQuotas.MaxStringContentLength = 64 * 1024 * 1024;
            _host.AddServiceEndpoint(typeof(IRemoteManager), binding, "");
            ServiceBehaviorAttribute behavior = _host.Description.Behaviors.Find<ServiceBehaviorAttribute>();
            behavior.InstanceContextMode = InstanceContextMode.Single;
            behavior.IncludeExceptionDetailInFaults = true;
            _host.Open();

            _discovery = new UdpClient(new IPEndPoint(_address, Port));
            new Thread(AnswerProbes) { IsBackground = true }.Start();
        }

        private void AnswerProbes()
        {
            try
            {
                while (true)
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] probe = _discovery.Receive(ref remote);
                    if (Encoding.UTF8.GetString(probe) != DiscoveryProbe) continue;
                    byte[] answer = Encoding.UTF8.GetBytes(Environment.MachineName);
                    _discovery.Send(answer, answer.Length, remote);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            if (_discovery != null) _discovery.Close();
            if (_host != null) _host.Close();
        }
    }
}
