namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientSocialHistory
    {
        [DataMember]
        public Guid EncounterId { get; set; }
    }
}
