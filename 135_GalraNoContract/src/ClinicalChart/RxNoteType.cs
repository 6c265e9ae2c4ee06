namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "RxNoteType", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class RxNoteType : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string NoteTypeDescription { get; set; }

        [DataMember]
        public RxNoteTypeId NoteTypeId { get; set; }

        public RxNoteType()
        {
        }

        public RxNoteType(RxNoteTypeId noteTypeId, string noteTypeDescription)
        {
            NoteTypeId = noteTypeId;
            NoteTypeDescription = noteTypeDescription;
        }
    }
}
