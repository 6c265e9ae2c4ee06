namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// An allergy reaction. (allergy_reaction_mstr)
    /// </summary>
    public class AllergyReaction
    {
        [Column("reaction_id")]
        public string Id { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("delete_ind")]
        public char DeleteIndicator { get; set; }
    }
}
