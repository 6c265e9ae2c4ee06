namespace GalraNo.Contract.ElectronicContentLib
{
    using System.Runtime.Serialization;

    [DataContract(Name = "FileProperty", Namespace = "GalraNo.Contract.ElectronicContentLib")]
    public class FileProperty : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Dsn { get; set; }

        [DataMember]
        public string FileFormat { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string StorageType { get; set; }

        [DataMember]
        public string SubLocation { get; set; }
    }
}
