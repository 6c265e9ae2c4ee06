namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    [DataContract(Name = "LocationInformation", Namespace = "GalraNo.Contract.MedicationMaster")]
    public class LocationInformation : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
