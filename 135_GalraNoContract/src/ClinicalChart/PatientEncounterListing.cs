namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientEncounterListing", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientEncounterListing : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public DateTime EncounterTimestamp { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public bool LockedIndicator { get; set; }

        [DataMember]
        public string TimeZoneAbbreviation { get; set; }
    }
}
