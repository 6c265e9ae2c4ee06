using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GalraNo.ServiceManager.BL.Console.Common;
using GalraNo.ServiceManager.BL.Console.Configuration;
using GalraNo.ServiceManager.BL.Console.Proxy;
using GalraNo.ServiceManager.Contract.Service;

namespace GalraNo.ServiceManager.BL.Console.Discovery
{
    /// <summary>
    /// The services and sites found on the managed servers at the last Refresh.
    /// </summary>
    public static class DiscoveryCache
    {
        public const string DiscoveryProbe = "GalraNo.ServiceManager.RemoteManager.Discover";

        private static Service[] _services = new Service[0];
        private static Site[] _sites = new Site[0];

        public static IEnumerable<Service> Services
        {
            get { return _services; }
        }

        public static IEnumerable<Site> Sites
        {
            get { return _sites; }
        }

        /// <summary>
        /// Asks the Remote Manager of each validated server in the repository what it runs. A
        /// server that does not answer adds nothing.
        /// </summary>
        public static void Refresh(string repository)
        {
            SortedList<string, ServiceBase> found = new SortedList<string, ServiceBase>();
            foreach (Configuration.Server saved in ServerManagementHelpers.Load(repository).Where(s => s.Validated))
            {
                Credentials credentials = GetCredentials(repository, saved.CredentialName);
                List<ComponentInfo> components;
                try
                {
                    components = RemoteManagerProxy.Call(saved.Address, credentials, TimeSpan.FromSeconds(10), rm => rm.GetComponents());
                }
                catch (System.ServiceModel.CommunicationException) { continue; }
                catch (TimeoutException) { continue; }

                foreach (ComponentInfo component in components)
                {
                    string key = (component.IsSite ? "Site:" : "Service:") + component.Name;
                    ServiceBase service;
                    if (!found.TryGetValue(key, out service))
                    {
                        service = component.IsSite ? (ServiceBase)new Site(component.Name, component.FriendlyName) : new Service(component.Name, component.FriendlyName);
                        found.Add(key, service);
                    }
                    service.AddServer(new Server(saved.Name, saved.Address, credentials, service));
                }
            }
            _services = found.Values.OfType<Service>().ToArray();
            _sites = found.Values.OfType<Site>().ToArray();
        }

        /// <summary>
        /// Checks that the Remote Manager of each saved server answers and saves the result in
        /// each server's Validated flag. A quick check waits 5 seconds a server. True when any
        /// server failed.
        /// </summary>
        public static bool ValidateServers(string repository, bool quickCheck)
        {
            Configuration.Server[] servers = ServerManagementHelpers.Load(repository).ToArray();
            bool hasInvalidServers = false;
            foreach (Configuration.Server server in servers)
            {
                try
                {
                    Server.Test(server.Address, GetCredentials(repository, server.CredentialName), quickCheck ? TimeSpan.FromSeconds(5) : RemoteManagerProxy.DefaultTimeout);
                    server.Validated = true;
                }
                catch (Exception)
                {
                    server.Validated = false;
                    hasInvalidServers = true;
                }
            }
            if (servers.Length > 0)
                ServerManagementHelpers.Save(repository, servers);
            return hasInvalidServers;
        }

        /// <summary>
        /// Sends a discovery probe to RemoteManagerEndpoint.DiscoveryAddress and collects the
        /// Remote Managers that answer with their machine name within the timeout.
        /// </summary>
        public static IEnumerable<Server> Discover(int timeout)
        {
            Dictionary<string, Server> servers = new Dictionary<string, Server>();
            using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                client.EnableBroadcast = true;
                byte[] probe = Encoding.UTF8.GetBytes(DiscoveryProbe);
                client.Send(probe, probe.Length, new IPEndPoint(RemoteManagerEndpoint.DiscoveryAddress, RemoteManagerEndpoint.Port));

                DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
                while (DateTime.UtcNow < end)
                {
                    client.Client.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.UtcNow).TotalMilliseconds);
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] answer;
                    try
                    {
                        answer = client.Receive(ref remote);
                    }
                    catch (SocketException) { break; }
                    string name = Encoding.UTF8.GetString(answer);
                    if (!servers.ContainsKey(name))
                        servers.Add(name, new Server(name, remote.Address, null, null));
                }
            }
            return servers.Values.ToArray();
        }

        private static Credentials GetCredentials(string repository, string credentialName)
        {
            if (String.IsNullOrEmpty(credentialName)) return null;
            Configuration.NetworkCredential credential = NetworkCredentialHelpers.Find(repository, credentialName);
            return credential == null ? null : new Credentials(credential.Username, credential.Password, credential.Domain);
        }
    }
}
