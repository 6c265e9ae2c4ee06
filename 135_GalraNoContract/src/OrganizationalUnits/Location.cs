namespace GalraNo.Contract.OrganizationalUnits
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.OrganizationalUnits")]
    public class Location
    {

    }
}
