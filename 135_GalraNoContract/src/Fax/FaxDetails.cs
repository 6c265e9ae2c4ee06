namespace GalraNo.Contract.Fax
{
    using System.Runtime.Serialization;

    [DataContract(Name = "FaxDetails", Namespace = "GalraNo.Contract.Fax")]
    public class FaxDetails : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string FaxNumber { get; set; }

        [DataMember]
        public string RecipientName { get; set; }

        [DataMember]
        public bool IncludeCoverPage { get; set; }

        [DataMember]
        public string Comments { get; set; }
    }
}
