namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A code of a code type. (code_tables)
    /// </summary>
    public class CodeTable
    {
        [Column("code_type")]
        public string CodeType { get; set; }

        [Column("code")]
        public string Code { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("delete_ind")]
        public char DeleteIndicator { get; set; }
    }
}
