namespace GalraNo.Contract.ProcedureMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ProcedureMaster", Namespace = "GalraNo.Contract.ProcedureMaster")]
    public class ProcedureMaster : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string CPT4CodeId { get; set; }

        [DataMember]
        public string ServiceItemDescription { get; set; }

        [DataMember]
        public string ServiceItemId { get; set; }
    }
}
