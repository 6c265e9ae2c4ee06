namespace GalraNo.Contract.MedicationMaster
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.MedicationMaster")]
    public class SigUnit
    {

    }
}
