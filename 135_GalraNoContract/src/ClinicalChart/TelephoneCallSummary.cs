namespace GalraNo.Contract.ClinicalChart
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalChart")]
    public class TelephoneCallSummary
    {
        [DataMember]
        public IEnumerable<TelephoneCallListing> TelephoneCallListings { get; set; }
    }
}
