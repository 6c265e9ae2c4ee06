using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using System;
using System.Data;
using System.ServiceModel;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// Which session holds a chart in edit mode (table active_modules). A chart is held by one
    /// session at a time; read-only mode releases it.
    /// </summary>
    [InProcServiceBehavior]
    public class ActiveModules : InProcServiceBase, IActiveModules
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool EditMode(Guid personId, string sessionId, string sourceApplication)
        {
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var holder = client.ExecuteSmartValue("SELECT session_id FROM active_modules WHERE person_id = @personId",
                    new SmartParam("@personId", personId, ParameterDirection.Input)).GetString();
                if (!string.IsNullOrEmpty(holder))
                    return holder == sessionId;

                client.ExecuteNonQuery("INSERT INTO active_modules (person_id, session_id, source_application, create_timestamp) " +
                                       "VALUES (@personId, @sessionId, @sourceApplication, GETDATE())",
                    new SmartParam("@personId", personId, ParameterDirection.Input),
                    new SmartParam("@sessionId", sessionId, ParameterDirection.Input),
                    new SmartParam("@sourceApplication", sourceApplication, ParameterDirection.Input));
                return true;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool ReadOnlyMode(Guid personId)
        {
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                client.ExecuteNonQuery("DELETE FROM active_modules WHERE person_id = @personId",
                    new SmartParam("@personId", personId, ParameterDirection.Input));
                return true;
            }
        }
    }
}
