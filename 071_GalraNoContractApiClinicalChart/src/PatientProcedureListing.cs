/*
 * Data contract for one procedure row, returned by the charge manager's GetSummary and
 * GetPatientProcedures. Each row holds the service item, encounter, provider, four diagnosis code
 * and description slots, a Cpt4CodeId and the location. Most properties carry a Column attribute
 * with a snake_case name, but the last three carry none. It does not implement
 * IExtensibleDataObject, so unknown incoming members are dropped.
 */
using System;
using System.Runtime.Serialization;
using GalraNo.iFX.Data.Entity;

namespace GalraNo.Contract.Api.ClinicalChart
{
    [DataContractAttribute(Name = "PatientProcedureListing", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientProcedureListing
    {
        /// <summary>
        /// The property is named UniqId and its column name is uniq_id. The wire name follows the
        /// property, not the column.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute("uniq_id")]
        public Guid UniqId { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("service_item_id")]
        public string ServiceItemId { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("service_item_desc")]
        public string ServiceItemDesc { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("enc_id")]
        public Guid EncounterId { get; set; }

        /// <summary>
        /// EncTimestamp and ServiceDate are separate DateTimes, so a row's service date can differ
        /// from its encounter timestamp.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute("enc_timestamp")]
        public DateTime EncTimestamp { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("service_date")]
        public DateTime ServiceDate { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("provider_id")]
        public Guid ProviderId { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("provider_description")]
        public string ProviderName { get; set; }

        /// <summary>
        /// The diagnosis slots are numbered 1 to 4, and code N pairs with description N. For
        /// example, Diagnosis2CodeId goes with Diagnosis2Description.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_code_id_1")]
        public string Diagnosis1CodeId { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_code_id_2")]
        public string Diagnosis2CodeId { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_code_id_3")]
        public string Diagnosis3CodeId { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_code_id_4")]
        public string Diagnosis4CodeId { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_description_1")]
        public string Diagnosis1Description { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_description_2")]
        public string Diagnosis2Description { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_description_3")]
        public string Diagnosis3Description { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("diagnosis_description_4")]
        public string Diagnosis4Description { get; set; }

        [DataMemberAttribute]
        [ColumnAttribute("cpt4_code_id")]
        public string Cpt4CodeId { get; set; }

        [DataMemberAttribute]
        public Guid LocationId { get; set; }
        [DataMemberAttribute]
        public string LocationName { get; set; }

        /// <summary>
        /// The time zone is carried as a separate string because EncTimestamp, as a DateTime, holds
        /// no zone of its own.
        /// </summary>
        [DataMemberAttribute]
        public string EncounterTimeZoneAbbreviation { get; set; }
    }
}
