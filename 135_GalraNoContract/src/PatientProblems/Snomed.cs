namespace GalraNo.Contract.PatientProblems
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Snomed", Namespace = "GalraNo.Contract.PatientProblems")]
    public class Snomed : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
