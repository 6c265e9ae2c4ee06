namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientSocialHistory", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientSocialHistory : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string AlcoholUsage { get; set; }

        [DataMember]
        public string RadonInHome { get; set; }

        [DataMember]
        public string SeatBeltsUsage { get; set; }

        [DataMember]
        public string TobaccoUsage { get; set; }

        [DataMember]
        public bool TravelExposure { get; set; }

        [DataMember]
        public bool TravelOutOfCountry { get; set; }

        [DataMember]
        public bool TravelOutOfState { get; set; }

        [DataMember]
        [Column("marital_status")]
        public string MaritalStatus { get; set; }

        [DataMember]
        [Column("religion")]
        public string Religion { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }
    }
}
