namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ProviderInformation", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class ProviderInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public System.Guid ProviderId { get; set; }

        [DataMember]
        public string ProviderName { get; set; }
    }
}
