namespace GalraNo.iFX.Contract
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// A client's session with the services. Added to the endpoint of each service the client
    /// calls (the user security service's among them), it sends its session id with every
    /// message, and the services work in that one session: the user a log-in sets is the user
    /// of every other service.
    /// </summary>
    public sealed class ClientSessionBehavior : IEndpointBehavior, IClientMessageInspector
    {
        public const string HeaderName = "SessionId";

        public const string HeaderNamespace = "http://www.galrano.example";

        public ClientSessionBehavior()
        {
            SessionId = Guid.NewGuid().ToString();
        }

        public string SessionId { get; private set; }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            request.Headers.Add(MessageHeader.CreateHeader(HeaderName, HeaderNamespace, SessionId));
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
