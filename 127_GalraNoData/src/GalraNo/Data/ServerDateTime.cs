using System;

namespace GalraNo.Data
{
    /// <summary>
    /// A moment in database-server time, with the zone it is shown in: the zone's reference id,
    /// abbreviation and UTC offset at that moment.
    /// </summary>
    public class ServerDateTime
    {
        public ServerDateTime()
        {
            Abbreviation = string.Empty;
        }

        /// <summary>
        /// A time shown as it is, in no named zone.
        /// </summary>
        public ServerDateTime(DateTime serverTime)
            : this()
        {
            ServerTime = serverTime;
            WallTime = serverTime;
        }

        public ServerDateTime(TimeZoneDbHelper dbHelper, DateTime serverTime, string timeZone)
        {
            DbHelper = dbHelper;
            ServerTime = serverTime;
            ReferenceId = dbHelper.GetReferenceId(timeZone);
            DateTime wallTime;
            string abbreviation;
            dbHelper.GetLocalizedInfo(serverTime, ReferenceId, out wallTime, out abbreviation);
            WallTime = wallTime;
            Abbreviation = abbreviation;
            TimeZoneInfo zone = dbHelper.GetTimeZone(ReferenceId);
            WallUtcOffset = zone == null ? dbHelper.ServerUtcOffset : zone.GetUtcOffset(wallTime);
        }

        public TimeZoneDbHelper DbHelper { get; private set; }

        public DateTime ServerTime { get; private set; }

        public int ReferenceId { get; private set; }

        public string Abbreviation { get; private set; }

        public TimeSpan WallUtcOffset { get; private set; }

        private DateTime WallTime { get; set; }

        /// <summary>
        /// The time as shown in the zone; a Z in the format stands for the zone's abbreviation.
        /// </summary>
        public string ToString(string format)
        {
            return WallTime.ToString(format.Replace("Z", "'" + Abbreviation + "'"));
        }

        public override string ToString()
        {
            return ToString("G");
        }

        /// <summary>
        /// The server time of a wall time given in the zone.
        /// </summary>
        public static ServerDateTime FromWallTime(TimeZoneDbHelper dbHelper, DateTime wallTime, string timeZone)
        {
            TimeZoneInfo zone = dbHelper.GetTimeZone(dbHelper.GetReferenceId(timeZone));
            DateTime serverTime = zone == null ? wallTime
                : TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(wallTime, DateTimeKind.Unspecified), zone) + dbHelper.ServerUtcOffset;
            return new ServerDateTime(dbHelper, DateTime.SpecifyKind(serverTime, DateTimeKind.Unspecified), timeZone);
        }
    }
}
