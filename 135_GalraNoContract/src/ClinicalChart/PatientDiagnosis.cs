namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientDiagnosis", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientDiagnosis : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("chronic_ind")]
        public string ChronicInd { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("create_timestamp_tz")]
        public int CreateTimestampTz { get; set; }

        [DataMember]
        [Column("created_by")]
        public int CreatedBy { get; set; }

        [DataMember]
        [Column("date_diagnosed")]
        public DateTime DateDiagnosed { get; set; }

        [DataMember]
        [Column("date_onset_sympt")]
        public DateTime DateOnsetSympt { get; set; }

        [DataMember]
        [Column("date_resolved")]
        public DateTime DateResolved { get; set; }

        [DataMember]
        [Column("icd9cm_description")]
        public string Description { get; set; }

        [DataMember]
        [Column("diagnosis_code_id")]
        public string DiagnosisCodeId { get; set; }

        [DataMember]
        [Column("dx_priority")]
        public string DxPriority { get; set; }

        [DataMember]
        [Column("encounter_dx_priority")]
        public string EncounterDxPriority { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [DataMember]
        [Column("icd9cm_code_id")]
        public string IcdCodeId { get; set; }

        [DataMember]
        [Column("location_id")]
        public Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        [DataMember]
        [Column("modified_by")]
        public int ModifiedBy { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimestamp { get; set; }

        [DataMember]
        [Column("modify_timestamp_tz")]
        public int ModifyTimestampTz { get; set; }

        [DataMember]
        [Column("note")]
        public string Note { get; set; }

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
        public string ProviderName { get; set; }

        [DataMember]
        [Column("severity_id")]
        public string SeverityId { get; set; }

        [DataMember]
        [Column("source_product_id")]
        public string SourceProductId { get; set; }

        [DataMember]
        [Column("status_id")]
        public string StatusId { get; set; }

        [DataMember]
        [Column("uniq_id")]
        public Guid UniqueId { get; set; }

        [Column("description")]
        [DataMember]
        public string UserDescription { get; set; }
    }
}
