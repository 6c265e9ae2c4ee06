/*
 * Serves two reads: service category masters for the session's provider, and procedure masters
 * matching search criteria. Each call opens a data-access service, delegates the query, and
 * disposes the service on return.
 */
namespace GalraNo.Manager.Api.ProcedureMaster
{
    using System.Collections.Generic;
    using System.ServiceModel;

    using GalraNo.Contract.Api;
    using GalraNo.Contract.ProcedureMaster;
    using GalraNo.DataAccess.ServiceCategoryMaster;
    using GalraNo.DataAccess.ProcedureMaster;
    using GalraNo.iFX.Server.Core;

    /// <summary> 
    /// Procedure master manager
    /// </summary> 
    public class ProcedureMasterManager : ServiceBase, IProcedureMasterManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The Disposed check means base disposal runs at most once.
            if (!this.Disposed)
            {
                base.Dispose();
            }
        }

        public IEnumerable<ServiceCategoryMaster> Load()
        {
            using (var dm = this.CreateService<IServiceCategoryMasterDataAccess>())
            {
                // The provider id comes from the session's ApiContext, not from the caller.
                return dm.Get(this.Session.GetContext<ApiContext>().ProviderId);
            }
        }

        public IEnumerable<ProcedureMaster> Search(SearchCriteria searchCriteria)
        {
            using (var dm = this.CreateService<IProcedureMasterDataAccess>())
            {
                // Criteria pass through unchanged; no provider filter is added here.
                return dm.Search(searchCriteria);
            }

        }


    }
}
