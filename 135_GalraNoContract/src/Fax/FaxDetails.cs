namespace GalraNo.Contract.Fax
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.Fax")]
    public class FaxDetails
    {

    }
}
