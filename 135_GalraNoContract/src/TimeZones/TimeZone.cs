namespace GalraNo.Contract.TimeZones
{
    using System.Runtime.Serialization;

    [DataContract(Name = "TimeZone", Namespace = "GalraNo.Contract.TimeZones")]
    public class TimeZone : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
