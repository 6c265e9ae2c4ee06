namespace GalraNo.DataAccess.Erx
{
    using System.ServiceModel;
    using GalraNo.Core;
    using GalraNo.Data;
    using GalraNo.iFX.Core;
    using GalraNo.iFX.Server.Core;

    [InProcServiceBehavior]
    public class SureScriptsSettingsDataAccess : InProcServiceBase, ISureScriptsSettingsDataAccess
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public SureScriptsSettings GetSettings()
        {
            var settings = new SureScriptsSettings { AccountId = string.Empty, PortalId = string.Empty };
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable("SELECT account_id, portal_id FROM surescripts_settings", client))
            {
                foreach (SmartRow row in table)
                {
                    settings.AccountId = row["account_id"].GetString();
                    settings.PortalId = row["portal_id"].GetString();
                    break;
                }
            }
            return settings;
        }
    }
}
