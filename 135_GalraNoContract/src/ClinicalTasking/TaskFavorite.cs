namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Name = "TaskFavorite", Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class TaskFavorite : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
