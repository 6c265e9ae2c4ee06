namespace GalraNo.Contract.Common.Resulting
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The results of one test over time.
    /// </summary>
    [DataContract(Name = "LabOrderTrendResultListing", Namespace = "GalraNo.Contract.Common.Resulting")]
    public class LabOrderTrendResultListing : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string ResultName { get; set; }

        [DataMember]
        public List<LabOrderTrendResultListingItem> Results { get; set; }
    }
}
