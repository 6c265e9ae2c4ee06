namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A location. (location_mstr)
    /// </summary>
    public class Location
    {
        [Column("location_id")]
        public Guid LocationId { get; set; }

        [Column("location_name")]
        public string LocationName { get; set; }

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
