/*
 * Describes one lab order row for display: its id, text, two status strings, creation time with
 * its zone abbreviation, and a flag color.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The XML namespace here omits Api, unlike the C# namespace, so serialized elements use
    /// GalraNo.Contract.ClinicalChart.
    /// </summary>
    [DataContract(Name = "LabOrderListing", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class LabOrderListing
    {
        [DataMember]
        public Guid OrderNumber { get; set; }

        [DataMember]
        public string OrderDescription { get; set; }

        [DataMember]
        public string TestStatus { get; set; }

        [DataMember]
        public string GalraNoStatus { get; set; }

        [DataMember]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        public string CreateTimeZoneAbbreviation { get; set; }

        [DataMember]
        public string FlagColor { get; set; }
    }
}
