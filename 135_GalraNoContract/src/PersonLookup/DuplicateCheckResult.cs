namespace GalraNo.Contract.PersonLookup
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.PersonLookup")]
    public class DuplicateCheckResult
    {

    }
}
