using GalraNo.Contract.Api.UserTimeZone;
using GalraNo.DataAccess.Api.UserTimeZone;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.Api.UserTimeZone
{
    /// <summary>
    /// Class TimeZoneSettingsEngine.
    /// </summary> 
    public class TimeZoneSettingsEngine : InProcServiceBase, ITimeZoneSettingsEngine
    {
        /// <summary>
        /// Gets the time zone settings.
        /// </summary>
        /// <param name="timeZone">The time zone.</param>
        /// <returns>TimeZoneSettings.</returns>
        public TimeZoneSettings GetTimeZoneSettings(string timeZone)
        {
            // The data-access service is created per call and disposed when the using block exits,
            // including when the lookup throws, so no instance outlives a single request.
            using (ITimeZoneSettingsDataAccess tzsd = CreateService<ITimeZoneSettingsDataAccess>())
            {
                // The time zone string is passed through unchanged; null or unknown values are
                // handled by the data-access service.
                TimeZoneSettings requestedTimeZoneSettings = tzsd.GetTimeZoneSettings(timeZone);
                return requestedTimeZoneSettings;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
