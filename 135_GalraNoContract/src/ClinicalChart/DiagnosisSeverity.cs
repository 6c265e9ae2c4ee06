namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class DiagnosisSeverity
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public int UniqueId { get; set; }
    }
}
