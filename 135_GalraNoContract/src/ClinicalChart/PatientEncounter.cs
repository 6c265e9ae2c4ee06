namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientEncounter", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientEncounter : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("admit_date")]
        public string AdmitDate { get; set; }

        [DataMember]
        [Column("billable_ind")]
        public bool BillableIndicator { get; set; }

        [DataMember]
        [Column("billable_timestamp")]
        public DateTime BillableTimestamp { get; set; }

        [DataMember]
        [Column("billable_timestamp_tz")]
        public int BillableTimestampTimeZone { get; set; }

        [DataMember]
        public string BpDiastolic { get; set; }

        [DataMember]
        public string BpSystolic { get; set; }

        [DataMember]
        [Column("case_id")]
        public string CaseId { get; set; }

        [DataMember]
        [Column("casemgt_case_id")]
        public Guid CaseManagementId { get; set; }

        [DataMember]
        [Column("clinical_ind")]
        public bool ClinicalIndicator { get; set; }

        [DataMember]
        [Column("cob1_insured_person_id")]
        public Guid Cob1InsuredPersonId { get; set; }

        [DataMember]
        [Column("cob1_payer_id")]
        public Guid Cob1PayerId { get; set; }

        [DataMember]
        [Column("cob1_person_payer_id")]
        public Guid Cob1PersonPayerId { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("created_by")]
        public int CreatedBy { get; set; }

        [DataMember]
        public string Degree { get; set; }

        [DataMember]
        [Column("discharge_date")]
        public string DischargeDate { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("enc_nbr")]
        public int EncounterNumber { get; set; }

        [DataMember]
        [Column("enc_status")]
        public string EncounterStatus { get; set; }

        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncounterTimestamp { get; set; }

        [DataMember]
        [Column("enc_timestamp_tz")]
        public int EncounterTimestampTimeZone { get; set; }

        [DataMember]
        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [DataMember]
        [Column("group_enc_id")]
        public Guid GroupEncounterId { get; set; }

        [DataMember]
        [Column("guar_id")]
        public Guid GuarId { get; set; }

        [DataMember]
        [Column("guar_type")]
        public string GuarType { get; set; }

        [DataMember]
        [Column("location_id")]
        public Guid LocationId { get; set; }

        [DataMember]
        [Column("lock_timestamp")]
        public DateTime LockTimestamp { get; set; }

        [DataMember]
        public int LockTimestampTimeZone { get; set; }

        [DataMember]
        [Column("lock_ind")]
        public bool LockedIndicator { get; set; }

        [DataMember]
        [Column("modified_by")]
        public int ModifiedBy { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimestamp { get; set; }

        [DataMember]
        [Column("onset_date")]
        public string OnsetDate { get; set; }

        [DataMember]
        [Column("onset_time")]
        public string OnsetTime { get; set; }

        [DataMember]
        [Column("optical_ind")]
        public bool OpticalIndicator { get; set; }

        [DataMember]
        [Column("parent_enc_id")]
        public Guid ParentEncounterId { get; set; }

        [DataMember]
        [Column("person_id")]
        public Guid PersonId { get; set; }

        [DataMember]
        [Column("practice_id")]
        public string PracticeId { get; set; }

        [DataMember]
        public string PrimErBillingStatus { get; set; }

        [DataMember]
        public bool PrintStatementIndicator { get; set; }

        [DataMember]
        public string Pulse { get; set; }

        [DataMember]
        [Column("refer_provider_id")]
        public Guid ReferProviderId { get; set; }

        [DataMember]
        [Column("refer_provider_name")]
        public string ReferProviderName { get; set; }

        [DataMember]
        [Column("remarks")]
        public string Remarks { get; set; }

        [DataMember]
        [Column("rendering_provider_id")]
        public Guid RenderingProviderId { get; set; }

        [DataMember]
        public string SalutoryName { get; set; }

        [DataMember]
        public string SecErBillingStatus { get; set; }

        [DataMember]
        public bool SimEmrPromptIndicator { get; set; }

        [DataMember]
        [Column("site_id")]
        public string SiteId { get; set; }

        [DataMember]
        [Column("source_product_id")]
        public string SourceProductId { get; set; }

        [DataMember]
        public string TimeZoneAbbreviation { get; set; }
    }
}
