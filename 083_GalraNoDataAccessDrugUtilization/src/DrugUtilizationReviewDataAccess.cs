using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.DrugUtilizationReview;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.DrugUtilizationReview
{
    /// <summary>
    /// Reads the drug knowledge base (the fdb_ tables: ingredients, drug to drug, drug to disease,
    /// pediatric and geriatric precautions) against the patient's chart, and writes the review's
    /// audit (dur_audit).
    /// </summary>
    [InProcServiceBehavior]
    public class DrugUtilizationReviewDataAccess : InProcServiceBase, IDrugUtilizationReviewDataAccess
    {
        private const string DamColumns = "SELECT fda.hicl_seqno, fda.hic_seqn, fda.hic_root, fda.dam_agcsp, fda.dam_agccs, fda.description FROM fdb_drug_allergy fda ";

        private const string InteractionColumns = "SELECT fdi.di_code, fdi.di_desc, fdi.sig_lvl, fdi.mono_id, fdi.clinical_effect, " +
                                                  "pm.medication_name, pm.gcn_seqno, pm.date_stopped FROM patient_medication pm " +
                                                  "JOIN fdb_drug_interaction fdi ON fdi.gcn_seqno_2 = pm.gcn_seqno ";

        private const string ContraindicationColumns = "SELECT fdd.ddxcn, fdd.dxid, fdd.ddxcn_sl, fdd.fml_nav_code, fdd.dxid_desc56, fdd.search_icd ";

        public IEnumerable<PatientAllergy> GetIneffectiveAllergies(Guid personId)
        {
            var allergies = new List<PatientAllergy>();
            using (var client = Open())
            using (var table = new SmartDataTable("SELECT hicl_seqno, note, start_date, date_stopped FROM patient_medication WHERE person_id = @personId AND marked_ineffective = 'Y'",
                                                  client, new SmartParam("@personId", personId)))
            {
                foreach (SmartRow row in table)
                {
                    allergies.Add(new PatientAllergy
                    {
                        PersonId = personId,
                        AllergyId = row["hicl_seqno"].GetString(),
                        AllergyComment = row["note"].GetString(),
                        DateOnset = ParseDate(row["start_date"].GetString()),
                        DateResolved = ParseDate(row["date_stopped"].GetString())
                    });
                }
            }
            return allergies;
        }

        public IEnumerable<PediatricPrecaution> GetPediatricPrecautions(int gcnSeqNo)
        {
            return Read<PediatricPrecaution>("SELECT * FROM fdb_pediatric WHERE gcn_seqno = @gcnSeqNo", new SmartParam("@gcnSeqNo", gcnSeqNo));
        }

        public IEnumerable<GeriatricPrecaution> GetGeriatricPrecautions(int gcnSeqNo)
        {
            return Read<GeriatricPrecaution>("SELECT * FROM fdb_geriatric WHERE gcn_seqno = @gcnSeqNo", new SmartParam("@gcnSeqNo", gcnSeqNo));
        }

        public IEnumerable<PediatricPrecaution> GetPediatricPrecautionsByHiclSeqNo(int HiclSeqNo)
        {
            return Read<PediatricPrecaution>("SELECT p.* FROM fdb_pediatric p JOIN fdb_gcn g ON g.gcn_seqno = p.gcn_seqno WHERE g.hicl_seqno = @hiclSeqNo",
                                             new SmartParam("@hiclSeqNo", HiclSeqNo));
        }

        public IEnumerable<GeriatricPrecaution> GetGeriatricPrecautionsByHiclSeqNo(int HiclSeqNo)
        {
            return Read<GeriatricPrecaution>("SELECT p.* FROM fdb_geriatric p JOIN fdb_gcn g ON g.gcn_seqno = p.gcn_seqno WHERE g.hicl_seqno = @hiclSeqNo",
                                             new SmartParam("@hiclSeqNo", HiclSeqNo));
        }

        public IEnumerable<string> GetAuditOverrideList(Guid providerId)
        {
            var reasons = new List<string>();
            using (var client = Open())
            using (var table = new SmartDataTable("SELECT reason FROM dur_override_reason WHERE provider_id = @providerId OR provider_id IS NULL ORDER BY sort_order",
                                                  client, new SmartParam("@providerId", providerId)))
            {
                foreach (SmartRow row in table)
                {
                    reasons.Add(row["reason"].GetString());
                }
            }
            return reasons;
        }

        public void AddMedDURAudit(DrugInteractionProblem dip, Guid auditId, Guid transactionId)
        {
            using (var client = Open())
            {
                client.ExecuteNonQuery("INSERT INTO dur_audit (audit_id, create_timestamp, event_data, event_text) VALUES (@auditId, GETDATE(), @eventData, @eventText)",
                                       new SmartParam("@auditId", auditId), new SmartParam("@eventData", dip.Cause),
                                       new SmartParam("@eventText", string.IsNullOrEmpty(dip.OverrideText) ? dip.Description : dip.Description + ": " + dip.OverrideText));
            }
        }

        public IEnumerable<DrugAllergyMaster> GetDrugToAllergyInteractions(int hiclSeqno)
        {
            return Read<DrugAllergyMaster>(DamColumns + "WHERE fda.hicl_seqno = @hiclSeqno", new SmartParam("@hiclSeqno", hiclSeqno));
        }

        public IEnumerable<DrugAllergyMaster> GetAllergyToDrugInteractions(int hicSeqno)
        {
            return Read<DrugAllergyMaster>(DamColumns + "WHERE fda.hic_seqn = @hicSeqno OR fda.hic_root = @hicSeqno", new SmartParam("@hicSeqno", hicSeqno));
        }

        public IEnumerable<DrugAllergyMaster> GetMedicationDAMList(int hiclSeqn)
        {
            return GetDrugToAllergyInteractions(hiclSeqn);
        }

        public IEnumerable<DrugAllergyMaster> GetPatientAllergyDAMList(Guid patientId)
        {
            return Read<DrugAllergyMaster>("SELECT pa.allergy_id, fda.hicl_seqno, fda.hic_seqn, fda.hic_root, fda.dam_agcsp, fda.dam_agccs, am.description, pa.rxn_desc " +
                                           "FROM patient_allergy pa JOIN allergy_mstr am ON am.allergy_id = pa.allergy_id AND am.allergy_type_id = pa.allergy_type_id " +
                                           "JOIN fdb_drug_allergy fda ON CAST(fda.hic_seqn AS VARCHAR(20)) = pa.allergy_id " +
                                           "WHERE pa.person_id = @patientId AND (pa.date_resolved IS NULL OR pa.date_resolved = '' OR pa.date_resolved = '00000000')",
                                           new SmartParam("@patientId", patientId));
        }

        public IEnumerable<DrugInteraction> GetPatientDrugInteractionList(Guid patientId, int gcnSeqNo)
        {
            return Read<DrugInteraction>(InteractionColumns + "WHERE pm.person_id = @patientId AND fdi.gcn_seqno_1 = @gcnSeqNo",
                                         new SmartParam("@patientId", patientId), new SmartParam("@gcnSeqNo", gcnSeqNo));
        }

        public IEnumerable<DrugInteraction> GetPatientDrugInteractionListByHiclSeqNo(string PersonID, string EnterpriseId, int HiclSeqNo, bool bIncludeToday)
        {
            return Read<DrugInteraction>(InteractionColumns + "JOIN fdb_gcn g ON g.gcn_seqno = fdi.gcn_seqno_1 " +
                                         "WHERE pm.person_id = @personId AND pm.enterprise_id = @enterpriseId AND g.hicl_seqno = @hiclSeqNo AND " + ActiveMedication(bIncludeToday),
                                         new SmartParam("@personId", new Guid(PersonID)), new SmartParam("@enterpriseId", EnterpriseId),
                                         new SmartParam("@hiclSeqNo", HiclSeqNo), new SmartParam("@today", DateTime.Today.ToString("yyyyMMdd")));
        }

        public IDictionary<string, string> GetClinicalEffectCodes()
        {
            var codes = new Dictionary<string, string>();
            using (var client = Open())
            using (var table = new SmartDataTable("SELECT clinical_effect_code, description FROM fdb_clinical_effect", client))
            {
                foreach (SmartRow row in table)
                {
                    codes[row["clinical_effect_code"].GetString()] = row["description"].GetString();
                }
            }
            return codes;
        }

        public IEnumerable<Contraindication> GetByPatientIdAndNewDiagnosis(Guid patientId, string gcnSeqNo, string ndcId)
        {
            return Read<Contraindication>(ContraindicationColumns + "FROM fdb_drug_disease fdd JOIN patient_diagnosis pd ON pd.icd9cm_code_id = fdd.search_icd " +
                                          "WHERE pd.person_id = @patientId AND fdd.gcn_seqno = @gcnSeqNo",
                                          new SmartParam("@patientId", patientId), new SmartParam("@gcnSeqNo", int.Parse(gcnSeqNo, CultureInfo.InvariantCulture)));
        }

        public IEnumerable<Contraindication> GetByDiagnosisCode(Guid patientId, string icd9Code)
        {
            return Read<Contraindication>(ContraindicationColumns + ", pm.generic_name, pm.brand_name FROM fdb_drug_disease fdd JOIN patient_medication pm ON pm.gcn_seqno = fdd.gcn_seqno " +
                                          "WHERE pm.person_id = @patientId AND fdd.search_icd = @icd9Code AND " + ActiveMedication(false),
                                          new SmartParam("@patientId", patientId), new SmartParam("@icd9Code", icd9Code), new SmartParam("@today", DateTime.Today.ToString("yyyyMMdd")));
        }

        public IEnumerable<Contraindication> GetByPatientIDAndHiclSeqNo(string PatientID, string EnterpriseID, int HiclSeqNo, bool bIncludeStoppedToday)
        {
            return Read<Contraindication>(ContraindicationColumns + "FROM fdb_drug_disease fdd JOIN fdb_gcn g ON g.gcn_seqno = fdd.gcn_seqno " +
                                          "JOIN patient_diagnosis pd ON pd.icd9cm_code_id = fdd.search_icd " +
                                          "WHERE pd.person_id = @patientId AND pd.enterprise_id = @enterpriseId AND g.hicl_seqno = @hiclSeqNo " +
                                          "AND (pd.date_resolved IS NULL OR pd.date_resolved = '' OR pd.date_resolved " + (bIncludeStoppedToday ? ">=" : ">") + " @today)",
                                          new SmartParam("@patientId", new Guid(PatientID)), new SmartParam("@enterpriseId", EnterpriseID),
                                          new SmartParam("@hiclSeqNo", HiclSeqNo), new SmartParam("@today", DateTime.Today.ToString("yyyyMMdd")));
        }

        /// <summary>
        /// A medication not stopped, or stopped after today (or today, when it still counts).
        /// </summary>
        private static string ActiveMedication(bool includeStoppedToday)
        {
            return "(pm.date_stopped IS NULL OR pm.date_stopped = '' OR pm.date_stopped " + (includeStoppedToday ? ">=" : ">") + " @today)";
        }

        private static DateTime ParseDate(string yyyyMMdd)
        {
            DateTime date;
            return DateTime.TryParseExact(yyyyMMdd, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        private static DatabaseClient Open()
        {
            return new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
        }

        private static IEnumerable<T> Read<T>(string query, params SmartParam[] parameters) where T : new()
        {
            using (var client = Open())
            using (var table = new SmartDataTable(query, client, parameters))
            {
                return new EntityHelper<T>(table).ToList();
            }
        }
    }
}
