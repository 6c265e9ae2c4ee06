namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ProviderOrder", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class ProviderOrder : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string DosageLow { get; set; }

        [DataMember]
        public string DosageUnitLow { get; set; }
    }
}
