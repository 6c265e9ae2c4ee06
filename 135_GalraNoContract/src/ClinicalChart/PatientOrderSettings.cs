namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientOrderSettings", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientOrderSettings : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool ViewAllowed { get; set; }
    }
}
