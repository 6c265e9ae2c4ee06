using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace GalraNo.Mobile.PLSR.ClientSideWCF.PLSRHostServicesProxy
{
    /// <summary>
    /// The hosted PLSR service's contract: registers a site's user (by the user's email login)
    /// and removes that registration.
    /// </summary>
    [ServiceContract(ConfigurationName = "PLSRHostServicesProxy.IPLSRService")]
    public interface IPLSRService
    {
        [OperationContract]
        RegistrationStatus RegisterUser(Guid siteId, int userId, string email, string userName, string loginId, string password);

        [OperationContract]
        void UnregisterUser(Guid siteId, int userId);
    }

    /// <summary>
    /// Client of the hosted PLSR service, on the binding and endpoint the caller builds.
    /// </summary>
    public class PLSRServiceClient : ClientBase<IPLSRService>, IPLSRService
    {
        public PLSRServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public RegistrationStatus RegisterUser(Guid siteId, int userId, string email, string userName, string loginId, string password)
        {
            return Channel.RegisterUser(siteId, userId, email, userName, loginId, password);
        }

        public void UnregisterUser(Guid siteId, int userId)
        {
            Channel.UnregisterUser(siteId, userId);
        }
    }
}
