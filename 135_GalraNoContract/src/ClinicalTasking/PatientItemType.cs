namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The kind of chart item a task is attached to.
    /// </summary>
    [DataContract(Name = "PatientItemType", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public enum PatientItemType
    {
        [EnumMember]
        Encounter
    }
}
