namespace GalraNo.Contract.Persons
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "Person", Namespace = "GalraNo.Contract.Persons")]
    public class Person : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string EnterpriseId { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public Guid PrimaryCareProviderId { get; set; }

        [DataMember]
        public string PrimaryCareProviderName { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public string AddressLine2 { get; set; }

        [DataMember]
        public string AltPhone { get; set; }

        [DataMember]
        public string AltPhoneExt { get; set; }

        [DataMember]
        public string CellPhone { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string ContactSeq { get; set; }

        [DataMember]
        public DateTime DateOfBirth { get; set; }

        [DataMember]
        public string DayPhone { get; set; }

        [DataMember]
        public string DayPhoneExt { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string HomePhone { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string Prefix { get; set; }

        [DataMember]
        public string SecondaryHomePhone { get; set; }

        [DataMember]
        public string Sex { get; set; }

        [DataMember]
        public string Ssn { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Suffix { get; set; }

        [DataMember]
        public string Zip { get; set; }

        public Person()
        {
        }

        /// <summary>
        /// A copy of another person, kept as the original when a person is changed.
        /// </summary>
        public Person(Person person)
        {
            EnterpriseId = person.EnterpriseId;
            PracticeId = person.PracticeId;
            PrimaryCareProviderId = person.PrimaryCareProviderId;
            PrimaryCareProviderName = person.PrimaryCareProviderName;
            AddressLine1 = person.AddressLine1;
            AddressLine2 = person.AddressLine2;
            AltPhone = person.AltPhone;
            AltPhoneExt = person.AltPhoneExt;
            CellPhone = person.CellPhone;
            City = person.City;
            ContactSeq = person.ContactSeq;
            DateOfBirth = person.DateOfBirth;
            DayPhone = person.DayPhone;
            DayPhoneExt = person.DayPhoneExt;
            FirstName = person.FirstName;
            HomePhone = person.HomePhone;
            LastName = person.LastName;
            MiddleName = person.MiddleName;
            PersonId = person.PersonId;
            Prefix = person.Prefix;
            SecondaryHomePhone = person.SecondaryHomePhone;
            Sex = person.Sex;
            Ssn = person.Ssn;
            State = person.State;
            Suffix = person.Suffix;
            Zip = person.Zip;
        }
    }
}
