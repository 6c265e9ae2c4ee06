namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "PatientProcedure", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientProcedure : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public decimal UnitFee { get; set; }

        [DataMember]
        [Column("amount")]
        public decimal Amount { get; set; }

        [DataMember]
        [Column("cpt4_code_id")]
        public string Cpt4CodeId { get; set; }

        [DataMember]
        [Column("create_timestamp_tz")]
        public int CreateTimestampTz { get; set; }

        [DataMember]
        [Column("created_by")]
        public int CreatedBy { get; set; }

        [DataMember]
        [Column("delete_ind")]
        public bool DeleteIndicator { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_1")]
        public string DiagnosisCodeId1 { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_2")]
        public string DiagnosisCodeId2 { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_3")]
        public string DiagnosisCodeId3 { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_4")]
        public string DiagnosisCodeId4 { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_5")]
        public string DiagnosisCodeId5 { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_6")]
        public string DiagnosisCodeId6 { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_7")]
        public string DiagnosisCodeId7 { get; set; }

        [DataMember]
        [Column("diagnosis_code_id_8")]
        public string DiagnosisCodeId8 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_1")]
        public Guid DiagnosisCodeLibId1 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_2")]
        public Guid DiagnosisCodeLibId2 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_3")]
        public Guid DiagnosisCodeLibId3 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_4")]
        public Guid DiagnosisCodeLibId4 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_5")]
        public Guid DiagnosisCodeLibId5 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_6")]
        public Guid DiagnosisCodeLibId6 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_7")]
        public Guid DiagnosisCodeLibId7 { get; set; }

        [DataMember]
        [Column("diagnosis_code_lib_id_8")]
        public Guid DiagnosisCodeLibId8 { get; set; }

        [DataMember]
        [Column("enc_timestamp")]
        public DateTime EncTimestamp { get; set; }

        [DataMember]
        [Column("enc_id")]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string EncounterTimeZoneAbbreviation { get; set; }

        [DataMember]
        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [DataMember]
        [Column("location_id")]
        public Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        [DataMember]
        [Column("modified_by")]
        public int ModifiedBy { get; set; }

        [DataMember]
        [Column("modifier_id_1")]
        public string ModifierId1 { get; set; }

        [DataMember]
        [Column("modifier_id_2")]
        public string ModifierId2 { get; set; }

        [DataMember]
        [Column("modifier_id_3")]
        public string ModifierId3 { get; set; }

        [DataMember]
        [Column("modifier_id_4")]
        public string ModifierId4 { get; set; }

        [DataMember]
        [Column("modify_timestamp_tz")]
        public int ModifyTimestampTz { get; set; }

        [DataMember]
        [Column("note")]
        public string Note { get; set; }

        [DataMember]
        public Guid PayerId { get; set; }

        [DataMember]
        [Column("person_id")]
        public Guid PersonId { get; set; }

        [DataMember]
        [Column("place_of_service")]
        public string PlaceOfService { get; set; }

        [DataMember]
        [Column("practice_id")]
        public string PracticeId { get; set; }

        [DataMember]
        [Column("provider_id")]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string ProviderName { get; set; }

        [DataMember]
        [Column("quadrant")]
        public string Quadrant { get; set; }

        [DataMember]
        [Column("service_date")]
        public DateTime ServiceDate { get; set; }

        [DataMember]
        [Column("service_item_desc")]
        public string ServiceItemDesc { get; set; }

        [DataMember]
        [Column("service_item_id")]
        public string ServiceItemId { get; set; }

        [DataMember]
        [Column("service_item_lib_id")]
        public Guid ServiceItemLibId { get; set; }

        [DataMember]
        [Column("source_product_id")]
        public string SourceProductId { get; set; }

        [DataMember]
        [Column("suppress_billing_ind")]
        public string SuppressBillingInd { get; set; }

        [DataMember]
        [Column("surface")]
        public string Surface { get; set; }

        [DataMember]
        [Column("tooth")]
        public string Tooth { get; set; }

        [DataMember]
        [Column("uniq_id")]
        public Guid UniqId { get; set; }

        [DataMember]
        [Column("units")]
        public decimal Units { get; set; }
    }
}
