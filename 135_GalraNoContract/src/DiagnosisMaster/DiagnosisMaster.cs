namespace GalraNo.Contract.DiagnosisMaster
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.DiagnosisMaster")]
    public class DiagnosisMaster
    {

    }
}
