namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Name = "TaskWorkgroup", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class TaskWorkgroup : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
