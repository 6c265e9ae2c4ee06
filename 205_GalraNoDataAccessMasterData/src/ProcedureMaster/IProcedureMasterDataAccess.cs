using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ProcedureMaster;

namespace GalraNo.DataAccess.ProcedureMaster
{
    /// <summary>
    /// Reads the service items (service_item_mstr) that procedures and charges are entered from.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IProcedureMasterDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Contract.ProcedureMaster.ProcedureMaster> Search(SearchCriteria searchCriteria);

        /// <summary>
        /// The service items the user entered most often at the location in the last days.
        /// </summary>
        [OperationContract]
        IEnumerable<Contract.ProcedureMaster.ProcedureMaster> GetTopNPerformed(Guid locationId, int userId, int count, int days);
    }
}
