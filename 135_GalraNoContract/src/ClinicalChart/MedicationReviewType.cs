namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "MedicationReviewType", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum MedicationReviewType
    {
        [EnumMember]
        NoMedication
    }
}
