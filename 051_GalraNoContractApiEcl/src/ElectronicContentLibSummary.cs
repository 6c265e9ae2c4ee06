using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.Ecl
{
    /// <summary>
    /// The contract name "ClinicalChartSummary" differs from the class name, so clients see only
    /// the contract name. Renaming the class is safe, but changing Name is a breaking change.
    /// IExtensibleDataObject keeps unknown members sent by newer peers on a round trip.
    /// </summary>
    [DataContract(Name = "ClinicalChartSummary", Namespace = "GalraNo.Contract.Api.ElectronicContentLib")]
    public class ElectronicContentLibSummary : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the view images allowed.
        /// </summary>
        /// <value>
        /// The view images allowed.
        /// </value>
        [DataMember]
        public bool ViewImagesAllowed { get; set; }

        /// <summary>
        /// These counts are plain ints with no range check here. A zero count is a valid value, and
        /// the default also means zero.
        /// </summary>
        [DataMember]
        public int EhrDocumentsCount { get; set; }

        [DataMember]
        public int IcsDocumentsCount { get; set; }

        /// <summary>
        /// Only images have a separate view flag, ViewImagesAllowed. These counts are reported
        /// regardless of it.
        /// </summary>
        [DataMember]
        public int EhrImagesCount { get; set; }

        /// <summary>
        /// Required Extension
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
