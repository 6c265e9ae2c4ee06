namespace GalraNo.Contract.Pharmacies
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "Pharmacy", Namespace = "GalraNo.Contract.Pharmacies")]
    public class Pharmacy : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string ActiveErxInd { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public string AddressLine2 { get; set; }

        [DataMember]
        public string AlternatePhoneNumber { get; set; }

        [DataMember]
        public string AlternatePhoneNumberDescription { get; set; }

        [DataMember]
        public string ChiefPharmName { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string Fax { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NcpdpId { get; set; }

        [DataMember]
        public Guid PharmacyId { get; set; }

        [DataMember]
        public string PharmacyModel { get; set; }

        [DataMember]
        public int PharmacyType { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public string RxByFaxInd { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public DateTime SurescriptsEnrollDate { get; set; }

        [DataMember]
        public DateTime SurescriptsUnenrollDate { get; set; }

        [DataMember]
        public string Zip { get; set; }
    }
}
