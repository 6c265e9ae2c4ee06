namespace GalraNo.iFX.Server.Core
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;
    using GalraNo.Core.Logging;

    /// <summary>
    /// Hosts every service named in the system.serviceModel/services section of the host's
    /// config, with the endpoints given there, then calls back the host.
    /// </summary>
    public class LaunchHost
    {
        private readonly Action _started;
        private readonly List<ServiceHostBase> _hosts = new List<ServiceHostBase>();

        public LaunchHost(Action started)
        {
            _started = started;
        }

        internal void Open()
        {
            var services = (ServicesSection)ConfigurationManager.GetSection("system.serviceModel/services");
            if (services != null)
            {
                foreach (ServiceElement service in services.Services)
                {
                    var type = ServiceFactory.FindType(service.Name);
                    if (type == null)
                    {
                        throw new ConfigurationErrorsException("The service " + service.Name + " is not in the program's assemblies.");
                    }

                    var host = new ManagerServiceHost(type);
                    _hosts.Add(host);
                    host.Open();
                    foreach (var endpoint in host.Description.Endpoints)
                    {
                        Logger.Info("Hosting " + service.Name + " at " + endpoint.Address.Uri);
                    }
                }
            }

            if (_started != null)
            {
                _started();
            }
        }

        internal void Close()
        {
            foreach (var host in _hosts)
            {
                if (host.State == CommunicationState.Opened)
                {
                    host.Close();
                }
                else
                {
                    host.Abort();
                }
            }
            _hosts.Clear();
        }
    }
}
