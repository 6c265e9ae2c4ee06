namespace GalraNo.iFX.Server.Core
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// Marks a Manager service hosted for the intranet. Its operations need a signed-in user in
    /// the session, except those marked IntranetOperationBehavior(false): a call with no user is
    /// refused with a fault before the operation runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IntranetServiceBehaviorAttribute : Attribute, IServiceBehavior
    {
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (var endpoint in serviceHostBase.ChannelDispatchers.OfType<ChannelDispatcher>().SelectMany(c => c.Endpoints))
            {
                var contract = serviceDescription.Endpoints.First(e => e.Contract.Name == endpoint.ContractName && e.Contract.Namespace == endpoint.ContractNamespace).Contract;
                foreach (var operation in contract.Operations)
                {
                    var map = serviceDescription.ServiceType.GetInterfaceMap(operation.SyncMethod.DeclaringType);
                    var method = map.TargetMethods[Array.IndexOf(map.InterfaceMethods, operation.SyncMethod)];
                    var behavior = (IntranetOperationBehaviorAttribute)GetCustomAttribute(method, typeof(IntranetOperationBehaviorAttribute));
                    if (behavior == null || behavior.RequiresUser)
                    {
                        var dispatch = endpoint.DispatchRuntime.Operations[operation.Name];
                        dispatch.Invoker = new UserRequiredInvoker(dispatch.Invoker);
                    }
                }
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// Runs an operation only for a session with a signed-in user.
        /// </summary>
        private sealed class UserRequiredInvoker : IOperationInvoker
        {
            private readonly IOperationInvoker _invoker;

            internal UserRequiredInvoker(IOperationInvoker invoker)
            {
                _invoker = invoker;
            }

            public bool IsSynchronous
            {
                get { return _invoker.IsSynchronous; }
            }

            public object[] AllocateInputs()
            {
                return _invoker.AllocateInputs();
            }

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                Check(instance);
                return _invoker.Invoke(instance, inputs, out outputs);
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            {
                Check(instance);
                return _invoker.InvokeBegin(instance, inputs, callback, state);
            }

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            {
                return _invoker.InvokeEnd(instance, out outputs, result);
            }

            private static void Check(object instance)
            {
                if (((ServiceBase)instance).Session.User == null)
                {
                    // Wrapped as an operation's own exception reaches the dispatcher, which answers
                    // it with a fault (Mono's faults no other).
                    throw new TargetInvocationException(new FaultException("The operation needs a signed-in user: log in first."));
                }
            }
        }
    }
}
