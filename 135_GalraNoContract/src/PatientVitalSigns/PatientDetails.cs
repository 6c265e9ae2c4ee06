namespace GalraNo.Contract.PatientVitalSigns
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientDetails", Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public class PatientDetails : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool IsDiabetic { get; set; }

        [DataMember]
        public string PatientGender { get; set; }

        [DataMember]
        public PatientTypes PatientType { get; set; }
    }
}
