namespace GalraNo.Contract.ECL
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "UserProviderLink", Namespace = "GalraNo.Contract.ECL")]
    public class UserProviderLink : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Degree { get; set; }

        [DataMember]
        public bool DeleteInd { get; set; }

        [DataMember]
        public DateTime EffectiveDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string RelationshipDesc { get; set; }

        [DataMember]
        public int UserId { get; set; }
    }
}
