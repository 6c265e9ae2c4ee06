namespace GalraNo.Contract.PersonLookup
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A person found by a search, as the lookup data access reads it.
    /// </summary>
    [DataContract(Name = "LookupResult", Namespace = "GalraNo.Contract.PersonLookup")]
    public class LookupResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid PatientPersonId { get; set; }

        [DataMember]
        public bool EnterpriseChart { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public string AddressLine2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string ZipCode { get; set; }

        [DataMember]
        public string Sex { get; set; }

        [DataMember]
        public DateTime DateOfBirth { get; set; }

        [DataMember]
        public string HomePhone { get; set; }

        [DataMember]
        public string SSN { get; set; }

        [DataMember]
        public string MedicalRecordNumber { get; set; }
    }
}
