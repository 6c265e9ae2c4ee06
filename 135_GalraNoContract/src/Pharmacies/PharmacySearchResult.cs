namespace GalraNo.Contract.Pharmacies
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "PharmacySearchResult", Namespace = "GalraNo.Contract.Pharmacies")]
    public class PharmacySearchResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<string> Errors { get; set; }

        [DataMember]
        public List<Pharmacy> Pharmacies { get; set; }

        [DataMember]
        public bool Succeeded { get; set; }
    }
}
