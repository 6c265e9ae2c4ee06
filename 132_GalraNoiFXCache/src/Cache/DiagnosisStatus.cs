namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A diagnosis status. (diagnosis_status_mstr)
    /// </summary>
    public class DiagnosisStatus
    {
        [Column("status_id")]
        public int StatusId { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("note")]
        public string Note { get; set; }

        [Column("delete_ind")]
        public bool DeleteIndicator { get; set; }
    }
}
