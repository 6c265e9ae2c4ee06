namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A practice of an enterprise. (practice)
    /// </summary>
    public class Practice
    {
        [Column("practice_id")]
        public string PracticeId { get; set; }

        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [Column("practice_name")]
        public string PracticeName { get; set; }

        [Column("delete_ind")]
        public char DeleteIndicator { get; set; }

        [Column("address_line_1")]
        public string AddressLine1 { get; set; }

        [Column("address_line_2")]
        public string AddressLine2 { get; set; }

        [Column("city")]
        public string City { get; set; }

        [Column("state")]
        public string State { get; set; }

        [Column("zip")]
        public string ZipCode { get; set; }

        [Column("phone")]
        public string PhoneNumber { get; set; }

        [Column("fax")]
        public string FaxNumber { get; set; }
    }
}
