namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientOrderSettings
    {
        [DataMember]
        public bool ViewAllowed { get; set; }
    }
}
