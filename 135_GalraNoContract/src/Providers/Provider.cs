namespace GalraNo.Contract.Providers
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Provider", Namespace = "GalraNo.Contract.Providers")]
    public class Provider : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
