namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class RxNote
    {
        [DataMember]
        [Column("medication_id")]
        public Guid MedicationId { get; set; }

        [DataMember]
        [Column("note")]
        public string Note { get; set; }

        [DataMember]
        [Column("note_id")]
        public Guid NoteId { get; set; }

        [DataMember]
        [Column("note_type")]
        public RxNoteTypeId NoteType { get; set; }
    }
}
