namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A provider's place in a practice. (provider_practice_mstr)
    /// </summary>
    public class ProviderPractice
    {
        [Column("provider_id")]
        public Guid ProviderId { get; set; }

        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [Column("practice_id")]
        public string PracticeId { get; set; }

        [Column("dea_nbr")]
        public string DeaNumber { get; set; }

        [Column("attending_ind")]
        public bool AttendingIndicator { get; set; }

        [Column("enable_paq_ind")]
        public bool EnablePaqIndicator { get; set; }

        [Column("delete_ind")]
        public bool DeleteIndicator { get; set; }
    }
}
