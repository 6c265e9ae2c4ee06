namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Name = "TaskPriority", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class TaskPriority : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Normal { get; set; }
    }
}
