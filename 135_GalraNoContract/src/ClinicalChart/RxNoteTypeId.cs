namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "RxNoteTypeId", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum RxNoteTypeId
    {
        [EnumMember]
        NA,
        [EnumMember]
        Other
    }
}
