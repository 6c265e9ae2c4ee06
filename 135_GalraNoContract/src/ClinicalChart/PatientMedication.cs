namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.Contract.MedicationMaster;
    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientMedication", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientMedication : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("prior_auth_id")]
        public string PriorAuthorizationId { get; set; }

        [DataMember]
        [Column("brand_name")]
        public string BrandName { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreatedWhen { get; set; }

        [DataMember]
        [Column("custom_dosage_order_id")]
        public Guid CustomDosageId { get; set; }

        [DataMember]
        public CustomDosageOrder CustomSig { get; set; }

        [DataMember]
        public string DeaId { get; set; }

        [DataMember]
        [Column("dispense_as_written_ind")]
        public bool DispenseAsWritten { get; set; }

        /// <summary>
        /// The dosage of the medication's order, worked out on reading (as DosageUnits).
        /// </summary>
        [DataMember]
        public string Dosage { get; set; }

        [DataMember]
        public string DosageUnits { get; set; }

        [DataMember]
        public int Duration { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [DataMember]
        [Column("gcn_seqno")]
        public int GCN_SeqNo { get; set; }

        [DataMember]
        [Column("generic_indicator")]
        public string GenericIndicator { get; set; }

        [DataMember]
        [Column("generic_name")]
        public string GenericName { get; set; }

        [DataMember]
        [Column("hicl_seqno")]
        public int HICLSeqNo { get; set; }

        [DataMember]
        public bool IsControlledSubstance { get; set; }

        [DataMember]
        [Column("generic_ok_ind")]
        public bool IsGenericAllowed { get; set; }

        [DataMember]
        [Column("selected_generic_ind")]
        public bool IsGenericSelected { get; set; }

        [DataMember]
        [Column("prescribed_else_ind")]
        public bool IsPrescribedElse { get; set; }

        [DataMember]
        [Column("date_last_refilled")]
        public DateTime LastFilledDate { get; set; }

        [DataMember]
        [Column("location_id")]
        public Guid LocationId { get; set; }

        [DataMember]
        public bool MarkedAsIneffective { get; set; }

        [DataMember]
        [Column("medid")]
        public int MedIdFromPatientMedication { get; set; }

        [DataMember]
        [Column("medication_name")]
        public string MedicationName { get; set; }

        [DataMember]
        [Column("ndc_id")]
        public string NDC_ID { get; set; }

        /// <summary>
        /// The name the medication was recorded under, for one the catalogue does not name.
        /// </summary>
        [DataMember]
        [Column("patient_medication_name")]
        public string PatientMedicationName { get; set; }

        [DataMember]
        public RxNote Note { get; set; }

        [DataMember]
        [Column("org_refills")]
        public string OrgRefills { get; set; }

        [DataMember]
        [Column("poeostrid")]
        public int POEOStrId { get; set; }

        [DataMember]
        [Column("person_id")]
        public Guid PersonId { get; set; }

        [DataMember]
        [Column("practice_id")]
        public string PracticeId { get; set; }

        [DataMember]
        [Column("provider_id")]
        public Guid ProviderId { get; set; }

        [DataMember]
        [Column("rx_quantity")]
        public string RXQuantity { get; set; }

        [DataMember]
        [Column("rx_refills")]
        public string RXRefills { get; set; }

        [DataMember]
        [Column("refill_limit_date")]
        public DateTime RefillLimitDate { get; set; }

        [DataMember]
        [Column("refill_limit")]
        public bool RefillLimitIndicator { get; set; }

        [DataMember]
        [Column("refills_left")]
        public int RefillsLeft { get; set; }

        [DataMember]
        [Column("renew_parent_id")]
        public Guid RenewParentId { get; set; }

        [DataMember]
        [Column("rx_special_instruction")]
        public string RxSpecialInstruction { get; set; }

        [DataMember]
        [Column("ng_med_rx_unit_code")]
        public string RxUnitCode { get; set; }

        [DataMember]
        [Column("rx_units")]
        public string RxUnits { get; set; }

        [DataMember]
        [Column("sig_codes")]
        public string SigCodes { get; set; }

        [DataMember]
        [Column("sig_desc")]
        public string SigDescription { get; set; }

        [DataMember]
        [Column("start_date")]
        public DateTime StartDate { get; set; }

        [DataMember]
        [Column("date_stopped")]
        public DateTime StopDate { get; set; }

        [DataMember]
        [Column("uniq_id")]
        public Guid UniqueId { get; set; }

        /// <summary>
        /// A shallow copy, kept as the original when a medication is changed.
        /// </summary>
        public PatientMedication Copy()
        {
            return (PatientMedication)MemberwiseClone();
        }
    }
}
