namespace GalraNo.Contract.OrganizationalUnits
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.OrganizationalUnits")]
    public class Practice
    {
        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PracticeId { get; set; }
    }
}
