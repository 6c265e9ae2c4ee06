namespace GalraNo.Contract.OrganizationalUnits
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Location", Namespace = "GalraNo.Contract.OrganizationalUnits")]
    public class Location : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
