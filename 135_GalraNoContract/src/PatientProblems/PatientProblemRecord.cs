namespace GalraNo.Contract.PatientProblems
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientProblemRecord", Namespace = "GalraNo.Contract.PatientProblems")]
    public class PatientProblemRecord : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        public string DateResolved { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public int ModifiedBy { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public int? ResolvedBy { get; set; }
    }
}
