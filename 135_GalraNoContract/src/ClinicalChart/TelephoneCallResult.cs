namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "TelephoneCallResult", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCallResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public bool SuccessFlag { get; set; }

        [DataMember]
        public string TemplateId { get; set; }
    }
}
