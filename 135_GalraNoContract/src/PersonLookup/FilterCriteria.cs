namespace GalraNo.Contract.PersonLookup
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// What a person search looks for and who may see the results.
    /// </summary>
    [DataContract(Name = "FilterCriteria", Namespace = "GalraNo.Contract.PersonLookup")]
    public class FilterCriteria : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public SearchBy SearchBy { get; set; }

        [DataMember]
        public string SearchId { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public DateTime DateOfBirth { get; set; }

        [DataMember]
        public string HomePhone { get; set; }

        [DataMember]
        public string SSN { get; set; }

        [DataMember]
        public bool ReturnPatientsOnly { get; set; }

        [DataMember]
        public int PrivacyLevel { get; set; }

        [DataMember]
        public bool HasSecureLookupPermission { get; set; }

        [DataMember]
        public bool HasAdd2InclusionPermission { get; set; }

        [DataMember]
        public GaldaRelEnrollmentStatus EnrollmentStatus { get; set; }
    }
}
