namespace GalraNo.Contract.ProcedureMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "SearchCriteria", Namespace = "GalraNo.Contract.ProcedureMaster")]
    public class SearchCriteria : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
