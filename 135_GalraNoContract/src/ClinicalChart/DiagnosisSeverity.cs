namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "DiagnosisSeverity", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class DiagnosisSeverity : IExtensibleDataObject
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
