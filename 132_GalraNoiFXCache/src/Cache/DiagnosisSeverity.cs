namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A diagnosis severity. (diagnosis_severity_mstr)
    /// </summary>
    public class DiagnosisSeverity
    {
        [Column("severity_id")]
        public int SeverityId { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("note")]
        public string Note { get; set; }

        [Column("delete_ind")]
        public bool DeleteIndicator { get; set; }
    }
}
