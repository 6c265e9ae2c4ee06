namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// This site. (local_site_info)
    /// </summary>
    public class LocalSite
    {
        [Column("site_id")]
        public string SiteId { get; set; }
    }
}
