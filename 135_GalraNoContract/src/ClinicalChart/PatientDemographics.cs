namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientDemographics
    {
        [DataMember]
        public int AgeInDays { get; set; }

        [DataMember]
        public int AgeInYears { get; set; }

        [DataMember]
        public bool IsPediatricPatient { get; set; }
    }
}
