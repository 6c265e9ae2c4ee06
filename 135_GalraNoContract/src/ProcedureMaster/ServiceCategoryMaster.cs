namespace GalraNo.Contract.ProcedureMaster
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ProcedureMaster")]
    public class ServiceCategoryMaster
    {

    }
}
