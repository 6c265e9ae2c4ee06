namespace GalraNo.Contract.ECL
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "StoreImageRequest", Namespace = "GalraNo.Contract.ECL")]
    public class StoreImageRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string BasePath { get; set; }

        [DataMember]
        public FileFormat BinaryType { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string FileBytes { get; set; }

        [DataMember]
        public Guid FileKey { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public int ModifiedBy { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public DocumentRepository repository { get; set; }
    }
}
