namespace GalraNo.Contract.AllergyMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "AllergyMaster", Namespace = "GalraNo.Contract.AllergyMaster")]
    public class AllergyMaster : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string AllergyId { get; set; }

        [DataMember]
        public string AllergyType { get; set; }

        [DataMember]
        public AllergyTypeId AllergyTypeId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LegacyAllergyType { get; set; }

        [DataMember]
        public int LegacyAllergyTypeId { get; set; }
    }
}
