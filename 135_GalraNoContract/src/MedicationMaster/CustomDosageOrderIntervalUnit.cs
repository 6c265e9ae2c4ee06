namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The time unit of a custom dosage interval.
    /// </summary>
    [DataContract(Name = "CustomDosageOrderIntervalUnit", Namespace = "GalraNo.Contract.MedicationMaster")]
    public enum CustomDosageOrderIntervalUnit
    {
        [EnumMember]
        Hour,

        [EnumMember]
        Day,

        [EnumMember]
        Week,

        [EnumMember]
        Month
    }
}
