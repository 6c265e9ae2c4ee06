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
    }
}
