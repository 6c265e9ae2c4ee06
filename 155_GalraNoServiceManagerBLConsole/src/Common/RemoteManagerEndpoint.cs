using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;

namespace GalraNo.ServiceManager.BL.Console.Common
{
    /// <summary>
    /// Where the Remote Manager of a server listens: its WCF service on Port, and its discovery
    /// answer on the UDP port of the same number.
    /// </summary>
    public static class RemoteManagerEndpoint
    {
        public const int Port = 8735;

        public static Uri ServiceUri(IPAddress address)
        {
            string host = address.AddressFamily == AddressFamily.InterNetworkV6 ? "[" + address + "]" : address.ToString();
            return new Uri("http://" + host + ":" + Port + "/RemoteManager");
        }

        /// <summary>
        /// Where discovery probes are sent: appSettings RemoteManagerDiscoveryAddress, else the
        /// local network's broadcast address.
        /// </summary>
        public static IPAddress DiscoveryAddress
        {
            get
            {
                string value = ConfigurationManager.AppSettings["RemoteManagerDiscoveryAddress"];
                return String.IsNullOrEmpty(value) ? IPAddress.Broadcast : IPAddress.Parse(value);
            }
        }
    }
}
