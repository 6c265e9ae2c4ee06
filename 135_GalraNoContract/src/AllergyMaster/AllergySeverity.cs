namespace GalraNo.Contract.AllergyMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "AllergySeverity", Namespace = "GalraNo.Contract.AllergyMaster")]
    public class AllergySeverity : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public bool DeleteIndicator { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
