namespace GalraNo.Contract.OrganizationalUnits
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Practice", Namespace = "GalraNo.Contract.OrganizationalUnits")]
    public class Practice : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PracticeId { get; set; }
    }
}
