namespace GalraNo.Contract.PatientVitalSigns
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public class PatientVitalSignsAddRequest
    {
        [DataMember]
        public Guid EncounterLocationId { get; set; }

        [DataMember]
        public PatientVitalSigns PatientVitalSigns { get; set; }
    }
}
