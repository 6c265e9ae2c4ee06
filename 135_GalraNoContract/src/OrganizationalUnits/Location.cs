namespace GalraNo.Contract.OrganizationalUnits
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Location", Namespace = "GalraNo.Contract.OrganizationalUnits")]
    public class Location : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public System.Guid LocationId { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
