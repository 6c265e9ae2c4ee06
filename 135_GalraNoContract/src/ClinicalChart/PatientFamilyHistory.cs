namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientFamilyHistory
    {
        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
