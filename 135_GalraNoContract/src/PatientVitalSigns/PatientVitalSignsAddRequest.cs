namespace GalraNo.Contract.PatientVitalSigns
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientVitalSignsAddRequest", Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public class PatientVitalSignsAddRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid EncounterLocationId { get; set; }

        [DataMember]
        public PatientVitalSigns PatientVitalSigns { get; set; }
    }
}
