namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A user's link to a provider in a practice. (user_provider_xref)
    /// </summary>
    public class UserProviderXref
    {
        [Column("user_id")]
        public int UserId { get; set; }

        [Column("provider_id")]
        public Guid ProviderId { get; set; }

        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [Column("practice_id")]
        public string PracticeId { get; set; }

        [Column("relationship_id")]
        public int RelationshipId { get; set; }

        [Column("effective_date")]
        public DateTime EffectiveDate { get; set; }

        [Column("end_date")]
        public DateTime EndDate { get; set; }
    }
}
