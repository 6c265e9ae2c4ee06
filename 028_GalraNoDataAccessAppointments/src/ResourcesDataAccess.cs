using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Appointments;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Appointments
{
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IResourcesDataAccess : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The resources of the session practice, the deleted ones too when includeDeleted is set.
        /// </summary>
        [OperationContract]
        IEnumerable<Resource> GetResources(bool includeDeleted);
    }

    /// <summary>
    /// Reads the practice's bookable resources. Resource has no Column mappings, so its fields
    /// are read by hand.
    /// </summary>
    [InProcServiceBehavior]
    public class ResourcesDataAccess : InProcServiceBase, IResourcesDataAccess
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Resource> GetResources(bool includeDeleted)
        {
            var resources = new List<Resource>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var data = new SmartDataTable(
                "SELECT resource_id, description, phys_id, delete_ind FROM resources WHERE practice_id = @practice_id" + (includeDeleted ? string.Empty : " AND delete_ind = 'N'") + " ORDER BY description",
                dbClient,
                new SmartParam("@practice_id", Session.PracticeId)))
            {
                foreach (SmartRow row in data)
                {
                    resources.Add(new Resource
                    {
                        ResourceId = row["resource_id"].GetSysGuidSafe(),
                        Description = row["description"].IsNull ? string.Empty : row["description"].GetString(),
                        ProviderId = row["phys_id"].GetSysGuidSafe(),
                        DeleteInd = !row["delete_ind"].IsNull && row["delete_ind"].GetString() == "Y"
                    });
                }
            }
            return resources;
        }
    }
}
