using GalraNo.Contract.Api.UserTimeZone;
using System.ServiceModel;

namespace GalraNo.Engine.Api.UserTimeZone
{
    /// <summary>
    /// Reads the settings of a user's time zone, at login and where a session has none yet.
    /// </summary>
    [ServiceContract(Namespace = "http://contracts.example")]
    public interface ITimeZoneSettingsEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        TimeZoneSettings GetTimeZoneSettings(string timeZone);
    }
}
