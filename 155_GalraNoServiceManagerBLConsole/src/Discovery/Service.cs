using System;
using System.Collections.Generic;

namespace GalraNo.ServiceManager.BL.Console.Discovery
{
    /// <summary>
    /// A GalraNo service or site and the servers it runs on.
    /// </summary>
    public abstract class ServiceBase
    {
        private readonly List<Server> _servers = new List<Server>();

        protected ServiceBase(string name, string friendlyName)
        {
            Name = name;
            FriendlyName = friendlyName;
        }

        public string Name { get; private set; }

        /// <summary>The product name; services of one product are grouped under it.</summary>
        public string FriendlyName { get; private set; }

        public IEnumerable<Server> Servers
        {
            get { return _servers; }
        }

        internal void AddServer(Server server)
        {
            _servers.Add(server);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A GalraNo Windows service.</summary>
    public class Service : ServiceBase
    {
        public Service(string name, string friendlyName) : base(name, friendlyName) { }
    }

    /// <summary>A GalraNo web site.</summary>
    public class Site : ServiceBase
    {
        public Site(string name, string friendlyName) : base(name, friendlyName) { }
    }
}
