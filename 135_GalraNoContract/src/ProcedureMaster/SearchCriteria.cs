namespace GalraNo.Contract.ProcedureMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "SearchCriteria", Namespace = "GalraNo.Contract.ProcedureMaster")]
    public class SearchCriteria : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string SearchPhrase { get; set; }

        [DataMember]
        public bool StartWith { get; set; }
    }
}
