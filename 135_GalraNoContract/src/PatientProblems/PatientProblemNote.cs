namespace GalraNo.Contract.PatientProblems
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientProblemNote", Namespace = "GalraNo.Contract.PatientProblems")]
    public class PatientProblemNote : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
