namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A pharmacy. (pharmacy_mstr)
    /// </summary>
    public class Pharmacy
    {
        [Column("pharmacy_id")]
        public Guid PharmacyId { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("address_line_1")]
        public string AddressLine1 { get; set; }

        [Column("address_line_2")]
        public string AddressLine2 { get; set; }

        [Column("city")]
        public string City { get; set; }

        [Column("state")]
        public string State { get; set; }

        [Column("zip")]
        public string Zip { get; set; }

        [Column("phone")]
        public string Phone { get; set; }

        [Column("alt_phone")]
        public string AlternatePhone { get; set; }

        [Column("alt_phone_desc")]
        public string AltPhoneDesc { get; set; }

        [Column("fax")]
        public string Fax { get; set; }

        [Column("ncpdp_id")]
        public string NcpdpId { get; set; }

        [Column("chief_pharm_name")]
        public string ChiefPharmName { get; set; }

        [Column("rx_by_fax_ind")]
        public string RxByFaxInd { get; set; }

        [Column("mail_order_ind")]
        public string MailOrderInd { get; set; }

        [Column("pharmacy_model")]
        public string PharmacyModel { get; set; }

        [Column("active_erx_ind")]
        public string ActiveErxInd { get; set; }

        [Column("surescripts_enroll_date")]
        public DateTime SurescriptsEnrollDate { get; set; }

        [Column("surescripts_unenroll_date")]
        public DateTime SurescriptsUnenrollDate { get; set; }

        [Column("rxhub_enroll_date")]
        public DateTime RxhubEnrollDate { get; set; }

        [Column("rxhub_unenroll_date")]
        public DateTime RxhubUnenrollDate { get; set; }

        [Column("delete_ind")]
        public string DeleteInd { get; set; }
    }
}
