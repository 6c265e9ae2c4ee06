namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "LocationInformation", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class LocationInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public System.Guid LocationId { get; set; }

        [DataMember]
        public string LocationName { get; set; }
    }
}
