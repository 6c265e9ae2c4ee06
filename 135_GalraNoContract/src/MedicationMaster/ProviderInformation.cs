namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ProviderInformation", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class ProviderInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
