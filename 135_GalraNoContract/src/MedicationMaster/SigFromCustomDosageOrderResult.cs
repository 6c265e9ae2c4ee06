namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "SigFromCustomDosageOrderResult", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class SigFromCustomDosageOrderResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string SigDescription { get; set; }
    }
}
