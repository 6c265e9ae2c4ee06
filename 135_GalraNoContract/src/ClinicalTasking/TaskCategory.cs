namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Name = "TaskCategory", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class TaskCategory : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
