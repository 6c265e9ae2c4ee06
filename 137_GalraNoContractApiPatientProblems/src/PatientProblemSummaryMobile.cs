namespace GalraNo.Contract.Api.PatientProblems
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.PatientProblems;

    [DataContract(Name = "PatientProblemSummaryMobile", Namespace = "GalraNo.Contract.Api.PatientProblems")]
    public class PatientProblemSummaryMobile : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<ConfirmationMessage> ConfirmationMessages { get; set; }

        [DataMember]
        public IEnumerable<PatientProblemRecord> PatientProblems { get; set; }
    }
}
