namespace GalraNo.Contract.MedicationMaster
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "CustomDosageOrder", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class CustomDosageOrder : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public double Dosage { get; set; }

        [DataMember]
        public string DosageUnit { get; set; }

        [DataMember]
        public string Duration { get; set; }

        [DataMember]
        public string DurationUnit { get; set; }

        [DataMember]
        public string GcnSeqNo { get; set; }

        [DataMember]
        public string Interval { get; set; }

        [DataMember]
        public Interval IntervalType { get; set; }

        [DataMember]
        public CustomDosageOrderIntervalUnit IntervalUnit { get; set; }

        [DataMember]
        public Guid LocationId { get; set; }

        [DataMember]
        public Guid ProviderId { get; set; }

        [DataMember]
        public string Quantity { get; set; }
    }
}
