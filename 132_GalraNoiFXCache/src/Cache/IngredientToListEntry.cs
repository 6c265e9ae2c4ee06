namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// An ingredient of a drug's ingredient list. (fdb_hicl_hic)
    /// </summary>
    public class IngredientToListEntry
    {
        [Column("hicl_seqno")]
        public int ListSequenceNumber { get; set; }

        [Column("hic_seqn")]
        public int IngredientCodeSequenceNumber { get; set; }
    }
}
