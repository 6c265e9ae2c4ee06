namespace GalraNo.Contract.OrganizationalUnits
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Enterprise", Namespace = "GalraNo.Contract.OrganizationalUnits")]
    public class Enterprise : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
