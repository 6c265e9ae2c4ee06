namespace GalraNo.Contract.ProcedureMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ServiceCategoryMaster", Namespace = "GalraNo.Contract.ProcedureMaster")]
    public class ServiceCategoryMaster : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public System.Guid Id { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
