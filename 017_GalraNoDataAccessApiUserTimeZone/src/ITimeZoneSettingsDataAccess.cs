/*
 * Declares the service contract for two time-zone lookups: settings for a named zone, and a server
 * timestamp localized through a numeric zone reference id.
 */
using GalraNo.Contract.Api.UserTimeZone;
using System;
using System.ServiceModel;

namespace GalraNo.DataAccess.Api.UserTimeZone
{
    [ServiceContract(Namespace = "http://contracts.example")]
    public interface ITimeZoneSettingsDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        TimeZoneSettings GetTimeZoneSettings(string timeZone);

        [OperationContract]
        TimeZoneAdjustedDateTime GetTimeZoneAdjustedDateTime(DateTime serverTime, int referenceId);
    }
}
