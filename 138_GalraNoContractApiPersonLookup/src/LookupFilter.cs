namespace GalraNo.Contract.Api.PersonLookup
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// What the caller searches persons by, one page at a time.
    /// </summary>
    [DataContract(Name = "LookupFilter", Namespace = "GalraNo.Contract.Api.PersonLookup")]
    public class LookupFilter : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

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
        public string MedicalRecordNumber { get; set; }

        [DataMember]
        public bool IsGaldaRelEnabled { get; set; }

        [DataMember]
        public int PageNumber { get; set; }

        [DataMember]
        public int PageSize { get; set; }
    }
}
