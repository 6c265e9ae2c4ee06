using System.Collections.Generic;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.ModifierMaster
{
    using ModifierMaster = GalraNo.Contract.ModifierMaster.ModifierMaster;

    [InProcServiceBehavior]
    public class ModifierMasterDataAccess : InProcServiceBase, IModifierMasterDataAccess
    {
        public IEnumerable<ModifierMaster> GetModifiers()
        {
            var modifiers = new List<ModifierMaster>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable("SELECT modifier_id, description FROM modifier_mstr WHERE delete_ind IS NULL OR delete_ind = 'N' ORDER BY modifier_id", dbClient))
            {
                foreach (SmartRow row in dt)
                {
                    modifiers.Add(new ModifierMaster { ModifierId = row["modifier_id"].GetString(), Description = row["description"].GetString() });
                }
            }
            return modifiers;
        }
    }
}
