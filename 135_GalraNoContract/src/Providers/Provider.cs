namespace GalraNo.Contract.Providers
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.Providers")]
    public class Provider
    {

    }
}
