/*
 * Serializable listing entry for one patient document. It links the document to a person and an
 * encounter, and carries categories, name, format, file reference, description, creator and a view
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    [DataContract(Name = "PatientDocumentListing", Namespace = "GalraNo.Contract.Api.ElectronicContentLib")]
    public class PatientDocumentListing : IExtensibleDataObject
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public List<string> Categories { get; set; }

        [DataMember]
        public DateTime EncounterDateTime { get; set; }

        /// <summary>
        /// Zone abbreviation sent alongside EncounterDateTime, because a DateTime value does not
        /// record which time zone it was taken in.
        /// </summary>
        [DataMember]
        public string EncounterTimeZoneAbbreviation { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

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

        [DataMember]
        public bool ViewAllowed {get;set;}

        /// <summary>
        /// Holds any members a newer sender includes that this class does not declare, so they
        /// survive a DataContractSerializer round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
