namespace GalraNo.Contract.PersonLookup
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The person details a duplicate check looks for.
    /// </summary>
    [DataContract(Name = "DuplicateCheckRequest", Namespace = "GalraNo.Contract.PersonLookup")]
    public class DuplicateCheckRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool CheckDupeDemo { get; set; }

        [DataMember]
        public bool CheckDupeSsn { get; set; }

        [DataMember]
        public DateTime DateOfBirth { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public bool ExcludeAllSsn { get; set; }

        [DataMember]
        public string ExcludeSsn { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public string Sex { get; set; }

        [DataMember]
        public string Ssn { get; set; }
    }
}
