namespace GalraNo.Contract.PatientVitalSigns
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public class PatientDetails
    {
        [DataMember]
        public bool IsDiabetic { get; set; }

        [DataMember]
        public string PatientGender { get; set; }

        [DataMember]
        public PatientTypes PatientType { get; set; }
    }
}
