/*
 * Bundles a patient's lab order listings with the order settings returned alongside them.
 */
namespace GalraNo.Contract.Api.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using GalraNo.Contract.ClinicalChart;

    [DataContract(Name = "LabOrdersSummary", Namespace = "GalraNo.Contract.Api.ClinicalChart")]
    public class LabOrdersSummary : IExtensibleDataObject
    {
        /// <summary>
        /// IExtensibleDataObject Members
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// LabOrderListing does not implement IExtensibleDataObject, so unknown members inside each
        /// listing are dropped, while unknown members on this summary are kept.
        /// </summary>
        [DataMember]
        public IEnumerable<LabOrderListing> LabOrderListings { get; set; }

        [DataMember]
        public PatientOrderSettings Settings { get; set; }
    }
}
