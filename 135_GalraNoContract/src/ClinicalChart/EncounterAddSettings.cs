namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "EncounterAddSettings", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class EncounterAddSettings : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool AddPatientEncounterOnlyIndicator { get; set; }

        [DataMember]
        public bool CopyEncounterPayersIndicator { get; set; }

        [DataMember]
        public bool DefaultEncounterDetailsIndicator { get; set; }

        [DataMember]
        public bool DefaultEncounterDiagsIndicator { get; set; }

        [DataMember]
        public bool DefaultEncounterInsuranceIndicator { get; set; }

        [DataMember]
        public Guid PreviousBillableEncounterId { get; set; }

        [DataMember]
        public Guid PreviousEncounterId { get; set; }
    }
}
