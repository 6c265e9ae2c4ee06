namespace GalraNo.Contract.MedicationMaster
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "CustomDosageOrderSettings", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class CustomDosageOrderSettings : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<string> AdminOptions { get; set; }

        [DataMember]
        public IEnumerable<SigUnit> QuantityOptions { get; set; }

        [DataMember]
        public List<string> RouteOptions { get; set; }
    }
}
