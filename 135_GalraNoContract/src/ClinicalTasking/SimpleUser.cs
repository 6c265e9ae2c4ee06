namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Name = "SimpleUser", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class SimpleUser : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
