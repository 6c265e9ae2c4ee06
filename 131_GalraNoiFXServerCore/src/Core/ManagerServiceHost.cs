namespace GalraNo.iFX.Server.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Description;

    /// <summary>
    /// Hosts one Manager service. Its contracts are described from the contract interfaces alone:
    /// Mono's ServiceHost, describing them together with the service class, loops without end on
    /// a contract whose base interface has a base of its own (I*Manager : IService : IDisposable).
    /// </summary>
    internal sealed class ManagerServiceHost : ServiceHostBase
    {
        private readonly Type _serviceType;

        internal ManagerServiceHost(Type serviceType)
        {
            _serviceType = serviceType;
            InitializeDescription(new UriSchemeKeyedCollection());
        }

        protected override ServiceDescription CreateDescription(out IDictionary<string, ContractDescription> implementedContracts)
        {
            var description = ServiceDescription.GetService(_serviceType);
            if (description.Behaviors.Find<ServiceBehaviorAttribute>() == null)
            {
                description.Behaviors.Add(new ServiceBehaviorAttribute());
            }
            // Mono's description takes no behaviour from the service's attributes.
            if (_serviceType.IsDefined(typeof(IntranetServiceBehaviorAttribute), true) && description.Behaviors.Find<IntranetServiceBehaviorAttribute>() == null)
            {
                description.Behaviors.Add(new IntranetServiceBehaviorAttribute());
            }

            implementedContracts = new Dictionary<string, ContractDescription>();
            foreach (var contractType in _serviceType.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)))
            {
                var contract = ContractDescription.GetContract(contractType);
                implementedContracts[contract.ConfigurationName] = contract;
            }
            return description;
        }
    }
}
