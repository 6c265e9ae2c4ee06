namespace GalraNo.Contract.Pharmacies
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PharmacySearchCriteria", Namespace = "GalraNo.Contract.Pharmacies")]
    public class PharmacySearchCriteria : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public string AddressLine2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PhoneNumber { get; set; }

        [DataMember]
        public int Radius { get; set; }

        [DataMember]
        public string SearchType { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string ZipCode { get; set; }

        [DataMember]
        public double longitude { get; set; }
    }
}
