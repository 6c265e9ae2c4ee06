namespace GalraNo.Contract.Erx
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "ErxRefillDetails", Namespace = "GalraNo.Contract.Erx")]
    public class ErxRefillDetails : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        public string DaysSupply { get; set; }

        [DataMember]
        public string DeaClass { get; set; }

        [DataMember]
        public string LastFillDate { get; set; }

        [DataMember]
        public Guid MessageId { get; set; }

        [DataMember]
        public string NdcId { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string PharmacyAddressLine1 { get; set; }

        [DataMember]
        public string PharmacyCity { get; set; }

        [DataMember]
        public Guid PharmacyId { get; set; }

        [DataMember]
        public string PharmacyName { get; set; }

        [DataMember]
        public string PharmacyPhone { get; set; }

        [DataMember]
        public string PharmacyState { get; set; }

        [DataMember]
        public string PharmacyZip { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string RequestedAmount { get; set; }

        [DataMember]
        public string RequestedMed { get; set; }

        [DataMember]
        public string RequestedRefillQuantity { get; set; }

        [DataMember]
        public string Sig { get; set; }
    }
}
