/*
 * Serializable listing entry for a multi-page patient ICS image. It carries encounter and creation
 * times, each with a zone abbreviation string, plus a page count, the first page's id, categories,
 * description and creator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    [DataContract(Name = "PatientIcsImageListing", Namespace = "GalraNo.Contract.Api.ElectronicContentLib")]
    public class PatientIcsImageListing : IExtensibleDataObject
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public List<string> Categories { get; set; }

        [DataMember]
        public DateTime EncounterDateTime { get; set; }

        [DataMember]
        public string EncounterTimeZoneAbbreviation { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public int TotalPages { get; set; }

        /// <summary>
        /// Id of page one, kept separate from the listing's own Id.
        /// </summary>
        [DataMember]
        public Guid PageOneId { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string AppCreatedBy { get; set; }

        [DataMember]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        public string CreateTimeZoneAbbreviation { get; set; }

        /// <summary>
        /// Stores unknown incoming members so that they are written back out when the object is
        /// serialized again.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
