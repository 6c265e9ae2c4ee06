namespace GalraNo.Contract.PatientProblems
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Snomed", Namespace = "GalraNo.Contract.PatientProblems")]
    public class Snomed : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string ConceptId { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
