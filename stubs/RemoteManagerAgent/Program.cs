// Stand-in for the Remote Manager agent that runs on each managed server: serves the
// IRemoteManager contract over WCF and answers the console's discovery probe, on this machine.
// Its folder (Components.xml, the manifest, the logs) is the first argument, else its own.
using System;
using System.Configuration;
using System.Net;

namespace RemoteManagerAgent
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            IPAddress address = IPAddress.Parse(ConfigurationManager.AppSettings["ListenAddress"] ?? "127.0.0.1");
            using (RemoteManagerHost host = new RemoteManagerHost(address, args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory))
            {
                host.Start();
                System.Console.WriteLine("Remote Manager listening on " + address + ":" + RemoteManagerHost.Port + ". Press Enter to stop.");
                if (System.Console.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
