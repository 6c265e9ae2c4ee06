namespace GalraNo.Contract.ProcedureMaster
{
    using System.Collections.Generic;
    using System.ServiceModel;

    using GalraNo.iFX.Contract;

    /// <summary>
    /// Service categories and procedure search.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IProcedureMasterManager : IService
    {
        [OperationContract]
        IEnumerable<ServiceCategoryMaster> Load();

        [OperationContract]
        IEnumerable<ProcedureMaster> Search(SearchCriteria searchCriteria);
    }
}
