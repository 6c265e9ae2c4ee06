using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.DataAccess.UserPreferences
{
    /// <summary>
    /// A user's named preferences (user id -1 holds the practice's own values). With
    /// practiceSpecific the value belongs to the session's enterprise and practice.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IUserPreferencesDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        bool GetBool(bool defaultValue, string key, int userId, bool practiceSpecific);

        [OperationContract]
        int GetInt(int defaultValue, string key, int userId, bool practiceSpecific);

        /// <summary>
        /// The values of every preference whose name starts with key, in name order: a list kept
        /// as key001, key002...
        /// </summary>
        [OperationContract]
        IEnumerable<string> GetValues(string key, int userId, bool practiceSpecific);

        [OperationContract]
        void Add(string key, string value, int userId, bool practiceSpecific);

        /// <summary>
        /// Sets the value, adding the preference when the user has none.
        /// </summary>
        [OperationContract]
        void Update(string key, string value, int userId, bool practiceSpecific);

        /// <summary>
        /// key is a LIKE pattern: "ApptColorMap%" removes the whole list.
        /// </summary>
        [OperationContract]
        void Delete(string key, int userId, bool practiceSpecific);
    }
}
