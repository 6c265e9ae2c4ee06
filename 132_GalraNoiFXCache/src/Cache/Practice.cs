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
    }
}
