/*
 * Reads and writes a patient's medication records, their prescription notes and related flags,
 * using hand-built parameterized SQL or stored procedures against the main database. The read
 * methods for a patient first refresh enterprise and practice from the session when one exists,
 * and then narrow rows to that enterprise. They narrow to the practice as well unless the
 * patient's chart is enterprise-wide. Most methods that take a transaction id use one pattern: an
 * empty id opens and disposes a private client, while a non-empty id borrows the client that
 * SmartTransactionManager holds for that transaction, so the work joins it. Add and Renew return
 * the ids the procedure produced through in/out parameters.
 */
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.MedicationMaster;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;


namespace GalraNo.DataAccess.ClinicalChart
{
    // Runs as an in-process service. The three id fields are shared state: the three-argument
    // constructor seeds them, and Get and GetActiveMedicationCount overwrite enterprise and
    // practice with session values, so those values stay on the instance for later calls.
    [InProcServiceBehavior]
    #region PatientMedicationDataAccess class
    public class PatientMedicationDataAccess : InProcServiceBase, IPatientMedicationDataAccess
    {
        /// <summary>
        /// Enterprise filter for the patient queries. It stays empty with the default constructor
        /// until a call finds a non-null Session.
        /// </summary>
        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;
        /// <summary>
        /// Only the constructor sets this field, and nothing here takes it from the session. Get
        /// passes it to the tall-man check, so with the default constructor that check receives an
        /// empty user id.
        /// </summary>
        private string m_userId = string.Empty;

        /// <summary>
        /// constructs a data access object for patient medication domain
        /// </summary>
        [DefaultConstructor]
        public PatientMedicationDataAccess()
        {
        }

        /// <summary>
        /// constructs a data access object for patient medication domain
        /// </summary>
        /// <param name="enterpriseId"></param>
        /// <param name="practiceId"></param>
        /// <param name="userId"></param>
        public PatientMedicationDataAccess(string enterpriseId,string practiceId,string userId)
        {
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
            m_userId = userId;
        }
       
        /// <summary>
        /// gets a list of patient medication
        /// </summary>
        /// <param name="personId">patient's personid</param>
        /// <returns>IEnumerable<PatientMedication></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientMedication> Get(Guid personId)
        {
            // Session values win over constructor values. Without a session, the values given to
            // the constructor, or empty strings, are used unchanged.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            List<SmartParam> paramList = new List<SmartParam>();
            MedicationMaster medicationMaster = new MedicationMaster();

            // Parameter names in the WHERE text and in paramList must match one for one. Every
            // condition refers to the alias pm, which the builder's SQL has to define.
            string strWhere = "pm.enterprise_id = @enterpriseId";
            paramList.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));
            GalraNo.DataAccess.PersonAccessibility.PersonRules personRules = new GalraNo.DataAccess.PersonAccessibility.PersonRules();
            // The chart scope decides how wide the result is. An enterprise-wide chart returns the
            // patient's medications from every practice in the enterprise, and any other chart is
            // limited to the current practice.
            bool isEnterpriseChart = personRules.IsEnterpriseChart(m_enterpriseId, personId);
            if (!isEnterpriseChart)
            {
                strWhere = strWhere + " AND pm.practice_id = @practiceId";
                paramList.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }

            // The person filter is always added last, so the clause reads enterprise, then the
            // optional practice, then the person.
            strWhere = strWhere + " AND pm.person_id = @personId";
            paramList.Add(new SmartParam("@personId", personId, ParameterDirection.Input));

            string query = string.Empty;
            // Maps the boolean answer of the tall-man setting to a SQL strategy: true picks
            // TallManQuery and false picks Query. With both keys present, the indexer below can
            // never miss.
            Dictionary<bool, Istrategy> strategyDict = new Dictionary<bool, Istrategy>();
            strategyDict.Add(true, new TallManQuery());
            strategyDict.Add(false, new Query());


            // The setting is looked up per call with the user, practice and enterprise ids, so one
            // instance can produce different SELECT text when called for different ids.
            Builder objBuilder = new Builder(strategyDict[medicationMaster.IsTallManEnabled(m_userId, m_practiceId, m_enterpriseId)]);
            query = objBuilder.getSQL();
            // The strategy's SQL is joined straight onto "WHERE " with no space added, so that SQL
            // must end in whitespace or a complete FROM clause that tolerates the join.
            query = query + "WHERE " + strWhere;
            IEnumerable<PatientMedication> patMedicationList = null;
            // The client exists only for this call and is disposed once the table has been read
            // into entities.
            using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (SmartDataTable dt = new SmartDataTable(query, dbClient, paramList.ToArray()))
                {
                    // The rows are wrapped as PatientMedication entities while the table is still
                    // open. No rows gives an empty sequence, never null.
                    patMedicationList = new EntityHelper<PatientMedication>(dt);
                }
            }
            // This point is reached only after the using blocks close, so the returned sequence is
            // whatever EntityHelper built from the table.
            return patMedicationList;
        }
        /// <summary>
        /// Get active medication count
        /// </summary>
        /// <param name="personId">patient's personid</param>
        /// <returns>Count of Active meds</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public int GetActiveMedicationCount(Guid personId)
        {
            // Same session refresh as Get. The scoping below also has to stay in step with Get, or
            // the count will not match the list.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            List<SmartParam> paramList = new List<SmartParam>();
            MedicationMaster medicationMaster = new MedicationMaster();

            // The enterprise, optional practice and person conditions repeat Get's logic,
            // including the enterprise-chart check that skips the practice filter.
            string strWhere = "pm.enterprise_id = @enterpriseId";
            paramList.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));
            GalraNo.DataAccess.PersonAccessibility.PersonRules personRules = new GalraNo.DataAccess.PersonAccessibility.PersonRules();
            bool isEnterpriseChart = personRules.IsEnterpriseChart(m_enterpriseId, personId);
            if (!isEnterpriseChart)
            {
                strWhere = strWhere + " AND pm.practice_id = @practiceId";
                paramList.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }

            strWhere = strWhere + " AND pm.person_id = @personId";
            paramList.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
            // Style 112 of CONVERT renders today as eight-digit year-month-day text, so the dates
            // compare at day precision. A medication counts when it started today or earlier and
            // has no stop date, an empty stop date, or a stop date after today, so a medication
            // stopped today is not counted.
            strWhere = strWhere + " AND start_date <= CONVERT(VARCHAR, GETDATE(), 112) AND (date_stopped IS NULL OR date_stopped ='' OR date_stopped > CONVERT(VARCHAR, GETDATE(), 112)) ";

            // This query does not use the tall-man builder, because only a count of
            // patient_medication rows is needed and no medication names are read.
            string query = "SELECT count(*) FROM patient_medication pm ";
            query = query + " WHERE " + strWhere;
            using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The single scalar is read as an int. With no matching rows COUNT(*) gives zero,
                // so the method returns 0, not null.
                SmartValue count = dbClient.ExecuteSmartValue(query, paramList.ToArray());
                return count.GetInt32();
            }

        }

        /// <summary>
        /// for short hand code
        /// </summary>
        /// <param name="noteId"></param>
        /// <param name="smartTransactionId"></param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public RxNote GetNoteByUniqueId(Guid noteId, Guid smartTransactionId)
        {
            // Stays null when no note has the given id, and null is what the caller then receives.
            RxNote rxNote = null;
            List<SmartParam> paramList = new List<SmartParam>();
            string sql = "SELECT note_id, note_type, note, medication_id, created_by, modified_by, create_timestamp, modify_timestamp, ";
            sql += "create_timestamp_tz, modify_timestamp_tz ";
            sql += "FROM med_rx_notes ";
            sql += "WHERE note_id = @note_id";

            paramList.Add(new SmartParam("@note_id", noteId));

            // An empty transaction id means no open transaction, so a private client is opened and
            // disposed. Otherwise the query runs on the transaction's client so it sees that
            // transaction's uncommitted writes.
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    using (SmartDataTable dt = new SmartDataTable(sql, dbClient, paramList.ToArray()))
                    {
                        if (dt.Count > 0)
                        {
                            // The Count check guards First, which would throw on an empty
                            // sequence. note_id is matched exactly, so at most the first matching
                            // row is used.
                            rxNote = new EntityHelper<RxNote>(dt).First();
                        }
                    }
                }
            }
            else
            {
                // The borrowed client is not wrapped in using, because it belongs to the
                // transaction and must stay open for the caller's later steps.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                using (SmartDataTable dt = new SmartDataTable(sql, dbClient, paramList.ToArray()))
                {
                    if (dt.Count > 0)
                    {
                        rxNote = new EntityHelper<RxNote>(dt).First();
                    }
                }
            }
            return rxNote;
        }

        /// <summary>
        /// for xsd stuff
        /// </summary>
        /// <param name="medicationUniqueId"></param>
        /// <param name="smartTransactionId"></param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientMedication GetByUniqueId(Guid medicationUniqueId, Guid smartTransactionId)
        {
            // Null is returned when no row has this uniq_id.
            PatientMedication patientMedication = null;

            List<SmartParam> paramList = new List<SmartParam>();
            paramList.Add(new SmartParam("@uniqueId", medicationUniqueId, ParameterDirection.Input));

            // The column list is fixed, so every entity field it needs to fill must appear here.
            // Columns are prefixed by table alias because the joined tables share names such as
            // create_timestamp.
            string sql = "SELECT pm.uniq_id, pm.created_by, pm.create_timestamp, pm.create_timestamp_tz, ";
            sql += "pm.modified_by, pm.modify_timestamp, pm.modify_timestamp_tz, ";
            sql += "pm.person_id, pm.enc_id, pm.enterprise_id, pm.practice_id, pm.location_id, ";
            sql += "pm.provider_id, pm.medication_name, pm.ndc_id, pm.gcn_seqno, pm.start_date, pm.date_stopped, pm.sig_codes, ";
            // Two stored columns are renamed with AS, so the result carries rx_quantity and
            // dispense_as_written_ind and not the table's own spellings.
            sql += "pm.rx_quanity AS rx_quantity, pm.rx_refills, pm.generic_ok_ind, pm.samples_ind, pm.dispense_as_writtn_ind AS dispense_as_written_ind, pm.org_refills, ";
            sql += "pm.date_last_refilled, pm.sig_desc, pm.prescribed_else_ind, pm.rx_units, pm.rx_comment, pm.rx_special_instruction, ";
            sql += "pm.print_spanish_ind, pm.selected_generic_ind, pm.diagnosis_code_id, pm.diagnosis_code_id2, pm.diagnosis_code_id3, ";
            sql += "pm.reprndc_ind, pm.prn_ind, pm.prn_reason, pm.formulary_id, pm.Formu_Override_code, pm.Formu_Override_text, ";
            sql += "pm.original_rx_ndc, pm.formu_status, pm.dur_audit_mask, pm.dur_audit_id, pm.send_audit_id, pm.last_audit_type, ";
            sql += "pm.lot_number, pm.expiration_date, pm.renew_parent_id, pm.ng_med_rx_unit_code, pm.old_uniq_id, pm.rx_renew_note, ";
            sql += "pm.poeostrid, pm.refill_limit, pm.refill_limit_date, pm.prescribed_else_location, pm.prior_auth_ind, pm.prior_auth_id, ";
            sql += "pm.prior_auth_date, pm.privacy_ind, pm.refills_left, pm.custom_dosage_order_id, pm.auto_calc_ind, pm.pbm_id, ";
            sql += "pm.formu_data, pm.formu_summ_data, pm.source_product_id, pm.medid, ";
            sql += "med.hicl_seqno, med.brand_name, med.generic_name, med.generic_indicator, med.dose, ";
            // The audit table's create_timestamp is renamed to pa_create_timestamp so it does not
            // collide with the medication's own create_timestamp.
            sql += "pa.create_timestamp AS pa_create_timestamp, pa.operation_type, pa.destination ";
            sql += "FROM patient_medication pm ";
            // A LEFT JOIN keeps the medication when send_audit_id matches no audit row. In that
            // case the three pa columns come back null.
            sql += "LEFT JOIN prescription_audit pa ON pm.send_audit_id = pa.uniq_id ";
            // Also a LEFT JOIN, so a medication whose ndc_id is missing from fdb_medication is
            // still returned, with the med columns null.
            sql += "LEFT JOIN fdb_medication med ON pm.ndc_id = med.ndc_id ";
            sql += "WHERE pm.uniq_id = @uniqueId";

            // The same transaction split as GetNoteByUniqueId: a private, disposed client for an
            // empty id, or the transaction's client left open otherwise.
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    using (SmartDataTable dt = new SmartDataTable(sql, dbClient, paramList.ToArray()))
                    {
                        // FirstOrDefault returns null on no rows, so no Count guard is needed
                        // here, unlike the note lookup.
                        patientMedication = new EntityHelper<PatientMedication>(dt).FirstOrDefault();
                    }
                }
            }
            else
            {
                // The borrowed transactional client is used without disposal, so the caller's
                // transaction keeps its connection.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                using (SmartDataTable dt = new SmartDataTable(sql, dbClient, paramList.ToArray()))
                {
                    patientMedication = new EntityHelper<PatientMedication>(dt).FirstOrDefault();
                }
            }
            return patientMedication;
        }

        /// <summary>
        /// method to update patient medication
        /// </summary>
        /// <param name="medication"></param>
        /// <param name="transactionId"></param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool Update(PatientMedication medication, Guid transactionId)
        {
            // Only the listed fields are written. Every other column of the row keeps its stored
            // value, and the two timestamp parameters are added later, once a client exists.
            List<SmartParam> paramList = new List<SmartParam>();
            paramList.Add(new SmartParam("@uniq_id", medication.UniqueId, ParameterDirection.Input));
            paramList.Add(new SmartParam("@provider_id", medication.ProviderId, ParameterDirection.Input));
            paramList.Add(new SmartParam("@location_id", medication.LocationId, ParameterDirection.Input));
            // Dates go through NGValue.GetNGDate before binding, the same conversion Add and Renew
            // use for their date parameters.
            paramList.Add(new SmartParam("@start_date", new NGValue(medication.StartDate).GetNGDate(), ParameterDirection.Input));
            paramList.Add(new SmartParam("@stop_date", new NGValue(medication.StopDate).GetNGDate(), ParameterDirection.Input));
            paramList.Add(new SmartParam("@rx_quantity", medication.RXQuantity, ParameterDirection.Input));
            paramList.Add(new SmartParam("@rx_refills", medication.RXRefills, ParameterDirection.Input));
            paramList.Add(new SmartParam("@sig_desc", medication.SigDescription, ParameterDirection.Input));
            paramList.Add(new SmartParam("@rx_units", medication.RxUnits, ParameterDirection.Input));
            paramList.Add(new SmartParam("@poeostrid", medication.POEOStrId, ParameterDirection.Input));
            paramList.Add(new SmartParam("@custom_dosage_order_id", medication.CustomDosageId, ParameterDirection.Input));
            // Session.UserId is read directly, so Update needs an active session even when a
            // transaction id is given.
            paramList.Add(new SmartParam("@modified_by", Session.UserId, ParameterDirection.Input));
            // The refill-limit flag is stored as 1 or 0, unlike the Y/N text flags that Add and
            // Renew send for most indicators.
            paramList.Add(new SmartParam("@refill_limit_ind", (medication.RefillLimitIndicator ? 1 : 0), ParameterDirection.Input));

            StringBuilder sql = new StringBuilder();
            sql.Append("UPDATE patient_medication ");
            sql.Append("SET ");
            sql.Append("provider_id = @provider_id, ");
            sql.Append("location_id = @location_id, ");
            sql.Append("start_date = @start_date, ");
            sql.Append("date_stopped = @stop_date, ");
            // The column name rx_quanity is written exactly as in the SELECT in GetByUniqueId,
            // where it is read back under the alias rx_quantity.
            sql.Append("rx_quanity = @rx_quantity, ");
            sql.Append("rx_refills = @rx_refills, ");
            sql.Append("sig_desc = @sig_desc, ");
            sql.Append("rx_units = @rx_units, ");
            sql.Append("poeostrid = @poeostrid, ");
            sql.Append("custom_dosage_order_id = @custom_dosage_order_id, ");
            sql.Append("refill_limit = @refill_limit_ind, ");
            sql.Append("modify_timestamp_tz = @modify_timezone, ");
            sql.Append("modified_by = @modified_by, ");
            sql.Append("modify_timestamp = @modify_timestamp ");
            sql.Append("WHERE uniq_id = @uniq_id");
            // Stays 0 if the statement matches no row, so the method returns false when no row has
            // that uniq_id.
            int updateCount = 0;
            // Timestamps cannot be bound before this point, because ServerDateTime needs the
            // chosen client's TimeZoneDbHelper to get the server's current time.
            if (transactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    //create server date time object to populate
                    ServerDateTime modifiedDT = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                    // ReferenceId goes into the timezone column and ServerTime into the timestamp
                    // column. Both come from one ServerDateTime, so they describe the same moment.
                    paramList.Add(new SmartParam("@modify_timezone", modifiedDT.ReferenceId, ParameterDirection.Input));
                    paramList.Add(new SmartParam("@modify_timestamp", modifiedDT.ServerTime, ParameterDirection.Input));

                    updateCount = dbClient.ExecuteNonQuery(sql.ToString(), paramList.ToArray());
                }
            }
            else
            {
                // With a transaction, the server time is read through the transaction's client.
                // The open client is left for the caller to commit or roll back.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(transactionId);
                //create server date time object to populate
                ServerDateTime modifiedDT = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                paramList.Add(new SmartParam("@modify_timezone", modifiedDT.ReferenceId, ParameterDirection.Input));
                paramList.Add(new SmartParam("@modify_timestamp", modifiedDT.ServerTime, ParameterDirection.Input));

                updateCount = dbClient.ExecuteNonQuery(sql.ToString(), paramList.ToArray());
            }
            // True when at least one row changed. uniq_id identifies one medication, so a true
            // result normally means exactly one.
            return (updateCount > 0);
        }
       
        /// <summary>
        /// Adds medication
        /// </summary>
        /// <param name="medication"></param>
        /// <param name="canCreateEncounter"></param>
        /// <param name="userId"></param>
        /// <param name="transactionId"></param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool Add(NewPatientMedication medication, bool canCreateEncounter, string userId, Guid transactionId)
        {
            // The order in which parameters are added follows the procedure call. Names use the
            // procedure's conventions: po_ marks outputs, pio_ marks in/out values and pi_ marks
            // inputs.
            List<SmartParam> paramList = new List<SmartParam>();

            // All insert logic, including optional encounter creation, is inside this stored
            // procedure. This method only binds values and reads back two ids.
            string procedureName = "ng_add_patient_med";

            int resultCode = 0;
            string resultMessage = string.Empty;
            // Result code and message are bound as in/out with initial values 0 and empty. The
            // return value below does not depend on them.
            SmartParam parampoResultCode = new SmartParam("po_result_code", resultCode, ParameterDirection.InputOutput);
            SmartParam paramResultMessage = new SmartParam("po_result_message", resultMessage, ParameterDirection.InputOutput);
            // The medication's current UniqueId is sent in and the procedure's new id comes back
            // in this same parameter object, which is why a reference to it is kept.
            SmartParam paramNewMedId = new SmartParam("po_new_med_id", medication.UniqueId, ParameterDirection.InputOutput);
            // The encounter id works both ways: an existing encounter is passed in, and the
            // procedure may return a different one. When canCreateEncounter is true it can return
            // a newly created one.
            SmartParam paramNewEncId = new SmartParam("pio_enc_id", medication.EncounterId, ParameterDirection.InputOutput);


            paramList.Add(parampoResultCode);
            paramList.Add(paramResultMessage);
                paramList.Add(paramNewMedId);
                paramList.Add(new SmartParam("pi_enterprise_id", medication.EnterpriseId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_practice_id", medication.PracticeId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_person_id", medication.PersonId, ParameterDirection.Input));
                paramList.Add(paramNewEncId);
                // Here the flag is bound as a bool. Renew sends the same procedure-style parameter
                // as Y or N text.
                paramList.Add(new SmartParam("pi_can_create_encounter", canCreateEncounter, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_ndc_id", medication.NDC_ID, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_provider_id", medication.ProviderId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_user_id", userId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_location_id", medication.LocationId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_start_date", new NGValue(medication.StartDate).GetNGDate(), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_stop_date", new NGValue(medication.StopDate).GetNGDate(), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_sig_codes", medication.SigCodes, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_rx_quantity", medication.RXQuantity, ParameterDirection.Input)); //quantity from indivisible unit
                paramList.Add(new SmartParam("pi_rx_refill", medication.RXRefills, ParameterDirection.Input));
                // Boolean properties are turned into Y or N text for the procedure, for example
                // IsGenericAllowed true sends "Y".
                paramList.Add(new SmartParam("pi_generic_ok", (medication.IsGenericAllowed ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_samples", (medication.IsSample ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_dispensed_as_wrtn", (medication.DispenseAsWritten ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_org_refills", medication.OrgRefills, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_date_last_refill", new NGValue(medication.LastFilledDate).GetNGDate(), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_sig_desc", medication.SigDescription, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_rxelsewhere", (medication.IsPrescribedElse ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_rx_units", medication.RxUnits, ParameterDirection.Input)); //indivisible unit
                paramList.Add(new SmartParam("pi_rx_comment", medication.RxComment, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_old_uniqid", medication.OldId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_print_spanish", (medication.PrintSpanish ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_sel_generic", (medication.IsGenericSelected ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_diagcode", medication.DiagnosisCode, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_reprndc", (medication.UnknownStrengthIndicator ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_formu_id", medication.FormularyId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_formu_over_code", medication.FormulaOverrideCode, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_formu_over_text", medication.FormulaOverrideText, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_orig_ndc", medication.OriginalRX_NDC, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_formu_status", medication.FormuStatus, ParameterDirection.Input));
                // A negative audit mask is clamped to 0, for example -1 is sent as 0, while any
                // value of 0 or more is sent as it is.
                paramList.Add(new SmartParam("pi_dur_audit_mask", (medication.AuditMask < 0 ? 0 : medication.AuditMask), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_dur_audit_id", medication.AuditId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_rx_unit_code", medication.RxUnitCode, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_renew_parent_id", medication.RenewParentId, ParameterDirection.Input));
                // Refill limit is sent as 1 or 0, while most other flags here are Y or N text.
                paramList.Add(new SmartParam("pi_refill_limit", (medication.RefillLimitIndicator ? 1 : 0), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_last_refill_allowed_date", new NGValue(medication.RefillLimitDate).GetNGDate()
                    , ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_prescribed_else_location", medication.PrescribedElseLocation, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_prior_auth_ind", (medication.PriorAuthorizationIndicator ? "Y" : "N"),
                    ParameterDirection.Input));
                // A null prior-authorization id is sent as an empty string, so the procedure never
                // gets null for this input.
                paramList.Add(new SmartParam("pi_prior_auth_id", (String.IsNullOrEmpty(medication.PriorAuthorizationId) ? string.Empty : medication.PriorAuthorizationId), ParameterDirection.Input));

                NGValue priorAuthDateNgValue = new NGValue(medication.PriorAuthorizationDate);
                // The prior-authorization date is sent as text: empty when the value is null or
                // DateTime.MinValue, otherwise two-digit month, two-digit day and four-digit year
                // with no separators. GetDateTimeSafe is used for the check so that the null or
                // minimum cases fall to the empty string.
                string priorAuthDateString = priorAuthDateNgValue.IsNull || priorAuthDateNgValue.GetDateTimeSafe() == DateTime.MinValue ? string.Empty : priorAuthDateNgValue.GetDateTime().ToString("MMddyyyy");
                paramList.Add(new SmartParam("pi_prior_auth_date", priorAuthDateString, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_privacy_ind", (medication.PrivacyIndicator ? "Y" : "N"), ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_secondary_diagcode", medication.SecondaryDiagnosisCode, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_thirtiary_diagcode", medication.TertiaryDiagnosisCode, ParameterDirection.Input));

                // Sample expiration date and lot number are bound unconverted, unlike the other
                // dates here, which go through GetNGDate.
                paramList.Add(new SmartParam("pi_sample_exp_date", medication.ExpirationDate, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_sample_lot", medication.LotNumber, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_special_instructions", medication.RxSpecialInstruction, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_custom_dosage_id", medication.CustomDosageId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_poeostr_id", medication.POEOStrId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_refills_left", medication.RefillsLeft, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_auto_calc_ind", (medication.IsAutoCalculated ? "Y" : "N"),
                   ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_prn_ind", (medication.PRNIndicator ? "Y" : "N"),
                   ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_prn_reason", medication.PRNReason, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_pbm_id", medication.PBM_ID, ParameterDirection.Input));
                // Timezone reference values come from the caller's object and are not worked out
                // from the server clock, unlike Update and AddNote.
                paramList.Add(new SmartParam("pi_create_timestamp_tz", medication.CreatedTimeZone, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_modify_timestamp_tz", medication.ModifiedTimeZone, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_formu_summ_data", medication.FormuarlySummaryData, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_formu_data", medication.FormularyDrugSpecificData, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_source_product", medication.SourceProductId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_med_id", medication.MedIdFromPatientMedication, ParameterDirection.Input));           
                paramList.Add(new SmartParam("pi_gcn_seqno", medication.GCN_SeqNo, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_medication_name", medication.MedicationName, ParameterDirection.Input));

                //due to pm.provider_id is sequence related, can not pi_provider_id 
                paramList.Add(new SmartParam("pi_enc_creating_provider_id", medication.ProviderId, ParameterDirection.Input));
                paramList.Add(new SmartParam("pi_enc_creating_location_id", medication.LocationId, ParameterDirection.Input));
            // The usual split between a private client and one borrowed from a transaction. In
            // both branches the output parameters are filled by the time the call returns.
            if (transactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    dbClient.ExecuteStoredProcedure(procedureName, paramList.ToArray());
                }
            }
            else
            {
                // The transaction's client is reused without disposal, so the new row stays inside
                // the caller's transaction until it commits.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(transactionId);
                dbClient.ExecuteStoredProcedure(procedureName, paramList.ToArray());
            }
            // Writes the procedure's outputs back into the caller's object, so after Add the
            // medication carries its new id and the encounter it was attached to.
            medication.UniqueId = new Guid(paramNewMedId.Value.GetGuid());
            medication.EncounterId = new Guid(paramNewEncId.Value.GetGuid());

            // Always true once the procedure call and the id conversions complete. The result code
            // and message outputs are not read.
            return true;
        }

        /// <summary>
        /// method to renew medication
        /// </summary>
        /// <param name="patMedication"></param>
        /// <param name="canCreateEncounter"></param>
        /// <param name="userId"></param>
        /// <param name="transactionId"></param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public System.Guid Renew(PatientMedication patMedication, bool canCreateEncounter, string userId, Guid transactionId)
        {
            // The renewal is built from a NewPatientMedication copy of the existing record, so its
            // UniqueId is the old medication's id, sent below as pi_old_med_id.
            NewPatientMedication medication=new NewPatientMedication(patMedication);
            Guid newMedicationId=Guid.Empty;
            // The renewal is tied to the existing encounter unless the procedure sends back
            // another through pio_enc_id.
            Guid newEncounterId = medication.EncounterId;

            List<SmartParam> paramList = new List<SmartParam>();
            string procedureName = "ng_renew_patient_med";
            int resultCode = 0;
            string resultMessage = String.Empty;
            // A negative med id is replaced by 0, for example -5 becomes 0. Zero or any positive
            // value passes through unchanged.
            var medIdFromPatientMedication = 0;
            if (medication.MedIdFromPatientMedication>=0 )
            {
                medIdFromPatientMedication = medication.MedIdFromPatientMedication;
            }
            // The outputs start from neutral values: code 0, empty message and an empty new
            // medication id, which the procedure replaces.
            SmartParam paramStatus = new SmartParam("po_result_code", resultCode, ParameterDirection.InputOutput);
            SmartParam paramResultMessage = new SmartParam("po_result_message", resultMessage, ParameterDirection.InputOutput);
            SmartParam paramNewMedId = new SmartParam("po_new_med_id", newMedicationId, ParameterDirection.InputOutput);
            SmartParam paramNewEncId = new SmartParam("pio_enc_id", newEncounterId, ParameterDirection.InputOutput);

            paramList.Add(paramStatus);
            paramList.Add(paramResultMessage);
            paramList.Add(paramNewEncId);
            // Encounter creation is sent as Y or N text here, where Add sends a bool.
            paramList.Add(new SmartParam("pi_can_create_encounter", (canCreateEncounter ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(paramNewMedId);
            paramList.Add(new SmartParam("pi_old_med_id", medication.UniqueId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_provider_id", medication.ProviderId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_user_id", userId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_dur_audit_mask", (medication.AuditMask < 0 ? 0 : medication.AuditMask), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_dur_audit_id", medication.AuditId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_formu_status", medication.FormuStatus, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_formu_override_text", medication.FormulaOverrideText, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_formu_override_code", medication.FormulaOverrideCode, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_location_id", medication.LocationId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_start_date", new NGValue(medication.StartDate).GetNGDate(), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_stop_date", new NGValue(medication.StopDate).GetNGDate(), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_sig_codes", medication.SigCodes, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_rx_quantity", medication.RXQuantity, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_rx_refill", medication.RXRefills, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_generic_ok", (medication.IsGenericAllowed ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_samples", (medication.IsSample ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_dispensed_as_wrtn", (medication.DispenseAsWritten ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_date_last_refill", new NGValue(medication.LastFilledDate).GetNGDate(), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_sig_desc", medication.SigDescription, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_rxelsewhere", (medication.IsPrescribedElse ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_rx_units", medication.RxUnits, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_rx_comment", medication.RxComment, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_old_uniqid", medication.OldId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_print_spanish", (medication.PrintSpanish ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_sel_generic", (medication.IsGenericSelected ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_diagcode", medication.DiagnosisCode, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_reprndc", (medication.UnknownStrengthIndicator ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_formu_id", medication.FormularyId, ParameterDirection.Input));
            // These two use the two-argument SmartParam constructor with no direction. The same
            // values are also bound above under the pi_formu_override_ names.
            paramList.Add(new SmartParam("pi_formu_over_code", medication.FormulaOverrideCode));
            paramList.Add(new SmartParam("pi_formu_over_text", medication.FormulaOverrideText));
            paramList.Add(new SmartParam("pi_orig_ndc", medication.OriginalRX_NDC, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_refill_limit", (medication.RefillLimitIndicator ? 1 : 0), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_last_refill_allowed_date", new NGValue(medication.RefillLimitDate).GetNGDate()
                , ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_prescribed_else_location", medication.PrescribedElseLocation, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_prior_auth_ind", (medication.PriorAuthorizationIndicator ? "Y" : "N"),
                ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_prior_auth_id", (String.IsNullOrEmpty(medication.PriorAuthorizationId) ? string.Empty : medication.PriorAuthorizationId), ParameterDirection.Input));
            NGValue priorAuthDateNgValue = new NGValue(medication.PriorAuthorizationDate);
            string priorAuthDateString = priorAuthDateNgValue.IsNull || priorAuthDateNgValue.GetDateTimeSafe() == DateTime.MinValue ? string.Empty : priorAuthDateNgValue.GetDateTime().ToString("MMddyyyy");
            paramList.Add(new SmartParam("pi_prior_auth_date", priorAuthDateString, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_privacy_ind", (medication.PrivacyIndicator ? "Y" : "N"), ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_secondary_diagcode", medication.SecondaryDiagnosisCode, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_thirtiary_diagcode", medication.TertiaryDiagnosisCode, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_special_instructions", medication.RxSpecialInstruction, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_custom_dosage_id", medication.CustomDosageId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_refills_left", medication.RefillsLeft, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_poeostr_id", medication.POEOStrId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_auto_calc_ind", (medication.IsAutoCalculated ? "Y" : "N"),
               ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_prn_ind", (medication.PRNIndicator ? "Y" : "N"),
               ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_prn_reason", medication.PRNReason, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_practice_id", medication.PracticeId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_ndc_id", medication.NDC_ID, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_pbm_id", medication.PBM_ID, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_modify_timestamp_tz", medication.ModifiedTimeZone, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_source_product", medication.SourceProductId, ParameterDirection.Input));
            // Uses the clamped value from above, not the raw property, so the procedure never
            // receives a negative med id.
            paramList.Add(new SmartParam("pi_med_id", medIdFromPatientMedication, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_gcn_seqno", medication.GCN_SeqNo, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_medication_name", medication.MedicationName, ParameterDirection.Input));

            //due to pm.provider_id is sequence related, can not pi_provider_id 
            paramList.Add(new SmartParam("pi_enc_creating_provider_id", medication.ProviderId, ParameterDirection.Input));
            paramList.Add(new SmartParam("pi_enc_creating_location_id", medication.LocationId, ParameterDirection.Input));
            // Same split as Add: a private client disposed after the call, or the transaction's
            // client left open.
            if (transactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    dbClient.ExecuteStoredProcedure(procedureName, paramList.ToArray());
                }
            }
            else
            {
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(transactionId);
                dbClient.ExecuteStoredProcedure(procedureName, paramList.ToArray());
            }
            // The new medication id is taken from the output parameter's text form and parsed.
            // Guid.Parse throws if the procedure left text that is not a Guid.
            return Guid.Parse(paramNewMedId.Value.ToString());
        }
        /// <summary>
        /// method to get last note based on unique id
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <param name="personId"></param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public RxNoteType GetLastNote(Guid uniqueId, Guid personId)
        {
            // The default result, returned when the medication has no notes for this person, is
            // type Other with an empty description.
            RxNoteType noteType = new RxNoteType(RxNoteTypeId.Other, string.Empty);
            List<SmartParam> paramList = new List<SmartParam>();
            paramList.Add(new SmartParam("@unique_id", uniqueId, ParameterDirection.Input));
            paramList.Add(new SmartParam("@person_id", personId, ParameterDirection.Input));
            StringBuilder sql = new StringBuilder();

            // The query selects more columns than are used. Only the note text and note type of
            // the first row reach the result.
            sql.Append("SELECT n.note_id, n.note, u.last_name, u.first_name, n.note_type, ");
            sql.Append("n.created_by, n.modify_timestamp, n.modify_timestamp_tz,  p.uniq_id ");
            // Comma joins act as inner joins, so a note whose creator has no user_mstr row, or
            // whose medication belongs to another person, is left out.
            sql.Append("FROM patient_medication p, med_rx_notes n, user_mstr u ");
            sql.Append("WHERE n.medication_id = p.uniq_id AND u.user_id = n.created_by ");
            sql.Append("AND p.person_id = @person_id ");
            sql.Append("AND n.medication_id = @unique_id ");
            // The rows are ordered newest first by modify_timestamp, so First below is the most
            // recently modified note.
            sql.Append("ORDER BY n.modify_timestamp DESC");
            using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (SmartDataTable dt = new SmartDataTable(sql.ToString(), dbClient, paramList.ToArray()))
                {
                    IEnumerable<RxNote> RxNoteList = new EntityHelper<RxNote>(dt);
                    // Count() walks the sequence once to check that it is not empty. With one or
                    // more notes, only the newest one is used.
                    if (RxNoteList != null && RxNoteList.Count() > 0)
                    {
                        // The note's free text goes into NoteTypeDescription, and its note type
                        // goes into NoteTypeId.
                        noteType.NoteTypeDescription = RxNoteList.First().Note;
                        noteType.NoteTypeId = RxNoteList.First().NoteType;
                    }

                }
            }
            return noteType;
        }

        /// <summary>
        /// method to add note
        /// </summary>
        /// <param name="note"></param>
        /// <param name="transactionId"></param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddNote(RxNote note, Guid transactionId)
        {
            // The caller supplies the note id, so it is not generated here, and the insert fails
            // on whatever key rules the table enforces for duplicate ids.
            List<SmartParam> paramList = new List<SmartParam>();
            paramList.Add(new SmartParam("@note_id", note.NoteId, ParameterDirection.Input));
            paramList.Add(new SmartParam("@note_type", note.NoteType, ParameterDirection.Input));
            paramList.Add(new SmartParam("@note_text", note.Note, ParameterDirection.Input));
            paramList.Add(new SmartParam("@medication_id", note.MedicationId, ParameterDirection.Input));
            // Creator and modifier are both taken from the session, so AddNote needs an active
            // session, and the note's own user fields are ignored.
            paramList.Add(new SmartParam("@created_by", Session.UserId, ParameterDirection.Input));
            paramList.Add(new SmartParam("@modified_by", Session.UserId, ParameterDirection.Input));
            StringBuilder sql = new StringBuilder();

            sql.Append("INSERT INTO med_rx_notes ");
            sql.Append("(note_id, note_type, note, medication_id, ");
            sql.Append("created_by, modified_by, create_timestamp, modify_timestamp, create_timestamp_tz, modify_timestamp_tz) ");
            sql.Append("VALUES ");
            sql.Append("(@note_id, @note_type, @note_text, @medication_id, ");
            sql.Append("@created_by, @modified_by, @create_timestamp, @modify_timestamp, @create_timezone, @modify_timezone)");

            // The four time parameters are added only after a client is chosen, because the
            // server's current time and timezone reference are read through that client.
            if (transactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    // One ServerDateTime feeds both create and modify values, so a new note starts
                    // with identical created and modified time and timezone.
                    ServerDateTime dateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                    paramList.Add(new SmartParam("@create_timestamp", dateTime.ServerTime, ParameterDirection.Input));
                    paramList.Add(new SmartParam("@create_timezone", dateTime.ReferenceId, ParameterDirection.Input));
                    paramList.Add(new SmartParam("@modify_timestamp", dateTime.ServerTime, ParameterDirection.Input));
                    paramList.Add(new SmartParam("@modify_timezone", dateTime.ReferenceId, ParameterDirection.Input));
                    dbClient.ExecuteNonQuery(sql.ToString(), paramList.ToArray());
                }
            }
            else
            {
                // The same steps run on the transaction's client, which is left open so the insert
                // commits or rolls back with the caller's transaction.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(transactionId);
                ServerDateTime dateTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                paramList.Add(new SmartParam("@create_timestamp", dateTime.ServerTime, ParameterDirection.Input));
                paramList.Add(new SmartParam("@create_timezone", dateTime.ReferenceId, ParameterDirection.Input));
                paramList.Add(new SmartParam("@modify_timestamp", dateTime.ServerTime, ParameterDirection.Input));
                paramList.Add(new SmartParam("@modify_timezone", dateTime.ReferenceId, ParameterDirection.Input));
                dbClient.ExecuteNonQuery(sql.ToString(), paramList.ToArray());
            }
        }

        /// <summary>
        /// method to set no active indicator
        /// </summary>
        /// <param name="personId"></param>
        /// <param name="practiceId"></param>
        /// <param name="flag"></param>
        /// <param name="transactionId"></param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void SetNoActiveMedsInd(Guid personId,string practiceId,string flag,Guid transactionId)
        {
            // The flag text is passed to the procedure unchanged, and what values it accepts is
            // decided there.
            List<SmartParam> parameters = new List<SmartParam>();
            parameters.Add(new SmartParam("pi_sPracticeId", practiceId, ParameterDirection.Input));
            parameters.Add(new SmartParam("pi_sPersonId", personId, ParameterDirection.Input));
            parameters.Add(new SmartParam("pi_sNoActiveMeds", flag, ParameterDirection.Input));
            string sproc = "ng_med_set_no_active_meds_ind";
            // An empty transaction id runs the procedure on a private client that is disposed
            // afterwards.
            if (transactionId==Guid.Empty )
            {
                using (DatabaseClient dbClient = new DatabaseClient(Core.InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    dbClient.ExecuteStoredProcedure(sproc, parameters.ToArray());
                }
            }
            else
            {

                // Otherwise the procedure runs inside the caller's transaction on its borrowed
                // client, which is not disposed here.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(transactionId);
                dbClient.ExecuteStoredProcedure(sproc, parameters.ToArray());
            }
        }

        /// <summary>
        /// Marks the medication as ineffective for the patient (marked_ineffective Y), in the transaction.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void MarkAsIneffective(Guid medicationUniqueId, Guid transactionId)
        {
            // Always runs on the transaction's client, with no private-client path as in the other
            // methods. It sets marked_ineffective to Y for the single row whose uniq_id matches,
            // and no count is returned.
            SmartTransactionManager.GetDatabaseClient(transactionId).ExecuteNonQuery("UPDATE patient_medication SET marked_ineffective = 'Y' WHERE uniq_id = @uniq_id",
                new SmartParam("@uniq_id", medicationUniqueId, ParameterDirection.Input));
        }
    }

    #endregion PatientMedicationDataAccess class

}
