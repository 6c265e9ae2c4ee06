namespace GalraNo.iFX.Cache
{
    using System;
    using GalraNo.iFX.Data.Entity;

    /// <summary>
    /// A diagnosis code of a code library. (diagnosis_code_mstr)
    /// </summary>
    public class DiagnosisCode
    {
        [Column("diagnosis_code_id")]
        public string CodeId { get; set; }

        [Column("diagnosis_code_lib_id")]
        public Guid CodeLibraryId { get; set; }

        [Column("description")]
        public string Description { get; set; }
    }
}
