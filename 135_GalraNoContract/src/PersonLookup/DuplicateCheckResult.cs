namespace GalraNo.Contract.PersonLookup
{
    using System.Runtime.Serialization;

    [DataContract(Name = "DuplicateCheckResult", Namespace = "GalraNo.Contract.PersonLookup")]
    public class DuplicateCheckResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
