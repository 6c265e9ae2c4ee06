namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ValidationErrorMessage", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ValidationErrorMessage : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public ValidationErrorFieldType FieldType { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
