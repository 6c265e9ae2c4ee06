namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The priority of a task.
    /// </summary>
    [DataContract(Name = "TaskPriority", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public enum TaskPriority
    {
        [EnumMember]
        Normal,

        [EnumMember]
        Low,

        [EnumMember]
        High
    }
}
