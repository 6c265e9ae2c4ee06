namespace GalraNo.Contract.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "TelephoneCall", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCall : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public DateTime CallDate { get; set; }

        [DataMember]
        public string CallTime { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public DateTime EncounterTimestamp { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        public string TakenBy { get; set; }
    }
}
