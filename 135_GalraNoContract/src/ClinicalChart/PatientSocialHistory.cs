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
        public AlcoholUsage AlcoholUsage { get; set; }

        [DataMember]
        public RadonInHome RadonInHome { get; set; }

        [DataMember]
        public SeatBeltsUsage SeatBeltsUsage { get; set; }

        [DataMember]
        public TobaccoUsage TobaccoUsage { get; set; }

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
        [Column("enc_id")]
        public Guid EncounterId { get; set; }
    }
}
