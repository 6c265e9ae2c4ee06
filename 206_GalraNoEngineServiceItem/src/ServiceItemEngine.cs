using System;
using System.Collections.Generic;
using System.Globalization;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ServiceItem;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.ServiceItem
{
    /// <summary>
    /// Reads the service item master (service_item_mstr) for a procedure being charged. A group
    /// item stands for its members (service_item_group_members), which are charged instead.
    /// </summary>
    [InProcServiceBehavior]
    public class ServiceItemEngine : InProcServiceBase, IServiceItemEngine
    {
        private const string SimColumns = "SELECT sim.service_item_id, sim.description, sim.cpt4_code_id, sim.def_quantity, sim.price, " +
                                          "sim.place_of_service, sim.modifier_id_1, sim.modifier_id_2 FROM service_item_mstr sim ";

        public IEnumerable<Sim> GetSimInfo(PatientProcedure patientProcedure, PatientEncounter patientEncounter)
        {
            var sims = Read(SimColumns + "JOIN service_item_group_members sgm ON sgm.member_service_item_id = sim.service_item_id " +
                            "WHERE sgm.service_item_id = @serviceItemId", true, patientProcedure.ServiceItemId);
            if (sims.Count == 0)
            {
                sims = Read(SimColumns + "WHERE sim.service_item_id = @serviceItemId", false, patientProcedure.ServiceItemId);
            }

            foreach (var sim in sims)
            {
                // The place of service chosen for the procedure wins over the item's default.
                if (!string.IsNullOrEmpty(patientProcedure.PlaceOfService))
                {
                    sim.PlaceOfService = patientProcedure.PlaceOfService;
                }
                if (string.IsNullOrEmpty(sim.PlaceOfService))
                {
                    throw new ApplicationException(Resources.ExceptionMissingPosValue + " " + sim.ServiceItemId);
                }
            }
            return sims;
        }

        private static List<Sim> Read(string query, bool groupMember, string serviceItemId)
        {
            var sims = new List<Sim>();
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var dt = new SmartDataTable(query, dbClient, new SmartParam("@serviceItemId", serviceItemId)))
            {
                foreach (SmartRow row in dt)
                {
                    sims.Add(new Sim
                    {
                        ServiceItemId = row["service_item_id"].GetString(),
                        Description = row["description"].GetString(),
                        CPT4Code = row["cpt4_code_id"].GetString(),
                        DefQuantity = row["def_quantity"].IsNull ? 1 : Convert.ToDecimal(row["def_quantity"].Value, CultureInfo.InvariantCulture),
                        Price = row["price"].IsNull ? 0 : Convert.ToDecimal(row["price"].Value, CultureInfo.InvariantCulture),
                        PlaceOfService = row["place_of_service"].GetString(),
                        ModifierId1 = row["modifier_id_1"].GetString(),
                        ModifierId2 = row["modifier_id_2"].GetString(),
                        SimGroupMember = groupMember
                    });
                }
            }
            return sims;
        }
    }
}
