using System;
using System.Collections.Generic;
using GalraNo.Contract.ProcedureMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.ProcedureMaster
{
    using ProcedureMaster = GalraNo.Contract.ProcedureMaster.ProcedureMaster;

    [InProcServiceBehavior]
    public class ProcedureMasterDataAccess : InProcServiceBase, IProcedureMasterDataAccess
    {
        public IEnumerable<ProcedureMaster> Search(SearchCriteria searchCriteria)
        {
            return Read("SELECT sim.service_item_id, sim.description service_item_desc, sim.cpt4_code_id FROM service_item_mstr sim " +
                        "WHERE (sim.delete_ind IS NULL OR sim.delete_ind = 'N') " +
                        "AND (sim.service_item_id LIKE @searchPhrase OR sim.cpt4_code_id LIKE @searchPhrase OR sim.description LIKE @searchPhrase) " +
                        "ORDER BY sim.description",
                        new SmartParam("@searchPhrase", (searchCriteria.StartWith ? string.Empty : "%") + searchCriteria.SearchPhrase + "%"));
        }

        public IEnumerable<ProcedureMaster> GetTopNPerformed(Guid locationId, int userId, int count, int days)
        {
            return Read("SELECT TOP (@count) pp.service_item_id, pp.service_item_desc, pp.cpt4_code_id FROM patient_procedure pp " +
                        "WHERE pp.location_id = @locationId AND pp.created_by = @userId AND pp.create_timestamp >= @since " +
                        "AND (pp.delete_ind IS NULL OR pp.delete_ind = 'N') " +
                        "GROUP BY pp.service_item_id, pp.service_item_desc, pp.cpt4_code_id ORDER BY COUNT(*) DESC",
                        new SmartParam("@count", count), new SmartParam("@locationId", locationId),
                        new SmartParam("@userId", userId), new SmartParam("@since", DateTime.Today.AddDays(-days)));
        }

        private static IEnumerable<ProcedureMaster> Read(string query, params SmartParam[] parameters)
        {
            var procedures = new List<ProcedureMaster>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable(query, dbClient, parameters))
            {
                foreach (SmartRow row in dt)
                {
                    procedures.Add(new ProcedureMaster
                    {
                        ServiceItemId = row["service_item_id"].GetString(),
                        ServiceItemDescription = row["service_item_desc"].GetString(),
                        CPT4CodeId = row["cpt4_code_id"].GetString()
                    });
                }
            }
            return procedures;
        }
    }
}
