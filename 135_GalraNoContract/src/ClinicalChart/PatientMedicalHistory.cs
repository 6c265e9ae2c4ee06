namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientMedicalHistory
    {
        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
