namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A user. (user_mstr)
    /// </summary>
    public class User
    {
        [Column("user_id")]
        public int UserId { get; set; }

        [Column("last_name")]
        public string LastName { get; set; }

        [Column("first_name")]
        public string FirstName { get; set; }

        [Column("mi")]
        public string MiddleInitial { get; set; }

        [Column("privacy_level")]
        public int PrivacyLevel { get; set; }
    }
}
