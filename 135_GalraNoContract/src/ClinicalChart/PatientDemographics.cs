namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientDemographics", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientDemographics : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int AgeInDays { get; set; }

        [DataMember]
        public int AgeInYears { get; set; }

        [DataMember]
        public bool IsPediatricPatient { get; set; }

        [DataMember]
        public string Sex { get; set; }
    }
}
