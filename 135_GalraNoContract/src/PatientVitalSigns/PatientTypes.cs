namespace GalraNo.Contract.PatientVitalSigns
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The age group vital-sign ranges are chosen by.
    /// </summary>
    [DataContract(Name = "PatientTypes", Namespace = "GalraNo.Contract.PatientVitalSigns")]
    public enum PatientTypes
    {
        [EnumMember]
        Infant,
        [EnumMember]
        Children,
        [EnumMember]
        Adult
    }
}
