namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A provider. (provider_mstr)
    /// </summary>
    public class Provider
    {
        [Column("provider_id")]
        public Guid ProviderId { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("last_name")]
        public string LastName { get; set; }

        [Column("first_name")]
        public string FirstName { get; set; }

        [Column("middle_name")]
        public string MiddleName { get; set; }

        [Column("degree")]
        public string Degree { get; set; }

        [Column("national_provider_id")]
        public string NationalProviderId { get; set; }

        [Column("salutory_name")]
        public string SalutoryName { get; set; }

        [Column("email")]
        public string Email { get; set; }

        [Column("other_lic_id")]
        public string OtherLicId { get; set; }

        [Column("other_lic_desc")]
        public string OtherLicDescription { get; set; }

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

        [Column("delete_ind")]
        public bool DeleteInd { get; set; }
    }
}
