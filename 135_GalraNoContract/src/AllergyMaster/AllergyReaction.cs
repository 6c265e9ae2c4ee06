namespace GalraNo.Contract.AllergyMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "AllergyReaction", Namespace = "GalraNo.Contract.AllergyMaster")]
    public class AllergyReaction : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool DeleteIndicator { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Id { get; set; }
    }
}
