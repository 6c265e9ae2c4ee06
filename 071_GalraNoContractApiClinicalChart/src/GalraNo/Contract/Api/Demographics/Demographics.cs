/*
 * Carries a patient's contact, address, emergency contact, pharmacy, insurance and primary care
 * details as data contracts for the API. Both classes implement IExtensibleDataObject, so the
 * DataContractSerializer stores members it does not recognize in ExtensionData and writes them
 * back out, letting data from a newer client pass through this version intact. Most string members
 * pair DataMember with a Column attribute giving a snake_case data name, while the looked-up names
 * of providers and pharmacies carry no Column attribute. Each Demographics holds any number of
 * Insurance entries in its insurance member.
 */
namespace GalraNo.Contract.Api.Demographics
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// Every member is a string except insurance, so an absent value is null rather than a default
    /// such as zero.
    /// </summary>
    [DataContract(Name = "Demographics", Namespace = "GalraNo.Contract.Api.Demographics")]
    public class Demographics : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("home_phone")]
        public string HomePhone { get; set; }
        [DataMember]
        [Column("day_phone")]
        public string DayPhone { get; set; }
        [DataMember]
        [Column("alt_phone")]
        public string AlternatePhone { get; set; }
        [DataMember]
        [Column("cell_phone")]
        public string CellPhone { get; set; }
        [DataMember]
        [Column("email_address")]
        public string Email { get; set; }
        [DataMember]
        [Column("address_line_1")]
        public string AddressLine1 { get; set; }
        [DataMember]
        [Column("address_line_2")]
        public string AddressLine2 { get; set; }
        [DataMember]
        [Column("city")]
        public string City { get; set; }
        [DataMember]
        [Column("state")]
        public string State { get; set; }
        [DataMember]
        [Column("zip")]
        public string Zip { get; set; }
        /// <summary>
        /// DataMember sets no Name, so this member and ssn serialize under their lowercase property
        /// names, while each Column name keeps its own casing, Sex here.
        /// </summary>
        [DataMember]
        [Column("Sex")]
        public string sex { get; set; }
        [DataMember]
        [Column("ssn")]
        public string ssn { get; set; }
        [DataMember]
        [Column("Marital_status")]
        public string MaritalStatus { get; set; }
        [DataMember]
        [Column("blood_type")]
        public string BloodType { get; set; }
        [DataMember]
        [Column("emer_phone")]
        public string EmergencyPhone { get; set; }
        [DataMember]
        [Column("emer_relation")]
        public string EmergencyRelation { get; set; }
        [DataMember]
        [Column("emer_addr1")]
        public string EmergencyAddress1 { get; set; }
        [DataMember]
        [Column("emer_addr2")]
        public string EmergencyAddress2 { get; set; }
        [DataMember]
        [Column("emer_city")]
        public string EmergencyCity { get; set; }
        [DataMember]
        [Column("emer_state")]
        public string EmergencyState { get; set; }
        [DataMember]
        [Column("emer_zip")]
        public string EmergencyZip { get; set; }
        [DataMember]
        [Column("emer_altphone")]
        public string EmergencyAlternatePhone { get; set; }
        [DataMember]
        [Column("emer_first")]
        public string EmergencyFirstName { get; set; }
        [DataMember]
        [Column("emer_last")]
        public string EmergencyLastName { get; set; }
        [DataMember]
        [Column("emer_mi")]
        public string EmergencyMiddleInitial { get; set; }
        /// <summary>
        /// Holds only the pharmacy key; the readable pharmacy details come in the PrimaryPharmacy
        /// and SecondaryPharmacy members further down, which have no Column attribute.
        /// </summary>
        [DataMember]
        [Column("pharmacy_code_1_id")]
        public string PrimaryPharmacy { get; set; }
        [DataMember]
        [Column("pharmacy_code_2_id")]
        public string SecondaryPharmacy { get; set; }
        /// <summary>
        /// Lowercase like sex and ssn, so the element is named insurance; it has no Column
        /// attribute and holds a sequence of Insurance records rather than one column value.
        /// </summary>
        [DataMember]
        public IEnumerable<Insurance> insurance { get; set; }
        [DataMember]
        [Column("race")]
        public string Race { get; set; }
        [DataMember]
        [Column("med_rec_nbr")]
        public string MedicalRecordNumber { get; set; }
        /// <summary>
        /// The full name has a Column mapping, but the separate first, last and middle initial
        /// members below do not, and nothing in this class ties them to it.
        /// </summary>
        [DataMember]
        [Column("primarycare_prov_name")]
        public string PrimaryCareProviderFullName { get; set; }
        [DataMember]
        public string PrimaryCareProviderFirstName { get; set; }

        [DataMember]
        public string PrimaryCareProviderLastName { get; set; }

        [DataMember]
        public string PrimaryCareProviderMiddleInitial { get; set; }

        [DataMember]
        public string PrimaryPharmacyName { get; set; }

        [DataMember]
        public string PrimaryPharmacyAdd1 { get; set; }

        [DataMember]
        public string PrimaryPharmacyAdd2 { get; set; } 

        [DataMember]
        public string PrimaryPharmacyFax { get; set; }

        [DataMember]
        public string PrimaryPharmacyPhone { get; set; }

        [DataMember]
        public string PrimaryPharmacyCity { get; set; }

        [DataMember]
        public string PrimaryPharmacyState { get; set; }

        [DataMember]
        public string PrimaryPharmacyZip { get; set; }

        [DataMember]
        public string PrimaryPharmacyModel { get; set; }

        [DataMember]
        public string SecondaryPharmacyName { get; set; }

        [DataMember]
        public string SecondaryPharmacyAdd1 { get; set; }

        [DataMember]
        public string SecondaryPharmacyAdd2 { get; set; }

        [DataMember]
        public string SecondaryPharmacyFax { get; set; }

        [DataMember]
        public string SecondaryPharmacyPhone { get; set; }

        [DataMember]
        public string SecondaryPharmacyCity { get; set; }

        [DataMember]
        public string SecondaryPharmacyState { get; set; }

        [DataMember]
        public string SecondaryPharmacyZip { get; set; }

        [DataMember]
        public string SecondaryPharmacyModel { get; set; }

    }

    /// <summary>
    /// One insurance entry of a patient. Guid, DateTime and bool members are value types and
    /// DataMember leaves IsRequired false, so a message that omits one deserializes to Guid.Empty,
    /// DateTime.MinValue or false instead of failing.
    /// </summary>
    [DataContract(Name = "Insurance", Namespace = "GalraNo.Contract.Api.Demographics")]
    public class Insurance : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("payer_id")]
        public Guid PayerId { get; set; }
        [DataMember]
        [Column("PN")]
        public string PayerName { get; set; }
        [DataMember]
        [Column("policy_exp_date")]
        public DateTime PolicyExpiryDate { get; set; }
        [DataMember]
        [Column("policy_eff_date")]
        public DateTime PolicyEffectiveDate { get; set; }
        [DataMember]
        [Column("active_ind")]
        public bool IsActive { get; set; }
        /// <summary>
        /// Priority is kept as the string from the def_cob column, not a number, so it compares as
        /// text.
        /// </summary>
        [DataMember]
        [Column("def_cob")]
        public string Priority { get; set; }
        /// <summary>
        /// Like IsActive, this is a plain bool: false when omitted, with no way to tell a missing
        /// value from an explicit false.
        /// </summary>
        [DataMember]
        [Column("patient_insurance")]
        public bool PatientInsurance { get; set; }
    }
}
