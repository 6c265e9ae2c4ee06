namespace GalraNo.Contract.PatientProblems
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientProblemNote", Namespace = "GalraNo.Contract.PatientProblems")]
    public class PatientProblemNote : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public System.Guid Id { get; set; }

        [DataMember]
        public System.Guid ProblemId { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public System.DateTime CreatedWhen { get; set; }
    }
}
