namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A security group of an enterprise or practice. (security_groups)
    /// </summary>
    public class SecurityGroup
    {
        [Column("group_id")]
        public int GroupId { get; set; }

        [Column("enterprise_id")]
        public string EnterpriseId { get; set; }

        [Column("practice_id")]
        public string PracticeId { get; set; }
    }
}
