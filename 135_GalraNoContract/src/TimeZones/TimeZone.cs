namespace GalraNo.Contract.TimeZones
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.TimeZones")]
    public class TimeZone
    {

    }
}
