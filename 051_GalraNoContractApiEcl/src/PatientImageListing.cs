/*
 * Serializable listing entry for one patient image. It links the image to a person and an
 * encounter, and carries categories, name, format, file reference, description and creator, but no
 * view flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    [DataContract(Name = "PatientImageListing", Namespace = "GalraNo.Contract.Api.ElectronicContentLib")]
    public class PatientImageListing : IExtensibleDataObject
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
        public Guid PersonId { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public string Format { get; set; }

        [DataMember]
        public string ItemFile { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string AppCreatedBy { get; set; }

        /// <summary>
        /// Keeps members this class does not declare, so a round trip through the serializer does
        /// not drop them.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
