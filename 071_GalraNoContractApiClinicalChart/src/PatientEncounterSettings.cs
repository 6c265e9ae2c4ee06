/*
 * Supplies what a client needs to pick an encounter: usable locations, active encounters, the
 * current location and its time zone.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Contract.OrganizationalUnits;

    [DataContract(Name = "PatientEncounterSettings", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class PatientEncounterSettings : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// Locations where users have practitioner privileges
        /// </summary>
        [DataMember]
        public IEnumerable<Location> Locations { get; set; }
        /// <summary>
        /// Maps a Guid key to the active encounter listings for it; as a Dictionary, each key
        /// appears only once.
        /// </summary>
        [DataMember]
        public Dictionary<Guid, List<PatientEncounterListing>> ActiveEncounters { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public string TimeZoneAbbreviation { get; set; }

        /// <summary>
        /// The offset is a TimeSpan, kept separate from the abbreviation string above.
        /// </summary>
        [DataMember]
        public TimeSpan LocalTimeZoneOffset { get; set; }
    }
}
