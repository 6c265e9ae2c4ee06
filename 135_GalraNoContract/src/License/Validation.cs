namespace GalraNo.Contract.License
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The answer of a licence check.
    /// </summary>
    [DataContract(Name = "Validation", Namespace = "GalraNo.Contract.License")]
    public class Validation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public bool Valid { get; set; }

        [DataMember]
        public string LicenseKey { get; set; }
    }
}
