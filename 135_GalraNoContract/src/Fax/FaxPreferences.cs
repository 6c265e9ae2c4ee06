namespace GalraNo.Contract.Fax
{
    using System.Runtime.Serialization;

    [DataContract(Name = "FaxPreferences", Namespace = "GalraNo.Contract.Fax")]
    public class FaxPreferences : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool EnableFaxCoverPage { get; set; }

        [DataMember]
        public bool SendFaxCoverPageByDefault { get; set; }
    }
}
