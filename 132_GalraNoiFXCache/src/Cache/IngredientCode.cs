namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// An ingredient code and the root ingredient it belongs to. (fdb_hic)
    /// </summary>
    public class IngredientCode
    {
        [Column("hic_seqn")]
        public int SequenceNumber { get; set; }

        [Column("hic_root")]
        public int IngredientCodeRoot { get; set; }
    }
}
