namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PatientReport", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class PatientReport : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
