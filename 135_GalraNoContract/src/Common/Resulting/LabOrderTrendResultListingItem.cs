namespace GalraNo.Contract.Common.Resulting
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// One result of a test, as a trend listing shows it.
    /// </summary>
    [DataContract(Name = "LabOrderTrendResultListingItem", Namespace = "GalraNo.Contract.Common.Resulting")]
    public class LabOrderTrendResultListingItem : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Flag { get; set; }

        [DataMember]
        public string FlagColor { get; set; }

        [DataMember]
        public DateTime ObservationDateTime { get; set; }

        [DataMember]
        public string ObservationTimeZoneAbbreviation { get; set; }

        [DataMember]
        public int ObxSequence { get; set; }

        [DataMember]
        public Guid PanelId { get; set; }

        [DataMember]
        public string Range { get; set; }

        [DataMember]
        public string Units { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
