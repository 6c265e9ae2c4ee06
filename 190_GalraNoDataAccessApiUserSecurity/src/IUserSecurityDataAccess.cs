using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.PermissionSets;

namespace GalraNo.DataAccess.Api.UserSecurity
{
    /// <summary>
    /// Checks a user's credentials and practice access, and reads the permissions granted in a
    /// practice. Passwords and PINs arrive encrypted and are compared as stored.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IUserSecurityDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The user's id, or -1 when the login id and password do not match a user.
        /// </summary>
        [OperationContract]
        int AuthenticateUser(string loginId, string encryptedPassword);

        /// <summary>
        /// The user's id, or -1 when the credentials do not match or the user has no access to
        /// the practice.
        /// </summary>
        [OperationContract]
        int AuthenticateUserPractice(string loginId, string encryptedPassword, string practiceId);

        [OperationContract]
        bool ValidateSelectPractice(int userId, string practiceId);

        [OperationContract]
        IEnumerable<Permission> LoadPermissions(int userId, string practiceId);

        [OperationContract]
        void UpdatePassword(int userId, string originalEncryptedPassword, string updatedEncryptedPassword);

        [OperationContract]
        bool ValidatePin(int userId, string encryptedPin);

        [OperationContract]
        bool Ping(int userId);

        [OperationContract]
        void RefreshListCache();
    }
}
