namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    using GalraNo.Contract.Persons;

    [DataContract(Name = "PatientAddRequest", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientAddRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool AddPatientOnlyInd { get; set; }

        [DataMember]
        public Patient Patient { get; set; }

        [DataMember]
        public Person Person { get; set; }

        [DataMember]
        public int UserId { get; set; }
    }
}
