using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ProcedureMaster;

namespace GalraNo.DataAccess.ServiceCategoryMaster
{
    /// <summary>
    /// Reads a provider's service categories (service_category_mstr).
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IServiceCategoryMasterDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Contract.ProcedureMaster.ServiceCategoryMaster> Get(Guid providerId);
    }
}
