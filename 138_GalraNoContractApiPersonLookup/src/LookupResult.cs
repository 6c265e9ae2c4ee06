namespace GalraNo.Contract.Api.PersonLookup
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A person found by a lookup, as the client shows it.
    /// </summary>
    [DataContract(Name = "LookupResult", Namespace = "GalraNo.Contract.Api.PersonLookup")]
    public class LookupResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public Guid PatientPersonId { get; set; }

        [DataMember]
        public bool HideDemographics { get; set; }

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

        public LookupResult()
        {
        }

        public LookupResult(Guid personId, Guid patientPersonId, bool hideDemographics, string lastName, string firstName, string middleName, string addressLine1, string addressLine2, string city, string state, string zipCode, string sex, DateTime dateOfBirth, string homePhone, string ssn, string medicalRecordNumber)
        {
            PersonId = personId;
            PatientPersonId = patientPersonId;
            HideDemographics = hideDemographics;
            LastName = lastName;
            FirstName = firstName;
            MiddleName = middleName;
            AddressLine1 = addressLine1;
            AddressLine2 = addressLine2;
            City = city;
            State = state;
            ZipCode = zipCode;
            Sex = sex;
            DateOfBirth = dateOfBirth;
            HomePhone = homePhone;
            SSN = ssn;
            MedicalRecordNumber = medicalRecordNumber;
        }
    }
}
