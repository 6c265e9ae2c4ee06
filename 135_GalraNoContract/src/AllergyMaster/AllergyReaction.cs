namespace GalraNo.Contract.AllergyMaster
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.AllergyMaster")]
    public class AllergyReaction
    {
        [DataMember]
        public bool DeleteIndicator { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Id { get; set; }
    }
}
