namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// An enterprise. (enterprise)
    /// </summary>
    public class Enterprise
    {
        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [Column("enterprise_name")]
        public string EnterpriseName { get; set; }

        [Column("delete_ind")]
        public char DeleteIndicator { get; set; }
    }
}
