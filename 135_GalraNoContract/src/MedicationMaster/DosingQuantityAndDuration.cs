namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The quantity and duration worked out from a dosage order.
    /// </summary>
    [DataContract(Name = "DosingQuantityAndDuration", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class DosingQuantityAndDuration : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int Duration { get; set; }

        [DataMember]
        public bool IsCalculated { get; set; }

        [DataMember]
        public string Quantity { get; set; }
    }
}
