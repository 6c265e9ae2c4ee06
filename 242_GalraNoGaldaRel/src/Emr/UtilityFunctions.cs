using System;

namespace GalraNo.GaldaRel
{
    public static class UtilityFunctions
    {
        /// <summary>
        /// The local time of a time the portal stores in UTC.
        /// </summary>
        public static DateTime? GetLocalDateTime(DateTime? utcTime)
        {
            return utcTime.HasValue ? DateTime.SpecifyKind(utcTime.Value, DateTimeKind.Utc).ToLocalTime() : (DateTime?)null;
        }
    }
}
