using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using GalraNo.Contract.Api.FavoriteMedicationSearch;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Api.FavoriteMedicationSearch
{
    /// <summary>
    /// The favourite orders (provider_order_favorite) of a provider's groups, or of one group,
    /// whose catalogue name starts with the text searched; an empty text finds them all.
    /// </summary>
    [InProcServiceBehavior]
    public class FavoriteMedicationSearchDataAccess : InProcServiceBase, IFavoriteMedicationSearchDataAccess
    {
        private const string SqlFavorites = "SELECT med.ndc_id, med.medid, med.medid_desc, med.med_name, med.generic_name, med.generic_indicator, " +
                                            "med.gcn_seqno, med.hicl_seqno, med.dea_class_code, med.route_desc, med.dosage_form_desc, med.strength, " +
                                            "med.strength_uom, g.group_name, f.provider_order_id, f.sig_desc, f.units " +
                                            "FROM provider_order_favorite f JOIN provider_order_group g ON g.order_group_id = f.order_group_id " +
                                            "JOIN fdb_medication med ON med.ndc_id = f.ndc_id WHERE med.medid_desc LIKE @medName ";

        private const string SqlGroups = "SELECT order_group_id, provider_id, private_group_ind, group_name, seq_num, default_ind " +
                                         "FROM provider_order_group WHERE provider_id = @providerId ORDER BY seq_num";

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<MedicationMasterSearchResult> SearchAllFavorites(string medName, Guid providerId)
        {
            return Search(SqlFavorites + "AND g.provider_id = @id ORDER BY g.seq_num, med.medid_desc", medName, providerId);
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<MedicationMasterSearchResult> SearchByFavoritesGroup(string medName, Guid favoritesGroupId)
        {
            return Search(SqlFavorites + "AND g.order_group_id = @id ORDER BY med.medid_desc", medName, favoritesGroupId);
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<FavoriteGroup> GetFavoriteGroups(Guid providerId)
        {
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(SqlGroups, client, new SmartParam("@providerId", providerId, ParameterDirection.Input)))
            {
                return new EntityHelper<FavoriteGroup>(table).ReadAll();
            }
        }

        private static IEnumerable<MedicationMasterSearchResult> Search(string sql, string medName, Guid id)
        {
            var results = new List<MedicationMasterSearchResult>();
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(sql, client,
                new SmartParam("@medName", (medName ?? string.Empty) + "%", ParameterDirection.Input),
                new SmartParam("@id", id, ParameterDirection.Input)))
            {
                foreach (SmartRow row in table)
                {
                    results.Add(new MedicationMasterSearchResult
                    {
                        NdcId = row["ndc_id"].GetString(),
                        MedId = row["medid"].GetString(),
                        MedIdDesc = row["medid_desc"].GetString(),
                        MedName = row["med_name"].GetString(),
                        GenericMedName = row["generic_name"].GetString(),
                        IsGenericInd = row["generic_indicator"].GetString() == "Y",
                        GcnSeqNo = row["gcn_seqno"].GetString(),
                        HiclSeqNo = row["hicl_seqno"].GetString(),
                        MedRefDeaClassCode = row["dea_class_code"].GetString(),
                        MedRouteDesc = row["route_desc"].GetString(),
                        MedDosageFormDesc = row["dosage_form_desc"].GetString(),
                        MedStrength = row["strength"].GetString(),
                        MedStrengthUom = row["strength_uom"].GetString(),
                        GroupName = row["group_name"].GetString(),
                        ProviderOrderId = row["provider_order_id"].GetSysGuidSafe(),
                        SigDesc = row["sig_desc"].GetString(),
                        Units = row["units"].GetString()
                    });
                }
            }
            return results;
        }

        public new void Dispose()
        {
        }
    }
}
