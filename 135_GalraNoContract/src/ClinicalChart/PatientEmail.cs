namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientEmail", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientEmail : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
