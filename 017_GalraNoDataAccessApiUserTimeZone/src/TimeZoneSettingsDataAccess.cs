/*
 * Implements that contract in process, reading time-zone data through a database client opened for
 * each call. GetTimeZoneSettings maps the zone name to a Windows zone using a cached
 * cross-reference list. It then fills the offsets, reference id and abbreviation from the database
 * helper, or uses the server-to-local offset when time zones are disabled.
 * GetTimeZoneAdjustedDateTime passes a server time and a reference id to the helper and returns
 * the localized time with its abbreviation.
 */
using GalraNo.Contract.Api.UserTimeZone;
using GalraNo.Data;
using System;
using System.Linq;
using System.ServiceModel;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;
using GalraNo.Core;
using GalraNo.iFX.Core;

namespace GalraNo.DataAccess.Api.UserTimeZone
{
    [InProcServiceBehavior()]
    public class TimeZoneSettingsDataAccess : InProcServiceBase, ITimeZoneSettingsDataAccess
    {
        public TimeZoneSettings GetTimeZoneSettings(string timeZone)
        {
            // Spaces in the name become underscores before matching ZoneName; SingleOrDefault
            // yields null when no entry matches and throws if several do.
            var timeZoneSettings = new TimeZoneSettings() { TimeZoneName = timeZone, WindowsTimeZone = ListCache.Lists.TimezoneXrefs.Where(tzx => tzx.ZoneName == timeZone.Replace(' ', '_')).Select(tzx => tzx.WindowsZoneName).SingleOrDefault() };
            var dba = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
            
            ServerDateTime serverDateTime;

            using (dba)
            {
                serverDateTime = new ServerDateTime(dba.TimeZoneDbHelper, dba.TimeZoneDbHelper.ServerNow, timeZone);

                timeZoneSettings.TimeZonesEnabled = serverDateTime.DbHelper.TimeZonesEnabled;

                if (timeZoneSettings.TimeZonesEnabled)
                {
                    timeZoneSettings.ServerUTCOffset = serverDateTime.DbHelper.ServerUtcOffset;
                    timeZoneSettings.TimeZoneReferenceId = serverDateTime.ReferenceId;
                    timeZoneSettings.TimeZoneAbbreviation = serverDateTime.Abbreviation;
                    // Corrects the wall offset by the drift between this machine's UTC clock and
                    // the database's; e.g. a -5h offset with the local clock 2 minutes ahead gives
                    // -5h02m.
                    timeZoneSettings.LocalTimeZoneOffset = (serverDateTime.WallUtcOffset - (System.DateTime.UtcNow - serverDateTime.DbHelper.ServerUtcNow));
                }
                else
                {
                    timeZoneSettings.ServerUTCOffset = serverDateTime.DbHelper.ServerTimeToLocalUtcOffset;
                    // With time zones disabled, reference id 0 and an empty abbreviation are
                    // returned, and both offsets use the same server-to-local value.
                    timeZoneSettings.TimeZoneReferenceId = 0;
                    timeZoneSettings.TimeZoneAbbreviation = string.Empty;
                    timeZoneSettings.LocalTimeZoneOffset = serverDateTime.DbHelper.ServerTimeToLocalUtcOffset;
                }
            }

            return timeZoneSettings;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public TimeZoneAdjustedDateTime GetTimeZoneAdjustedDateTime(DateTime serverTime, int referenceId)
        {
            using (var d = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                DateTime dt;
                String an;
                d.TimeZoneDbHelper.GetLocalizedInfo(serverTime, referenceId, out dt, out an);
                TimeZoneAdjustedDateTime t = new TimeZoneAdjustedDateTime() { DateTime = dt, TimeZoneAbbreviation = an };
                return t;
            }
        }
    }
}
