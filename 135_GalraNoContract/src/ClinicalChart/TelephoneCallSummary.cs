namespace GalraNo.Contract.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "TelephoneCallSummary", Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCallSummary : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<TelephoneCallListing> TelephoneCallListings { get; set; }
    }
}
