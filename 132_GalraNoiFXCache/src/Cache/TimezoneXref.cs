namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A time zone's Windows zone name. (timezone_xref)
    /// </summary>
    public class TimezoneXref
    {
        [Column("zone_name")]
        public string ZoneName { get; set; }

        [Column("windows_zone_name")]
        public string WindowsZoneName { get; set; }
    }
}
