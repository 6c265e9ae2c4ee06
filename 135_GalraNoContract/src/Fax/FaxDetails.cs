namespace GalraNo.Contract.Fax
{
    using System.Runtime.Serialization;

    [DataContract(Name = "FaxDetails", Namespace = "GalraNo.Contract.Fax")]
    public class FaxDetails : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
