namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The prescription field a validation message is about.
    /// </summary>
    [DataContract(Name = "ValidationErrorFieldType", Namespace = "GalraNo.Contract.ClinicalChart")]
    public enum ValidationErrorFieldType
    {
        [EnumMember]
        Sig,

        [EnumMember]
        Quantity,

        [EnumMember]
        Refills,

        [EnumMember]
        StopDate,

        [EnumMember]
        Diagnosis,

        [EnumMember]
        Medication
    }
}
