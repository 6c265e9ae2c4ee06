namespace GalraNo.Contract.AllergyMaster
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.AllergyMaster")]
    public class AllergySeverity
    {
        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public bool DeleteIndicator { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
