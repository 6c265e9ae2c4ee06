using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using GalraNo.Contract.Api.StandardMedicationSearch;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Api.StandardMedicationSearch
{
    /// <summary>
    /// The catalogue's medications (fdb_medication) whose name starts with the text searched,
    /// within the therapeutic class given, if any.
    /// </summary>
    [InProcServiceBehavior]
    public class StandardMedicationSearchDataAccess : InProcServiceBase, IStandardMedicationSearchDataAccess
    {
        private const string SqlColumns = "SELECT med.ndc_id, med.medid, med.medid_desc, med.med_name, med.generic_name, med.generic_indicator, " +
                                           "med.gcn_seqno, med.hicl_seqno, med.dea_class_code, med.route_desc, med.dosage_form_desc, med.strength, med.strength_uom ";

        private const string SqlSearch = SqlColumns + "FROM fdb_medication med WHERE med.medid_desc LIKE @medName " +
                                         "AND (@classType = '' OR med.hic3 = @classType) ORDER BY med.medid_desc";

        private const string SqlClassTypes = "SELECT DISTINCT hic3, hic3_desc FROM fdb_medication WHERE hic3 IS NOT NULL ORDER BY hic3_desc";

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<MedicationMasterSearchResult> Search(FilterCriteria criteria)
        {
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(SqlSearch, client,
                new SmartParam("@medName", (criteria.MedicationName ?? string.Empty) + "%", ParameterDirection.Input),
                new SmartParam("@classType", criteria.ClassType ?? string.Empty, ParameterDirection.Input)))
            {
                return Read(table);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<MedicationClassType> GetMedicationClassTypes()
        {
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(SqlClassTypes, client))
            {
                return new EntityHelper<MedicationClassType>(table).ReadAll();
            }
        }

        /// <summary>
        /// One search result a row of SqlColumns.
        /// </summary>
        private static List<MedicationMasterSearchResult> Read(SmartDataTable table)
        {
            var results = new List<MedicationMasterSearchResult>();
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
                    MedStrengthUom = row["strength_uom"].GetString()
                });
            }
            return results;
        }

        public new void Dispose()
        {
        }
    }
}
