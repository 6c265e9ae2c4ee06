namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "DiagnosisStatus", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class DiagnosisStatus : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public int UniqueId { get; set; }
    }
}
