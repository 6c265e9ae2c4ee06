namespace GalraNo.Contract.ModifierMaster
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ModifierMaster")]
    public class ModifierMaster
    {

    }
}
