using System;

namespace GalraNo.Data
{
    /// <summary>
    /// The database server's clock and the time zones its rows refer to. A *_tz column holds the
    /// reference_id of a zone in timezone_xref; zone names are tz database names (spaces written
    /// as underscores). Time zones are enabled when that table lists any zone.
    /// </summary>
    public class TimeZoneDbHelper
    {
        private readonly DatabaseClient _client;

        internal TimeZoneDbHelper(DatabaseClient client)
        {
            _client = client;
        }

        public DateTime ServerNow
        {
            get { return _client.ExecuteSmartValue("SELECT GETDATE()").GetDateTime(); }
        }

        public DateTime ServerUtcNow
        {
            get { return _client.ExecuteSmartValue("SELECT GETUTCDATE()").GetDateTime(); }
        }

        /// <summary>
        /// The server clock's offset from UTC, to the minute.
        /// </summary>
        public TimeSpan ServerUtcOffset
        {
            get
            {
                SmartValue now = _client.ExecuteSmartValue("SELECT DATEDIFF(minute, GETUTCDATE(), GETDATE())");
                return TimeSpan.FromMinutes(now.GetInt32Safe());
            }
        }

        public TimeSpan ServerTimeToLocalUtcOffset
        {
            get { return ServerUtcOffset; }
        }

        public bool TimeZonesEnabled
        {
            get { return _client.ExecuteSmartValue("SELECT COUNT(*) FROM timezone_xref").GetInt32Safe() > 0; }
        }

        /// <summary>
        /// The reference id of a zone; 0 for no zone or one that is not listed.
        /// </summary>
        public int GetReferenceId(string timeZone)
        {
            if (string.IsNullOrEmpty(timeZone))
                return 0;
            return _client.ExecuteSmartValue("SELECT reference_id FROM timezone_xref WHERE zone_name = @zone_name",
                new SmartParam("@zone_name", timeZone.Replace(' ', '_'))).GetInt32Safe();
        }

        internal TimeZoneInfo GetTimeZone(int referenceId)
        {
            if (referenceId == 0)
                return null;
            string zone = _client.ExecuteSmartValue("SELECT zone_name FROM timezone_xref WHERE reference_id = @reference_id",
                new SmartParam("@reference_id", referenceId)).GetString();
            return zone.Length == 0 ? null : TimeZoneInfo.FindSystemTimeZoneById(zone);
        }

        /// <summary>
        /// Turns a server time into the wall time and abbreviation of the referenced zone. With no
        /// zone the server time comes back unchanged, with an empty abbreviation.
        /// </summary>
        public void GetLocalizedInfo(DateTime serverTime, int referenceId, out DateTime localTime, out string abbreviation)
        {
            TimeZoneInfo zone = GetTimeZone(referenceId);
            if (zone == null)
            {
                localTime = serverTime;
                abbreviation = string.Empty;
                return;
            }
            localTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(serverTime - ServerUtcOffset, DateTimeKind.Utc), zone);
            abbreviation = zone.IsDaylightSavingTime(localTime) ? zone.DaylightName : zone.StandardName;
        }
    }
}
