namespace GalraNo.Contract.DiagnosisMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "DiagnosisMaster", Namespace = "GalraNo.Contract.DiagnosisMaster")]
    public class DiagnosisMaster : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string DiagnosisCodeId { get; set; }

        [DataMember]
        public string IcdCodeId { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
