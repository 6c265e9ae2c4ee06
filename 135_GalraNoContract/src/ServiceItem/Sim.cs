namespace GalraNo.Contract.ServiceItem
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A service item's billing details for a charge.
    /// </summary>
    [DataContract(Name = "Sim", Namespace = "GalraNo.Contract.ServiceItem")]
    public class Sim : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string CPT4Code { get; set; }

        [DataMember]
        public decimal DefQuantity { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ModifierId1 { get; set; }

        [DataMember]
        public string ModifierId2 { get; set; }

        [DataMember]
        public string PlaceOfService { get; set; }

        [DataMember]
        public decimal Price { get; set; }

        [DataMember]
        public string ServiceItemId { get; set; }

        [DataMember]
        public bool SimGroupMember { get; set; }
    }
}
