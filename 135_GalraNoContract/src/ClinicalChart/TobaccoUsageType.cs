namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// One row of a patient's tobacco usage history (tobacco_usage_).
    /// </summary>
    [DataContract(Name = "TobaccoUsageType", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TobaccoUsageType : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("seq_no")]
        public Guid SequenceNumber { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("txt_max_tobacco_free_duration")]
        public string MaxTobaccoFreeDuration { get; set; }

        [DataMember]
        [Column("txt_pack_years")]
        public string PackYears { get; set; }

        [DataMember]
        [Column("txt_passive_exposure")]
        public string PassiveExposure { get; set; }

        [DataMember]
        [Column("txt_relapse_reason")]
        public string RelapseReason { get; set; }

        [DataMember]
        [Column("txt_tobacco_type")]
        public string TobaccoType { get; set; }

        [DataMember]
        [Column("txt_tobacco_use_status")]
        public string TobaccoUseStatus { get; set; }

        [DataMember]
        [Column("txt_total_pack_years")]
        public string TotalPackYears { get; set; }

        [DataMember]
        [Column("txt_tried_to_quit")]
        public string TriedToQuit { get; set; }

        [DataMember]
        [Column("txt_units_per_day")]
        public string UnitsPerDay { get; set; }

        [DataMember]
        [Column("txt_year_quit")]
        public string YearQuit { get; set; }

        [DataMember]
        [Column("txt_yrs_used")]
        public string YearsUsed { get; set; }

        [DataMember]
        [Column("txt_smoking_status")]
        public string SmokingStatus { get; set; }

        [DataMember]
        [Column("txt_tobacco_status")]
        public string TobaccoStatus { get; set; }
    }
}
