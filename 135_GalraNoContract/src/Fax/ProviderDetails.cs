namespace GalraNo.Contract.Fax
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ProviderDetails", Namespace = "GalraNo.Contract.Fax")]
    public class ProviderDetails : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string ProviderName { get; set; }

        [DataMember]
        public string NationalProviderId { get; set; }
    }
}
