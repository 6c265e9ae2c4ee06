using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.UserTimeZone
{
    /// <summary>
    /// Used to rerpresent a user timezone adjusted date time
    /// </summary>
    [DataContract(Name = "TimeZoneAdjustedDateTime", Namespace = "GalraNo.Contract.Api.UserTimeZone")]
    public class TimeZoneAdjustedDateTime : IExtensibleDataObject
    {
        /// <summary>
        /// ExtensionData
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The new date and time in the target timezone
        /// </summary>
        [DataMember]
        public DateTime DateTime { get; set; }
        /// <summary>
        /// The timezone abbreviation of the target timezone
        /// </summary>
        [DataMember]
        public string TimeZoneAbbreviation { get; set; }
    }

    /// <summary>
    /// Timezone Settings
    /// </summary>
    [DataContract(Name = "TimeZoneSettings", Namespace = "GalraNo.Contract.Api.UserTimeZone")]
    public class TimeZoneSettings : IExtensibleDataObject
    {
        /// <summary>
        /// The _Extension Data
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Indicates if the timezone setting is enabled or not
        /// </summary>
        [DataMember]
        public bool TimeZonesEnabled { get; set; }

        /// <summary>
        /// The timzone name, ex: Pacific Standard Time
        /// </summary>
        [DataMember]
        public string TimeZoneName { get; set; }

        /// <summary>
        /// The windows TZID, ex: US/Pacific
        /// </summary>
        [DataMember]
        public string WindowsTimeZone { get; set; }

        /// <summary>
        /// Base server timezone settings
        /// </summary>
        [DataMember]
        public TimeSpan ServerUTCOffset { get; set; }

        /// <summary>
        /// The timezone id reference
        /// </summary>
        [DataMember]
        public int TimeZoneReferenceId { get; set; }

        /// <summary>
        /// The timezone abbreviation, ex: PST
        /// </summary>
        [DataMember]
        public string TimeZoneAbbreviation { get; set; }

        /// <summary>
        /// Evaluates the current users timezone and converts it to the Server timezone
        /// </summary>
        [DataMember]
        public TimeSpan LocalTimeZoneOffset { get; set; }
    }
}
