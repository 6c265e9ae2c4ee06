namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    using GalraNo.iFX.Data.Entity;

    [DataContract(Name = "RxNote", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class RxNote : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("create_timestamp_tz")]
        public int CreateTimestampTimeZone { get; set; }

        [DataMember]
        [Column("created_by")]
        public string CreatedBy { get; set; }

        [DataMember]
        [Column("first_name")]
        public string FirstName { get; set; }

        [DataMember]
        [Column("last_name")]
        public string LastName { get; set; }

        [DataMember]
        [Column("modified_by")]
        public string ModifiedBy { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimestamp { get; set; }

        [DataMember]
        [Column("modify_timestamp_tz")]
        public int ModifyTimestampTimeZone { get; set; }

        [DataMember]
        [Column("uniq_id")]
        public string UniqueId { get; set; }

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
