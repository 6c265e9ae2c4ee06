namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A kind of user-provider link. (user_provider_relationship)
    /// </summary>
    public class UserProviderRelationship
    {
        [Column("relationship_id")]
        public int RelationshipId { get; set; }

        [Column("relationship_desc")]
        public string RelationshipDesc { get; set; }
    }
}
