using System;
using System.Collections.Generic;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.ServiceCategoryMaster
{
    using ServiceCategoryMaster = GalraNo.Contract.ProcedureMaster.ServiceCategoryMaster;

    [InProcServiceBehavior]
    public class ServiceCategoryMasterDataAccess : InProcServiceBase, IServiceCategoryMasterDataAccess
    {
        public IEnumerable<ServiceCategoryMaster> Get(Guid providerId)
        {
            var categories = new List<ServiceCategoryMaster>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable("SELECT category_id, description FROM service_category_mstr " +
                                               "WHERE provider_id = @providerId AND (delete_ind IS NULL OR delete_ind = 'N') ORDER BY description",
                                               dbClient, new SmartParam("@providerId", providerId)))
            {
                foreach (SmartRow row in dt)
                {
                    categories.Add(new ServiceCategoryMaster { Id = row["category_id"].GetSysGuid(), Description = row["description"].GetString() });
                }
            }
            return categories;
        }
    }
}
