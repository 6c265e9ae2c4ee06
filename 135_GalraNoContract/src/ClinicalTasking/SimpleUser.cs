namespace GalraNo.Contract.ClinicalTasking
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ClinicalTasking")]
    public class SimpleUser
    {

    }
}
