namespace GalraNo.Contract.ClinicalChart
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class ValidationErrorMessage
    {
        [DataMember]
        public string FieldType { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
