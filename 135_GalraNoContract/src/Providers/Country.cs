namespace GalraNo.Contract.Providers
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Country", Namespace = "GalraNo.Contract.Providers")]
    public class Country : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
