using System;
using System.ServiceModel;

namespace GalraNo.Contract.Api.UserSecurity
{
    /// <summary>
    /// Logs a user in and out of a session and keeps it alive. The other services read the user,
    /// practice, time zone and permissions that the log in sets on the session.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IUserSecurityManager : GalraNo.iFX.Contract.IService
    {
        [OperationContract(Name = "LoginPractice")]
        bool Login(string loginId, string encryptedPassword, string enterpriseId, string practiceId, Guid locationId, Guid providerId, string timeZone);

        [OperationContract]
        bool Login(string loginId, string encryptedPassword);

        [OperationContract]
        bool SelectSettings(string enterpriseId, string practiceId, Guid locationId, Guid providerId, string timeZone);

        [OperationContract]
        void Logout();

        [OperationContract]
        void UpdatePassword(string originalEncryptedPassword, string updatedEncryptedPassword);

        [OperationContract]
        void KeepAlive();

        [OperationContract]
        bool ValidatePin(string encryptedPin);

        [OperationContract]
        bool Ping();

        [OperationContract]
        void RefreshListCache();
    }
}
