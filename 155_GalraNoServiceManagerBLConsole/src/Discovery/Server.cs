using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Xml.Linq;
using GalraNo.iFX.AutoUpgrade;
using GalraNo.ServiceManager.BL.Console.Proxy;
using GalraNo.ServiceManager.Contract.Service;

namespace GalraNo.ServiceManager.BL.Console.Discovery
{
    /// <summary>
    /// A GalraNo service or site on one server, reached through that server's Remote Manager.
    /// </summary>
    public class Server
    {
        public Server(string name, IPAddress address, Credentials credentials, ServiceBase service)
        {
            Name = name;
            Address = address;
            Credentials = credentials;
            Service = service;
        }

        public string Name { get; private set; }
        public IPAddress Address { get; private set; }
        public Credentials Credentials { get; private set; }

        /// <summary>The service or site this server runs; null for a server found by discovery.</summary>
        public ServiceBase Service { get; private set; }

        /// <summary>The state of the service on this server; Unknown when its Remote Manager does not answer.</summary>
        public Status Status()
        {
            try
            {
                return RemoteManagerProxy.Call(Address, Credentials, TimeSpan.FromSeconds(10), rm => rm.GetStatus(Service.Name));
            }
            catch (CommunicationException) { return Contract.Service.Status.Unknown; }
            catch (TimeoutException) { return Contract.Service.Status.Unknown; }
        }

        /// <summary>The service's active log.</summary>
        public Log Log()
        {
            return Log(null);
        }

        /// <summary>An archived log, by the "folder\name" that Logs() gives.</summary>
        public Log Log(string fileName)
        {
            string xml = RemoteManagerProxy.Call(Address, Credentials, RemoteManagerProxy.DefaultTimeout, rm => rm.GetLog(Service.Name, fileName));
            return new Log(fileName, XElement.Parse(xml));
        }

        public IEnumerable<LogFile> Logs()
        {
            return RemoteManagerProxy.Call(Address, Credentials, RemoteManagerProxy.DefaultTimeout, rm => rm.GetLogs(Service.Name))
                .Select(f => new LogFile(f)).ToArray();
        }

        public Diagnostics RemoteManagerDiagnostics()
        {
            return new Diagnostics(RemoteManagerProxy.Call(Address, Credentials, RemoteManagerProxy.DefaultTimeout, rm => rm.GetDiagnostics()));
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Throws when the Remote Manager at the address cannot be reached, as the WCF call fails
        /// (EndpointNotFoundException when it is not running).
        /// </summary>
        public static void Test(IPAddress address, Credentials credentials)
        {
            Test(address, credentials, RemoteManagerProxy.DefaultTimeout);
        }

        internal static string Test(IPAddress address, Credentials credentials, TimeSpan timeout)
        {
            return RemoteManagerProxy.Call(address, credentials, timeout, rm => rm.GetMachineName());
        }

        /// <summary>The manifest of the Remote Manager installed on the server.</summary>
        public static ComponentManifest GetManifest(IPAddress address, Credentials credentials)
        {
            string xml = RemoteManagerProxy.Call(address, credentials, RemoteManagerProxy.DefaultTimeout, rm => rm.GetManifest());
            return ComponentManifest.Load(new StringReader(xml));
        }

        /// <summary>Has the Remote Manager upgrade itself from the release folder at sourcePath.</summary>
        public static void RemoteManagerUpgrade(IPAddress address, Credentials credentials, string sourcePath)
        {
            RemoteManagerProxy.Call(address, credentials, TimeSpan.FromMinutes(5), rm => { rm.Upgrade(sourcePath); return true; });
        }
    }

    /// <summary>
    /// A log of a service: &lt;event&gt; elements with datetime, level, message and extraInfo.
    /// </summary>
    public class Log
    {
        public Log(string name, XElement data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; private set; }
        public XElement Data { get; private set; }
    }

    /// <summary>
    /// An archived log on a server, as "folder\name".
    /// </summary>
    public class LogFile
    {
        public LogFile(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; private set; }
    }

    /// <summary>
    /// A server's counters: rows of FriendlyName, Instance and Value.
    /// </summary>
    public class Diagnostics
    {
        private readonly DataTable _table = new DataTable("Diagnostics");

        public Diagnostics(IEnumerable<DiagnosticCounter> counters)
        {
            _table.Columns.Add("FriendlyName", typeof(string));
            _table.Columns.Add("Instance", typeof(string));
            _table.Columns.Add("Value", typeof(string));
            foreach (DiagnosticCounter counter in counters)
                _table.Rows.Add(counter.FriendlyName, counter.Instance, counter.Value);
        }

        public IEnumerable<DataRow> Rows
        {
            get { return _table.Rows.Cast<DataRow>(); }
        }
    }
}
