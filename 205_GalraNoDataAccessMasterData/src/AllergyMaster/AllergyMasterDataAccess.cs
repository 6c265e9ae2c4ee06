using System.Collections.Generic;
using GalraNo.Contract.AllergyMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.AllergyMaster
{
    using AllergyMaster = GalraNo.Contract.AllergyMaster.AllergyMaster;

    [InProcServiceBehavior]
    public class AllergyMasterDataAccess : InProcServiceBase, IAllergyMasterDataAccess
    {
        public IEnumerable<AllergyMaster> Search(string searchPhrase, bool startWith)
        {
            return Read("SELECT am.allergy_id, am.allergy_type_id, am.description FROM allergy_mstr am " +
                        "WHERE am.description LIKE @searchPhrase ORDER BY am.description",
                        new SmartParam("@searchPhrase", (startWith ? string.Empty : "%") + searchPhrase + "%"));
        }

        public IEnumerable<AllergyMaster> GetBaseIngredients(AllergyMaster allergyMaster)
        {
            return Read("SELECT am.allergy_id, am.allergy_type_id, am.description FROM allergy_base_ingredient abi " +
                        "JOIN allergy_mstr am ON am.allergy_id = abi.base_allergy_id AND am.allergy_type_id = abi.base_allergy_type_id " +
                        "WHERE abi.allergy_id = @allergyId AND abi.allergy_type_id = @allergyTypeId ORDER BY am.description",
                        new SmartParam("@allergyId", allergyMaster.AllergyId),
                        new SmartParam("@allergyTypeId", (int)allergyMaster.AllergyTypeId));
        }

        private static IEnumerable<AllergyMaster> Read(string query, params SmartParam[] parameters)
        {
            var allergies = new List<AllergyMaster>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable(query, dbClient, parameters))
            {
                foreach (SmartRow row in dt)
                {
                    allergies.Add(new AllergyMaster
                    {
                        AllergyId = row["allergy_id"].GetString(),
                        AllergyTypeId = (AllergyTypeId)row["allergy_type_id"].GetInt32(),
                        Description = row["description"].GetString()
                    });
                }
            }
            return allergies;
        }
    }
}
