namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Name = "TaskTab", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class TaskTab : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
