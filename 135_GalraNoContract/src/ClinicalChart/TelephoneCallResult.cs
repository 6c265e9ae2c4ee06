namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCallResult
    {
        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public bool SuccessFlag { get; set; }

        [DataMember]
        public string TemplateId { get; set; }
    }
}
