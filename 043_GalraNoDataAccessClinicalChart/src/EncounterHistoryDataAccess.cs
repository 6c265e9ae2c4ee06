/*
 * Reads and changes patient encounters and their linked rows in the main database, using explicit
 * SQL and stored procedures. The read methods each open their own DatabaseClient. Add and Update
 * run all their steps in one smart transaction: either one opened here, or the caller's, fetched
 * from SmartTransactionManager when a transaction id is passed. Adding an encounter fixes its
 * timestamps, draws a new encounter number, copies user-defined fields, diagnoses and payers from
 * a previous encounter as the settings ask, makes sure a guarantor account exists, and inserts the
 * patient_encounter row last. Delete first runs a long list of count checks and deletes only when
 * none finds dependent rows, while Lock and Unlock write an audit row before they change lock_ind.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using StructureMap;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;
using GalraNo.Contract;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ClinicalTasking;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.Contract.Persons;
using DbDataTypes = GalraNo.Data.DBCommand.DbDataTypes;


#endregion

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// ClinicalChart Encounter history
    /// </summary>
    [InProcServiceBehavior()]
    public class EncounterHistoryDataAccess : InProcServiceBase, IEncounterHistoryDataAccess
    {
        /// <summary>
        /// Enterprise id read only by GetHistory. The two-argument constructor sets it, and every
        /// GetHistory call overwrites it, so calls on one instance replace each other's value.
        /// </summary>
        private string m_enterpriseId = string.Empty;
        /// <summary>
        /// Practice id with the same life cycle as the enterprise field. The parameterless
        /// constructor leaves both empty until GetHistory assigns them.
        /// </summary>
        private string m_practiceId = string.Empty;

        /// <summary>
        /// Marks the constructor StructureMap uses when it builds this service. Both scope fields
        /// stay empty here.
        /// </summary>
        [DefaultConstructor]
        public EncounterHistoryDataAccess()
            : base()
        {
        }

        /// <summary>
        /// Seeds both scope fields, but GetHistory assigns them again from Session or from its own
        /// arguments before reading them, so these values are never read as given.
        /// </summary>
        public EncounterHistoryDataAccess(string enterpriseId, string practiceId)
            : base()
        {
            this.m_enterpriseId = enterpriseId;
            this.m_practiceId = practiceId;
        }

        /// <summary>
        /// No ambient WCF transaction scope is needed. This operation only reads, and the write
        /// operations in this class manage their own smart transactions.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientEncounter> GetHistory(System.Guid personId, string _m_enterpriseId = null, string _m_practiceId = null, bool? _IsEnterpriseId = null)
        {
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " encounters DB Start");
            // With a session, its enterprise and practice win over the optional arguments. Without
            // one, the arguments are used as passed and may be null.
            if (Session != null)
            {
                this.m_enterpriseId = Session.EnterpriseId;
                this.m_practiceId = Session.PracticeId;
            }
            else
            {
                this.m_enterpriseId = _m_enterpriseId;
                this.m_practiceId = _m_practiceId;
            }
            List<SmartParam> param = new List<SmartParam>();
            // The WHERE text is built from fixed pieces plus named parameters, so only the
            // parameter values change per call. For a practice chart it ends up as:
            // pe.enterprise_id = @enterpriseId AND pe.practice_id = @practiceId AND pe.person_id =
            // @personId.
            string qualifierColumns = "pe.enterprise_id = @enterpriseId";
            param.Add(new SmartParam("@enterpriseId", this.m_enterpriseId, ParameterDirection.Input));

            // PersonRules is created even when the caller supplies the enterprise flag, but it is
            // consulted only when that flag is null.
            PersonRules personRules = new PersonRules();
            bool isEnterprise = false;
            // An explicit flag skips the lookup. A null flag asks PersonRules whether this
            // person's chart is enterprise-wide within the current enterprise.
            if (_IsEnterpriseId.HasValue)
            {
                isEnterprise = _IsEnterpriseId.Value;
            }
            else
            {
                isEnterprise = personRules.IsEnterpriseChart(m_enterpriseId, personId);
            }


            // Practice charts are limited to the current practice. An enterprise chart drops this
            // filter, so encounters from every practice of the enterprise come back.
            if (isEnterprise == false)
            {
                qualifierColumns += " AND pe.practice_id = @practiceId";
                param.Add(new SmartParam("@practiceId", this.m_practiceId, ParameterDirection.Input));
            }

            qualifierColumns += " AND pe.person_id = @personId";
            param.Add(new SmartParam("@personId", personId, ParameterDirection.Input));

            // lock_ind comes from dbo.fn_is_encounter_Locked rather than the stored column. The
            // referring name prefers the provider master description and falls back to the stored
            // name. Only encounters flagged clinical, billable or optical are returned, newest
            // first, with parent id breaking ties. NOLOCK makes the read not wait on writers.
            string sql = @"SELECT pe.enterprise_id, pe.practice_id, pe.person_id , pe.case_id, pe.casemgt_case_id, pe.enc_id, pe.parent_enc_id, pe.group_enc_id 
                        , pe.enc_timestamp, pe.enc_timestamp_tz, pe.rendering_provider_id 
                        , dbo.fn_is_encounter_Locked(pe.enc_id) AS lock_ind, pe.lock_timestamp 
                        , pe.billable_timestamp, pe.billable_timestamp_tz, pe.clinical_ind, pe.billable_ind, pe.optical_ind 
                        , pe.location_id, pe.remarks, pe.enc_status, pe.source_product_id 
                        , pe.created_by, pe.create_timestamp, pe.modified_by, pe.modify_timestamp 
                        , pe.site_id, pe.enc_nbr, pe.guar_id, pe.guar_type 
                        , pe.cob1_payer_id, pe.cob1_insured_person_id, pe.cob1_person_payer_id 
                        , pe.onset_date, pe.onset_time, pe.admit_date, pe.discharge_date, ISNULL(provider_mstr.description, pe.refer_provider_name) AS refer_provider_name, pe.refer_provider_id  FROM patient_encounter pe  WITH (NOLOCK) LEFT JOIN provider_mstr ON provider_mstr.provider_id=pe.refer_provider_id  WHERE " + qualifierColumns + @" AND ( pe.clinical_ind = 'Y' OR pe.billable_ind = 'Y' OR pe.optical_ind = 'Y' ) ORDER BY pe.enc_timestamp DESC, pe.parent_enc_id";

            IEnumerable<PatientEncounter> encounters;
            // Each call opens a new client on the main connection string. The nested using blocks
            // dispose the table and then the client.
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " encounters populate results");

                using (SmartDataTable dataTable = new SmartDataTable(sql, dbClient, param.ToArray()))
                {
                    // EntityHelper maps the rows of the table onto PatientEncounter objects.
                    encounters = new EntityHelper<PatientEncounter>(dataTable);
                }
            }

            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " encounters data access done");

            return encounters;
        }

        /// <summary>
        /// Adds one encounter with all its dependent rows. The smart transaction id chooses between
        /// a local transaction and the caller's.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientEncounter Add(PatientEncounter encounter, EncounterAddSettings addSettings, Guid smartTransactionId)
        {
            // Reflection supplies namespace and method name for the trace prefix, e.g. "Thread 7
            // GalraNo.DataAccess.ClinicalChart.Add ". The same prefix pattern repeats in the other
            // methods.
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            // An empty id means no caller transaction. This method opens a client, wraps the whole
            // add in its own smart transaction and commits it. If the private Add throws, the
            // commit is never reached and the exception leaves the method.
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    dbClient.BeginSmartTransaction();
                    encounter = this.Add(dbClient, encounter, addSettings);
                    dbClient.CommitSmartTransaction();
                }
            }
            else
            {
                // With a caller transaction id the add joins that open transaction. Commit or
                // rollback is left to whoever began it.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                encounter = this.Add(dbClient, encounter, addSettings);
            }

            Logger.Trace(strActionName + " return");

            return encounter;
        }

        /// <summary>
        /// Runs every write of an add on the given client in a fixed order: timestamps, encounter
        /// number, copies from a previous encounter, payers, account, and the patient_encounter row
        /// last. The copied rows therefore carry the new enc_id before that encounter row exists.
        /// </summary>
        private PatientEncounter Add(DatabaseClient dbClient, PatientEncounter encounter, EncounterAddSettings addSettings)
        {
            // Starts from the database server's current time in the session time zone. This one
            // value feeds the lock, billable, create and modify timestamps.
            ServerDateTime encounterTimestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);

            encounter.LockTimestamp = encounter.BillableTimestamp = encounter.CreateTimestamp = encounter.ModifyTimestamp = encounterTimestamp.ServerTime;

            // Three cases for the visit time. MinValue means none was given, so server now is
            // used. A time with zone 0 is treated as wall-clock time in the session zone and
            // converted to server time. Any other time is kept unchanged.
            if (encounter.EncounterTimestamp == DateTime.MinValue)
            {
                encounter.EncounterTimestamp = encounterTimestamp.ServerTime;
            }
            else if (encounter.EncounterTimestampTimeZone == 0)
            {
                encounterTimestamp = ServerDateTime.FromWallTime(dbClient.TimeZoneDbHelper, encounter.EncounterTimestamp, Session.TimeZone);
                encounter.EncounterTimestamp = encounterTimestamp.ServerTime;
            }

            // Both zone fields take the reference of whichever ServerDateTime is current. In the
            // third case above that is still the server-now object, so a supplied non-zero zone is
            // replaced by the zone reference of the current server time.
            encounter.EncounterTimestampTimeZone = encounter.BillableTimestampTimeZone = encounterTimestamp.ReferenceId;

            // The number is drawn first and stored on the encounter for the final insert. A
            // non-zero result code from the counter procedure throws before any row is written.
            this.GenerateNewEncounterNumber(dbClient, encounter);

            // The encounter-only flag skips both copies from the previous encounter. User-defined
            // fields are copied only when a previous encounter id is set, while default diagnoses
            // follow their own flag alone.
            if (!addSettings.AddPatientEncounterOnlyIndicator)
            {
                if (addSettings.PreviousEncounterId != Guid.Empty)
                {
                    this.InsertEncounter_UD_Specific(dbClient, encounter, addSettings);
                }

                if (addSettings.DefaultEncounterDiagsIndicator)
                {
                    this.InsertDefaultEncounterDiags(dbClient, encounter, addSettings);
                }
            }

            // Payers are copied when explicitly asked, or when default insurance is on and the add
            // is not limited to the encounter only. Example: copy false, encounter-only false,
            // default insurance true gives a copy. The same with encounter-only true gives none.
            if (addSettings.CopyEncounterPayersIndicator || (!addSettings.AddPatientEncounterOnlyIndicator && addSettings.DefaultEncounterInsuranceIndicator))
            {
                this.InsertEncounterPayer(dbClient, encounter, addSettings);
                // Reads back the copied cob 1 payer to fill the Cob1 fields on the returned
                // encounter. The patient_encounter insert lists no cob1 columns, so it does not
                // store these values.
                this.SelectEncounterPayer(dbClient, encounter);
            }

            // Creates a guarantor account only when none exists yet for this guarantor id and
            // type.
            this.InsertAccountRecord(dbClient, encounter);

            // Inserting the encounter row comes last. If it affects no row it throws, and the
            // local commit in the public Add is skipped.
            encounter = this.AddEncounter(dbClient, encounter);

            return encounter;


        }

        /// <summary>
        /// Deletes an encounter and its side rows in one local transaction, after
        /// ValidateEncounterDelete has found no blocking rows. Failed validation returns its result
        /// untouched, with no transaction opened.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Delete(Guid personId, Guid encounterId)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            ClinicalChartResult result = new ClinicalChartResult();
            List<string> errors = new List<string>();
            result.Errors = errors;
            result.Succeeded = false;

            string sql;
            List<SmartParam> param = new List<SmartParam>();
            // These '#'-prefixed parameters serve every statement below, including those that
            // filter by #enc_id alone.
            param.Add(new SmartParam("#enc_id", encounterId, ParameterDirection.Input));
            param.Add(new SmartParam("#practice_id", Session.PracticeId, ParameterDirection.Input));

            // This replaces the result set up above. On success, the errors list is attached
            // again so the deletes below report into the one the caller sees.
            result = this.ValidateEncounterDelete(personId, encounterId);
            if (!result.Succeeded)
            {
                return result;
            }
            result.Errors = errors;

            // Deletes run on a new client in one smart transaction, separate from the connection
            // the validation used.
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                Logger.Trace(strActionName + " begin delete");
                
                dbClient.BeginSmartTransaction();

                // The audit row is copied from patient_encounter by INSERT ... SELECT, so it must
                // run before the encounter row is deleted. After the delete it would insert
                // nothing.
                this.EncounterAudit(dbClient, enumEncounterAudit.DELETE, encounterId);

                //Patient Encounter
                sql = "DELETE FROM patient_encounter WHERE enc_id = #enc_id ";
                // Only a negative count counts as failure. Deleting zero rows is success, so a
                // table with no row for this encounter adds no error.
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorDeletePatientEncounter);
                }

                //Encounters_ud_specific
                sql = "DELETE FROM encounters_ud_specific WHERE practice_id = #practice_id AND enc_id = #enc_id ";
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorDeleteEncountersUDSpecific);
                }

                //encounter_ub92_information
                sql = "DELETE FROM encounter_ub92_information WHERE practice_id = #practice_id AND enc_id = #enc_id ";
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorDeleteEncounterUB92Information);
                }

                //enc_sliding_fee_schedules
                sql = "DELETE FROM enc_sliding_fee_schedules WHERE practice_id = #practice_id AND enc_id = #enc_id ";
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorDeleteEncSlidingFeeSchedules);
                }

                //ng_export
                sql = "DELETE FROM ng_export WHERE enc_id = #enc_id ";
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorDeleteNGExport);
                }

                //intrf_enc_g_xref
                sql = "DELETE FROM intrf_enc_g_xref WHERE guid_id = #enc_id ";
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorDeleteIntrfEncGXref);
                }

                //intrf_enc_xref
                sql = "DELETE FROM intrf_enc_xref WHERE internal_rec_id = #enc_id ";
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorDeleteIntrfEncXref);
                }

                //appointments
                sql = "UPDATE appointments SET enc_id = NULL WHERE practice_id = #practice_id AND enc_id = #enc_id ";
                // Appointments are kept and only unlinked from the encounter, unlike the tables
                // above, whose rows are removed.
                if (dbClient.ExecuteNonQuery(sql, param.ToArray()) < 0)
                {
                    errors.Add(Resources.ErrorUpdateAppointments);
                }

                // The commit happens only when no errors were added above.
                if (errors.Count == 0)
                {
                    dbClient.CommitSmartTransaction();
                }
                else
                {
                    // One failed statement undoes the audit row and every earlier delete together.
                    // Succeeded is forced false, although validation had set it true.
                    dbClient.RollbackSmartTransaction();
                    result.Succeeded = false;
                }

                Logger.Trace(strActionName + " end delete");
            }

            Logger.Trace(strActionName + " return");
            
            return result;
        }

        /// <summary>
        /// Writes the editable encounter columns. The transaction handling matches Add: an empty id
        /// means a local transaction that is committed only when the update reports success.
        /// Otherwise the caller's transaction is reused and left open.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Update(PatientEncounter encounter, Guid smartTransactionId)
        {
            // Stays null only if the update call throws, and in that case the method throws too.
            ClinicalChartResult result = null;

            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            Logger.Trace(strActionName + " begin DB update");
            
            
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    try
                    {
                        dbClient.BeginSmartTransaction();
                        result = UpdatePatientEncouter(dbClient, encounter);

                        // A failed update is signalled by the result, not by an exception, and it
                        // rolls back the local transaction.
                        if (result.Succeeded)
                        {
                            dbClient.CommitSmartTransaction();
                        }
                        else
                        {
                            dbClient.RollbackSmartTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        // On an exception the local transaction is rolled back. A new Exception is
                        // thrown with the original message and inner exception.
                        dbClient.RollbackSmartTransaction();
                        throw new Exception(ex.Message, ex.InnerException);
                    }
                }
            }
            else
            {
                // In the caller's transaction nothing is committed or rolled back here, even when
                // the result reports failure.
                DatabaseClient dbClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                result = UpdatePatientEncouter(dbClient, encounter);
            }

            Logger.Trace(strActionName + " return");

            return result;
        }

        /// <summary>
        /// Marks one encounter locked by the session user and records an audit row, both in one
        /// local smart transaction. The personId argument is not used.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Lock(Guid encounterId, Guid personId)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            // Starts as failed with an empty error list. Only the commit branch below turns it
            // into success.
            ClinicalChartResult result = new ClinicalChartResult();
            List<string> errors = new List<string>();
            result.Errors = errors;
            result.Succeeded = false;

            try
            {
                string sql;
                List<SmartParam> parms = new List<SmartParam>();

                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    Logger.Trace(strActionName + "begin DB lock");

                    // Read before the transaction begins. Only its zone reference is stored,
                    // because the timestamps themselves come from GetDate() in the SQL.
                    ServerDateTime lastModifyTimestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                    dbClient.BeginSmartTransaction();

                    // The audit comes before the update, so its snapshot holds the modify time
                    // from before the lock.
                    this.EncounterAudit(dbClient, enumEncounterAudit.LOCK, encounterId);

                    // Sets lock_ind to 'Y' and stamps the lock and modify times with the database
                    // time. The practice filter comes from the session, so an encounter of another
                    // practice matches no row.
                    sql = "UPDATE patient_encounter SET locked_by = #locked_by#, lock_ind = 'Y', lock_timestamp  = GetDate(), lock_timestamp_tz = #lock_timestamp_tz#, modified_by = #modified_by#, modify_timestamp = GetDate(), modify_timestamp_tz = #modify_timestamp_tz# ";
                    sql += "WHERE practice_id = #practice_id# AND enc_id = #enc_id# ";

                    parms.Add(new SmartParam("#locked_by#", Session.UserId));
                    parms.Add(new SmartParam("#lock_timestamp_tz#", lastModifyTimestamp.ReferenceId));
                    parms.Add(new SmartParam("#modified_by#", Session.UserId));
                    parms.Add(new SmartParam("#modify_timestamp_tz#", lastModifyTimestamp.ReferenceId));
                    parms.Add(new SmartParam("#practice_id#", Session.PracticeId));
                    parms.Add(new SmartParam("#enc_id#", encounterId));

                    // Exactly one row must change. Zero rows (unknown id or other practice) adds
                    // the formatted error, and then no commit is issued.
                    if (1 != dbClient.ExecuteNonQuery(sql, parms.ToArray()))
                    {
                        errors.Add(string.Format(global::GalraNo.DataAccess.ClinicalChart.Resources.ErrorLockEncounter, encounterId.ToString()));
                    }

                    // Success is reported only after a commit. Otherwise Succeeded stays false
                    // from its initial value.
                    if (result.Errors.Count() == 0)
                    {
                        dbClient.CommitSmartTransaction();
                        result.Succeeded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are rethrown as a plain Exception with the original message and inner
                // exception.
                throw new Exception(ex.Message, ex.InnerException);
            }

            Logger.Trace(strActionName + " return");
            
            return result;
        }

        /// <summary>
        /// Counterpart of Lock that writes lock_ind 'U' instead of 'Y'. It still records the
        /// session user in locked_by and refreshes lock_timestamp. personId is not used here
        /// either.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public ClinicalChartResult Unlock(Guid encounterId, Guid personId)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            ClinicalChartResult result = new ClinicalChartResult();
            List<string> errors = new List<string>();
            result.Errors = errors;
            result.Succeeded = false;

            try
            {
                string sql;
                List<SmartParam> parms = new List<SmartParam>();

                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    Logger.Trace(strActionName + " begin DB unlock");

                    // As in Lock, only the zone reference of this time reaches the database.
                    ServerDateTime lastModifyTimestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                    dbClient.BeginSmartTransaction();

                    // The audit snapshot is taken before the unlock changes the row.
                    this.EncounterAudit(dbClient, enumEncounterAudit.UNLOCK, encounterId);

                    // Same columns and filters as in Lock. Only the lock_ind value differs.
                    sql = "UPDATE patient_encounter SET locked_by = #locked_by#, lock_ind = 'U', lock_timestamp = GetDate(), lock_timestamp_tz = #lock_timestamp_tz#, modified_by = #modified_by#, modify_timestamp = GetDate(), modify_timestamp_tz = #modify_timestamp_tz# ";
                    sql+= "WHERE practice_id = #practice_id# AND enc_id = #enc_id# ";

                    parms.Add(new SmartParam("#locked_by#", Session.UserId));
                    parms.Add(new SmartParam("#lock_timestamp_tz#", lastModifyTimestamp.ReferenceId));
                    parms.Add(new SmartParam("#modified_by#", Session.UserId));
                    parms.Add(new SmartParam("#modify_timestamp_tz#", lastModifyTimestamp.ReferenceId));
                    parms.Add(new SmartParam("#practice_id#", Session.PracticeId));
                    parms.Add(new SmartParam("#enc_id#", encounterId));

                    // Same one-row rule as Lock: anything other than one changed row leaves the
                    // transaction uncommitted and returns the error.
                    if (1 != dbClient.ExecuteNonQuery(sql, parms.ToArray()))
                    {
                        errors.Add(string.Format(global::GalraNo.DataAccess.ClinicalChart.Resources.ErrorUnlockEncounter, encounterId.ToString()));
                    }

                    if (result.Errors.Count() == 0)
                    {
                        dbClient.CommitSmartTransaction();
                        result.Succeeded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }

            Logger.Trace(strActionName + "return");
            
            return result;
        }

        /// <summary>
        /// Returns the person ids of a patient group's members in the order the query yields them.
        /// An unknown group gives an empty list, not null.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public List<Guid> GetGroupsPersonIds(Guid groupId)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            List<SmartParam> sp = new List<SmartParam>();
            List<Guid> personIds = new List<Guid>();
            string sql = "SELECT person_id FROM patient_group_members WHERE group_id = #group_id# ";

            sp.Add(new SmartParam("#group_id#", groupId, ParameterDirection.Input));


            // Reads on its own client, outside any transaction.
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                Logger.Trace(strActionName + "populate results");
                using (SmartDataTable dataTable = new SmartDataTable(sql, dbClient, sp.ToArray()))
                {
                    if (dataTable.Count > 0)
                    {
                        foreach (SmartRow row in dataTable)
                        {
                            // Each id is read as a string and parsed. A value not in GUID form
                            // makes new Guid throw FormatException.
                            personIds.Add(new Guid(row["person_id"].GetString()));
                        }
                    }
                }
            }

            Logger.Trace(strActionName + "return");

            return personIds;
        }

        /// <summary>
        /// Returns one of the person's encounters whose lock_ind is 'N' and whose visit date is the
        /// database server's current date, or null when none matches.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientEncounter GetUnlockedEncounterForToday(Guid personId)
        {
            // Day, month and year are compared one by one against getdate(), so 'today' follows
            // the database server clock, not the session time zone. Rows with lock_ind 'U' do not
            // match. The query has no ORDER BY, so with several matches the database decides which
            // comes first.
            string sql = "SELECT enc_id, enc_timestamp, enc_timestamp_tz, clinical_ind, billable_ind, optical_ind, billable_timestamp, billable_timestamp_tz, onset_date, admit_date, discharge_date, " +
                            " provider_mstr.description AS refer_provider_name, pe.refer_provider_id FROM patient_encounter pe " +
                            " LEFT JOIN provider_mstr ON provider_mstr.provider_id=pe.refer_provider_id " +
                            " WHERE (lock_ind ='N' AND day(enc_timestamp)=day(getdate()) AND month(enc_timestamp)=month(getdate()) AND year(enc_timestamp)=year(getdate())" +
                            " AND person_id = @pi_person_id )";
            List<SmartParam> paramList = new List<SmartParam>();
            paramList.Clear();
            paramList.Add(new SmartParam("@pi_person_id", personId, ParameterDirection.Input));

            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (SmartDataTable dataTable = new SmartDataTable(sql, dbClient, paramList.ToArray()))
                {
                    // Only the selected columns are mapped, and other PatientEncounter fields keep
                    // their defaults. The referring name comes only from provider_mstr, without
                    // the stored-name fallback the other reads use.
                    IEnumerable<PatientEncounter> onlyEncounter = dataTable.Select(vst => new PatientEncounter()
                    {
                        EncounterId = vst["enc_id"].GetSysGuid(),
                        EncounterTimestamp = vst["enc_timestamp"].GetDateTimeSafe(),
                        EncounterTimestampTimeZone = vst["enc_timestamp_tz"].GetInt32Safe(),
                        ClinicalIndicator = vst["clinical_ind"].GetBoolean(),
                        BillableIndicator = vst["billable_ind"].GetBoolean(),
                        OpticalIndicator = vst["optical_ind"].GetBoolean(),
                        BillableTimestamp = vst["billable_timestamp"].GetDateTimeSafe(),
                        BillableTimestampTimeZone = vst["billable_timestamp_tz"].GetInt32Safe(),
                        OnsetDate = vst["onset_date"].GetString(),
                        AdmitDate = vst["admit_date"].GetString(),
                        DischargeDate = vst["discharge_date"].GetString(),
                        ReferProviderName = vst["refer_provider_name"].GetString(),
                        ReferProviderId = vst["refer_provider_id"].GetSysGuid()

                    });

                    // Null when no row matched, otherwise the first row as returned.
                    return onlyEncounter.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Fetches one encounter with rendering-provider details, or null when it is missing or has
        /// none of the three indicators set. The refer name falls back to the stored name when the
        /// referring provider's description is null.
        /// </summary>
        public PatientEncounter GetEncounter(Guid encounterId)
        {
            // The join is on the rendering provider, so degree and salutory_name describe that
            // provider, while the referring name comes from the subquery. lock_ind again comes
            // from fn_is_encounter_Locked, not the stored column.
            string sql = @"SELECT pe.enterprise_id, pe.practice_id, pe.person_id, pe.case_id, pe.casemgt_case_id, pe.enc_id, pe.parent_enc_id, pe.group_enc_id 
                    , pe.enc_timestamp, pe.enc_timestamp_tz, pe.rendering_provider_id 
                    , dbo.fn_is_encounter_Locked(pe.enc_id) AS lock_ind, pe.lock_timestamp, pe.lock_timestamp_tz 
                    , pe.billable_timestamp, pe.billable_timestamp_tz, pe.clinical_ind, pe.billable_ind, pe.optical_ind 
                    , pe.location_id, pe.remarks, pe.enc_status, pe.source_product_id 
                    , pe.created_by, pe.create_timestamp, pe.modified_by, pe.modify_timestamp 
                    , pe.site_id, pe.enc_nbr, pe.guar_id, pe.guar_type 
                    , pe.cob1_payer_id, pe.cob1_insured_person_id, pe.cob1_person_payer_id 
                    , pe.onset_date, pe.onset_time, pe.admit_date, pe.discharge_date, 
                    ISNULL((SELECT rp.description FROM provider_mstr rp WHERE rp.provider_id = pe.refer_provider_id), pe.refer_provider_name) AS refer_provider_name, salutory_name, pe.refer_provider_id, degree, salutory_name
                    FROM patient_encounter pe  WITH (NOLOCK) 
                    LEFT JOIN provider_mstr ON provider_mstr.provider_id=pe.rendering_provider_id 
                    WHERE enc_id = @pi_enc_id 
                    AND ( pe.clinical_ind = 'Y' OR pe.billable_ind = 'Y' OR pe.optical_ind = 'Y' ) ORDER BY pe.enc_timestamp DESC, pe.parent_enc_id";
            List<SmartParam> paramList = new List<SmartParam>();
            paramList.Clear();
            paramList.Add(new SmartParam("@pi_enc_id", encounterId, ParameterDirection.Input));

            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (SmartDataTable dataTable = new SmartDataTable(sql, dbClient, paramList.ToArray()))
                {
                    // Maps each column by hand. Unlike the history query, this one also reads
                    // lock_timestamp_tz.
                    IEnumerable<PatientEncounter> onlyEncounter = dataTable.Select(vst => new PatientEncounter()
                    {
                        EnterpriseId = vst["enterprise_id"].GetString(),
                        PracticeId = vst["practice_id"].GetString(),
                        PersonId = vst["person_id"].GetSysGuid(),
                        CaseId = vst["case_id"].GetString(),
                        CaseManagementId = vst["casemgt_case_id"].GetSysGuid(),
                        EncounterId = vst["enc_id"].GetSysGuid(),
                        ParentEncounterId = vst["parent_enc_id"].GetSysGuid(),
                        GroupEncounterId = vst["group_enc_id"].GetSysGuid(),
                        EncounterTimestamp = vst["enc_timestamp"].GetDateTimeSafe(),
                        EncounterTimestampTimeZone = vst["enc_timestamp_tz"].GetInt32Safe(),
                        RenderingProviderId = vst["rendering_provider_id"].GetSysGuid(),
                        LockedIndicator = vst["lock_ind"].GetBoolean(),
                        LockTimestamp = vst["lock_timestamp"].GetDateTimeSafe(),
                        LockTimestampTimeZone = vst["lock_timestamp_tz"].GetInt32Safe(),
                        BillableTimestamp = vst["billable_timestamp"].GetDateTimeSafe(),
                        BillableTimestampTimeZone = vst["billable_timestamp_tz"].GetInt32Safe(),
                        ClinicalIndicator = vst["clinical_ind"].GetBoolean(),
                        BillableIndicator = vst["billable_ind"].GetBoolean(),
                        OpticalIndicator = vst["optical_ind"].GetBoolean(),
                        LocationId = vst["location_id"].GetSysGuid(),
                        Remarks = vst["remarks"].GetString(),
                        EncounterStatus = vst["enc_status"].GetString(),
                        SourceProductId = vst["source_product_id"].GetString(),
                        CreatedBy = vst["created_by"].GetInt32Safe(),
                        CreateTimestamp = vst["create_timestamp"].GetDateTimeSafe(),
                        ModifiedBy = vst["modified_by"].GetInt32Safe(),
                        ModifyTimestamp = vst["modify_timestamp"].GetDateTimeSafe(),
                        SiteId = vst["site_id"].GetString(),
                        EncounterNumber = vst["enc_nbr"].GetInt32Safe(),
                        GuarId = vst["guar_id"].GetSysGuid(),
                        GuarType = vst["guar_type"].GetString(),
                        Cob1PayerId = vst["cob1_payer_id"].GetSysGuid(),
                        Cob1InsuredPersonId = vst["cob1_insured_person_id"].GetSysGuid(),
                        Cob1PersonPayerId = vst["cob1_person_payer_id"].GetSysGuid(),
                        OnsetDate = vst["onset_date"].GetString(),
                        OnsetTime = vst["onset_time"].GetString(),
                        AdmitDate = vst["admit_date"].GetString(),
                        DischargeDate = vst["discharge_date"].GetString(),
                        ReferProviderName = vst["refer_provider_name"].GetString(),
                        ReferProviderId = vst["refer_provider_id"].GetSysGuid(),
                        Degree=vst["degree"].GetString(),
                        SalutoryName = vst["salutory_name"].GetString()
                    });

                    return onlyEncounter.FirstOrDefault();
                }
            }
        }


        /// <summary>
        /// Method to review Medication in personchart
        /// </summary>
        /// <param name="personId"></param>
        /// <param name="encounterId"></param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void ReviewMedication(Guid personId, Guid encounterId, MedicationReviewType medReviewType)
        {
           
            string sql = string.Empty;
            char check_nomed = '0';
            char medreviewed = '0';
            List<SmartParam> parms = new List<SmartParam>();
            // NoMedication sets chk_nomed '1' and clears chk_medreviewed, and every other review
            // type does the reverse. Each branch sets both flags, so the update and the insert
            // always write them as a pair.
            if (medReviewType == MedicationReviewType.NoMedication)
            {
                check_nomed = '1';
                medreviewed = '0';
            }
            else
            {
                check_nomed = '0';
                medreviewed = '1';
            }

            // Parameters shared by the update and the insert. The insert adds enterprise and
            // practice below, and both get @modifyTZ once a client is open.
            parms.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
            parms.Add(new SmartParam("@encId", encounterId, ParameterDirection.Input));          
            parms.Add(new SmartParam("@check_nomed", check_nomed, ParameterDirection.Input)); 
            parms.Add(new SmartParam("@medreviewed", medreviewed, ParameterDirection.Input));
            parms.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));
            
           

            // Picks update or insert by counting master_im_ rows for this person and encounter on
            // a separate connection. The check and the write are not in one transaction.
            if (MasterImRowExists(personId, encounterId))
            {
                // The update touches every row for this person and encounter and changes only the
                // two medication flags and the modify fields.
                sql = "update  master_im_  set chk_nomed = @check_nomed , chk_medreviewed = @medreviewed ,modified_by = @modifiedBy,modify_timestamp =GetDate() , modify_timestamp_tz = @modifyTZ where person_id = @personId and enc_id = @encId";
            }
            else
            {
                // The insert fills the created and modified columns with the same user, GetDate()
                // and zone reference. Enterprise and practice come from Session.
                sql = "insert into master_im_(enterprise_id,practice_id,person_id,enc_id,chk_nomed,chk_medreviewed,created_by,create_timestamp,create_timestamp_tz,modified_by,modify_timestamp,modify_timestamp_tz)" +
                      " values(@enterpriseId,@practiceId,@personId,@encId,@check_nomed,@medreviewed,@modifiedBy,GetDate(),@modifyTZ,@modifiedBy,GetDate(),@modifyTZ)";
                parms.Add(new SmartParam("@enterpriseId", Session.EnterpriseId, ParameterDirection.Input));
                parms.Add(new SmartParam("@practiceId", Session.PracticeId, ParameterDirection.Input));
            }
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // @modifyTZ is added only here because the zone reference needs the open client's
                // TimeZoneDbHelper.
                ServerDateTime lastModifyTimestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                parms.Add(new SmartParam("@modifyTZ", lastModifyTimestamp.ReferenceId, ParameterDirection.Input));         
                // The row count is ignored. The only failure this method reports is an exception.
                dbClient.ExecuteNonQuery(sql, parms.ToArray());
            }

        }

        /// <summary>
        /// Method to review Allergy in PersonChart
        /// </summary>
        /// <param name="personId"></param>
        /// <param name="encounterId"></param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void ReviewAllergy(Guid personId, Guid encounterId, Boolean noAllergies)
        {
            string sql = string.Empty;
            char checkNoAllergy = '0';
            List<SmartParam> parms = new List<SmartParam>();
            // true writes '1' to chk_noallergies, and false writes '0'.
            if (noAllergies)
            {
                checkNoAllergy = '1';
            }
            else
            {
                checkNoAllergy = '0';
            }

            parms.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
            parms.Add(new SmartParam("@encId", encounterId, ParameterDirection.Input));
            parms.Add(new SmartParam("@check_noallergy", checkNoAllergy, ParameterDirection.Input));
            parms.Add(new SmartParam("@modifiedBy", Session.UserId, ParameterDirection.Input));

            // Same update-or-insert choice as ReviewMedication. An update changes only
            // chk_noallergies and the modify fields, so medication flags already on the row stay
            // as they were.
            if (MasterImRowExists(personId, encounterId))
            {
                sql = "update  master_im_  set chk_noallergies  = @check_noallergy , modified_by = @modifiedBy,modify_timestamp =GetDate() , modify_timestamp_tz = @modifyTZ where person_id = @personId and enc_id = @encId";
            }
            else
            {
                // A new row sets only the allergy flag among the check columns. The medication
                // flag columns are not named, so they get whatever the table gives unnamed
                // columns.
                sql = "insert into master_im_(enterprise_id,practice_id,person_id,enc_id,chk_noallergies  ,created_by,create_timestamp,create_timestamp_tz,modified_by,modify_timestamp,modify_timestamp_tz)" +
                      " values(@enterpriseId,@practiceId,@personId,@encId,@check_noallergy,@modifiedBy,GetDate(),@modifyTZ,@modifiedBy,GetDate(),@modifyTZ)";
                parms.Add(new SmartParam("@enterpriseId", Session.EnterpriseId, ParameterDirection.Input));
                parms.Add(new SmartParam("@practiceId", Session.PracticeId, ParameterDirection.Input));
            }
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                ServerDateTime lastModifyTimestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                parms.Add(new SmartParam("@modifyTZ", lastModifyTimestamp.ReferenceId, ParameterDirection.Input));
                // As in ReviewMedication, the affected-row count is not checked.
                dbClient.ExecuteNonQuery(sql, parms.ToArray());
            }

        }
        #region Private Methods

        /// <summary>
        /// True when at least one master_im_ row matches the person and encounter. Opens and
        /// disposes its own client.
        /// </summary>
        private bool MasterImRowExists(Guid personId, Guid encounterId)
        {
            string sql = "select count(*) from master_im_ where person_id =@personId and enc_id=@encId";
            List<SmartParam> parms = new List<SmartParam>();
           

            parms.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
            parms.Add(new SmartParam("@encId", encounterId, ParameterDirection.Input));

            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {

                return dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe()>0;
            }
        }
        /// <summary>
        /// Decides whether an encounter may be deleted by counting dependent rows in billing tables
        /// and chart tables. Every check runs, so the result lists all blocking reasons at once.
        /// Succeeded is true only when every count was zero.
        /// </summary>
        private ClinicalChartResult ValidateEncounterDelete(Guid personId, Guid encounterId)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            ClinicalChartResult result = new ClinicalChartResult();
            List<string> errors = new List<string>();
            result.Errors = errors;
            result.Succeeded = false;

            try
            {
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    string sql;
                    List<SmartParam> parms = new List<SmartParam>();

                    //validate encounter_id 
                    if (encounterId == Guid.Empty)
                    {
                        // An empty encounter id returns before the person id is checked, so at
                        // most one id message is reported.
                        errors.Add(Resources.InvalidEncounterID);
                        return result;
                    }

                    //validate person_id
                    if (personId == Guid.Empty)
                    {
                        errors.Add(Resources.InvalidPersonID);
                        return result;
                    }

                    // One parameter set serves all queries. Queries that don't name #pi_person_id
                    // still receive it.
                    parms.Add(new SmartParam("#pi_enc_id", encounterId, ParameterDirection.Input));
                    parms.Add(new SmartParam("#pi_practice_id", Session.PracticeId, ParameterDirection.Input));
                    parms.Add(new SmartParam("#pi_person_id", personId, ParameterDirection.Input));

                    //EPM validations
                    Logger.Trace(strActionName + "begin EPM validations");

                    //claims
                    sql = "SELECT COUNT(enc_id) FROM claims WHERE enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    // Each billing check counts rows tied to the encounter in the session
                    // practice. A non-zero count adds one message, and the checks carry on.
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterClaims);
                    }

                    //task_encounter_xref
                    sql = "SELECT COUNT(te.encounter_id) FROM task_encounter_xref te join task_mstr tm on te.task_id = tm.task_id and te.practice_id = tm.practice_id WHERE te.encounter_id = #pi_enc_id AND te.practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterTasks);
                    }

                    //charges
                    sql = "SELECT COUNT(source_id) FROM charges WHERE source_id = #pi_enc_id AND source_type = 'V' and practice_id = #pi_practice_id ";
                    // Charges and transactions link to the encounter through source_id with
                    // source_type 'V'. trans_detail below matches source_id alone.
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterCharges);
                    }

                    //pending_charge
                    sql = "SELECT COUNT(enc_id) FROM pending_charge WHERE enc_id = #pi_enc_id and practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterPendingCharges);
                    }

                    //ext_charge_holding_tank
                    sql = "SELECT COUNT(transaction_id) FROM ext_charge_holding_tank WHERE enc_id = #pi_enc_id AND practice_id = #pi_practice_id";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterHoldingTankCharges);
                    }

                    //transactions
                    sql = "SELECT COUNT(source_id) FROM transactions WHERE source_id = #pi_enc_id AND source_type = 'V' and practice_id = #pi_practice_id";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterTransactions);
                    }

                    //trans_detail
                    sql = "SELECT COUNT(source_id) FROM trans_detail WHERE source_id = #pi_enc_id AND practice_id = #pi_practice_id";
                    // trans_detail reuses the transactions message, so that message can appear
                    // twice in the list.
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterTransactions);
                    }

                    //encounter_diags
                    sql = "SELECT COUNT(enc_id) FROM encounter_diags WHERE enc_id = #pi_enc_id and practice_id = #pi_practice_id";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterDiagnosis);
                    }

                    //encounter_notes
                    sql = "SELECT COUNT(enc_id) FROM encounter_notes WHERE enc_id = #pi_enc_id AND (delete_ind = 'N' or delete_ind = '') AND practice_id = #pi_practice_id";
                    // Notes with delete_ind 'N' or empty block the delete. Notes marked deleted
                    // are ignored.
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterNotes);
                    }

                    //encounter_payer
                    sql = "SELECT COUNT(enc_id) FROM encounter_payer WHERE enc_id = #pi_enc_id and practice_id = #pi_practice_id";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterInsurances);
                    }

                    //encounters_proc_codes
                    sql = "SELECT COUNT(enc_id) FROM encounters_proc_codes WHERE enc_id = #pi_enc_id  and practice_id = #pi_practice_id";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterProcedureCodes);
                    }

                    //appointments
                    sql = "SELECT COUNT(enc_id) FROM appointments WHERE enc_id = #pi_enc_id AND practice_id = #pi_practice_id" +
                          "	AND delete_ind = 'N' AND resched_ind = 'N'";
                    // Only live appointments block, and deleted or rescheduled ones are ignored.
                    // Delete later unlinks the remaining appointment rows rather than removing
                    // them.
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterAppointment);
                    }

                    Logger.Trace(strActionName + "end EPM validations");

                    //EHR validations
                    Logger.Trace(strActionName + "begin EHR validations");

                    //patient_encounter(addendums)
                    sql = "SELECT COUNT(*) FROM patient_encounter WHERE parent_enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    // Addendums are encounters whose parent_enc_id points at this one. Any such
                    // child blocks deleting the parent.
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEncounterAddendum);
                    }

                    //template_audit
                    sql = "SELECT COUNT(*) FROM template_audit WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    // The chart checks also match person_id, so a row filed under this encounter
                    // for another person does not block.
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsTemplateAudit);
                    }

                    //patient_allergy
                    sql = "SELECT COUNT(*) FROM patient_allergy WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientAllergy);
                    }

                    //patient_images
                    sql = "SELECT COUNT(*) FROM patient_images WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientImages);
                    }

                    //patient_medication
                    sql = "SELECT COUNT(*) FROM patient_medication WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientMedication);
                    }

                    //patient_procedure
                    sql = "SELECT COUNT(*) FROM patient_procedure WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientProcedure);
                    }

                    //patient_diagnosis
                    sql = "SELECT COUNT(*) FROM  patient_diagnosis WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientDiagnosis);
                    }

                    //patient_documents
                    sql = "SELECT COUNT(*) FROM  patient_documents WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientDocuments);
                    }

                    //patient_notes
                    sql = "SELECT COUNT(*) FROM patient_notes WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientNotes);
                    }

                    //doc_queue_final
                    sql = "SELECT COUNT(*) FROM  doc_queue_final WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsDocQueueFinal);
                    }

                    //doc_queue_pend
                    sql = "SELECT COUNT(*) FROM doc_queue_pend WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsDocQueuePend);
                    }

                    //equipment_tests
                    sql = "SELECT COUNT(*) FROM equipment_tests WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsEquipmentTests);
                    }

                    //lab_nor
                    sql = "SELECT COUNT(*) FROM lab_nor WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsLabNor);
                    }

                    //patient_audio
                    sql = "SELECT COUNT(*) FROM  patient_audio WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientAudio);
                    }

                    //patient_email
                    sql = "SELECT COUNT(*) FROM  patient_email WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientEmail);
                    }

                    //patient_referral
                    sql = "SELECT COUNT(*) FROM patient_referral WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsPatientReferral);
                    }

                    //view_history
                    sql = "SELECT COUNT(*) FROM view_history WHERE person_id = #pi_person_id AND enc_id = #pi_enc_id AND practice_id = #pi_practice_id ";
                    if (dbClient.ExecuteSmartValue(sql, parms.ToArray()).GetInt32Safe() != 0)
                    {
                        errors.Add(Resources.ExistsViewHistory);
                    }

                    Logger.Trace(strActionName + "end EHRvalidations");

                    // On success it returns here with Succeeded true. On failure it falls through
                    // to the trace and returns the error list with Succeeded false.
                    if (result.Errors.Count() == 0)
                    {
                        result.Succeeded = true;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any query are rethrown as a plain Exception with the original
                // message and inner exception.
                throw new Exception(ex.Message, ex.InnerException);
            }

            Logger.Trace(strActionName + "return");
            
            return result;
        }

        /// <summary>
        /// Copies the previous encounter's user-defined fields row to the new enc_id with INSERT
        /// ... SELECT. If the previous encounter has no such row in this practice, nothing is
        /// inserted and no error is raised.
        /// </summary>
        private void InsertEncounter_UD_Specific(DatabaseClient dbClient, PatientEncounter encounter, EncounterAddSettings addSettings)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            List<SmartParam> parms = new List<SmartParam>();
            // All fifty ud_specific columns are copied as they are. Only enc_id, the user ids, the
            // timestamps and their zones are replaced.
            string sql = "INSERT INTO encounters_ud_specific ( practice_id, enc_id, ud_specific1, ud_specific2, ud_specific3, ud_specific4, ud_specific5, ud_specific6, ud_specific7, ud_specific8, ud_specific9, ud_specific10, ud_specific11, ud_specific12, ud_specific13, ud_specific14, ud_specific15, ud_specific16, ud_specific17, ud_specific18, ud_specific19, ud_specific20, ud_specific21, ud_specific22, ud_specific23, ud_specific24, ud_specific25, ud_specific26, ud_specific27, ud_specific28, ud_specific29, ud_specific30, ud_specific31, ud_specific32, ud_specific33, ud_specific34, ud_specific35, ud_specific36, ud_specific37, ud_specific38, ud_specific39, ud_specific40, ud_specific41, ud_specific42, ud_specific43, ud_specific44, ud_specific45, ud_specific46, ud_specific47, ud_specific48, ud_specific49, ud_specific50, create_timestamp, created_by, modify_timestamp, modified_by, create_timestamp_tz, modify_timestamp_tz ) SELECT  practice_id, @pio_enc_id, ud_specific1, ud_specific2, ud_specific3, ud_specific4, ud_specific5, ud_specific6, ud_specific7, ud_specific8, ud_specific9, ud_specific10, ud_specific11, ud_specific12, ud_specific13, ud_specific14, ud_specific15, ud_specific16, ud_specific17, ud_specific18, ud_specific19, ud_specific20, ud_specific21, ud_specific22, ud_specific23, ud_specific24, ud_specific25, ud_specific26, ud_specific27, ud_specific28, ud_specific29, ud_specific30, ud_specific31, ud_specific32, ud_specific33, ud_specific34, ud_specific35, ud_specific36, ud_specific37, ud_specific38, ud_specific39, ud_specific40, ud_specific41, ud_specific42, ud_specific43, ud_specific44, ud_specific45, ud_specific46, ud_specific47, ud_specific48, ud_specific49, ud_specific50, getdate(), @pi_created_by, getdate(), @pi_modified_by, @pi_create_timestamp_tz, @pi_modify_timestamp_tz FROM encounters_ud_specific WHERE practice_id = @pi_practice_id AND enc_id = @sPrevEncId ";

            parms.Clear();
            parms.Add(new SmartParam("@pio_enc_id", encounter.EncounterId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_created_by", encounter.CreatedBy, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_modified_by", encounter.ModifiedBy, ParameterDirection.Input));
            // Both zone columns take the encounter's zone reference, which Add set from the server
            // time.
            parms.Add(new SmartParam("@pi_create_timestamp_tz", encounter.EncounterTimestampTimeZone, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_modify_timestamp_tz", encounter.EncounterTimestampTimeZone, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_practice_id", encounter.PracticeId, ParameterDirection.Input));
            parms.Add(new SmartParam("@sPrevEncId", addSettings.PreviousEncounterId, ParameterDirection.Input));

            dbClient.ExecuteNonQuery(sql, parms.ToArray());

            Logger.Trace(strActionName + "return");
        }

        /// <summary>
        /// Copies each diagnosis of the previous encounter, with code, description and sequence
        /// number, under the new enc_id. Zero rows are copied when the previous encounter had none.
        /// </summary>
        private void InsertDefaultEncounterDiags(DatabaseClient dbClient, PatientEncounter encounter, EncounterAddSettings addSettings)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            List<SmartParam> parms = new List<SmartParam>();
            // person_id is taken from the new encounter, not from the copied rows. The source rows
            // are matched by practice and previous enc_id only.
            string sql = "INSERT INTO encounter_diags ( practice_id, enc_id, person_id, icd9cm_code_id, icd9cm_code_desc, seq_nbr, create_timestamp, created_by, modify_timestamp, modified_by ) SELECT practice_id, @pio_enc_id, @pi_person_id, icd9cm_code_id, icd9cm_code_desc, seq_nbr, getdate(), @pi_created_by, getdate(), @pi_modified_by FROM encounter_diags WHERE practice_id = @pi_practice_id AND enc_id = @sPrevEncId ";

            parms.Clear();
            parms.Add(new SmartParam("@pio_enc_id", encounter.EncounterId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_person_id", encounter.PersonId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_created_by", encounter.CreatedBy, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_modified_by", encounter.ModifiedBy, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_practice_id", encounter.PracticeId, ParameterDirection.Input));
            parms.Add(new SmartParam("@sPrevEncId", addSettings.PreviousEncounterId, ParameterDirection.Input));

            dbClient.ExecuteNonQuery(sql, parms.ToArray());

            Logger.Trace(strActionName + "return");
        }

        /// <summary>
        /// Copies payer rows from a previous encounter onto the new one. It keeps only payers whose
        /// person_payer policy is in force today, is active, and whose payer master is not deleted.
        /// Billable encounters copy from PreviousBillableEncounterId and keep authorisation
        /// details; other encounters copy from PreviousEncounterId and reset them.
        /// </summary>
        private void InsertEncounterPayer(DatabaseClient dbClient, PatientEncounter encounter, EncounterAddSettings addSettings)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            StringBuilder sb = new StringBuilder();
            List<SmartParam> parms = new List<SmartParam>();
            
            // The billable branch keeps precert_nbr, use_rem_enc_auth_ind and auth_code_id from
            // the source rows.
            if (encounter.BillableIndicator)
            {
                Logger.Trace(strActionName + "BillableIndicator set");
                
                sb.Append("INSERT INTO encounter_payer ");
                sb.Append("(enterprise_id, practice_id, enc_id, person_payer_id, person_id, ");
                sb.Append("insured_person_id, encounter_copay_amt, ins_type, claim_type, ");
                sb.Append("payer_id, notify_user_id, verify_date, precert_nbr, cob,  ");
                sb.Append("release_of_info, pro_date,  ");
                sb.Append("pro_procedure, pro_state, opt_claim_value_1, notify_date, ");
                sb.Append("verify_user_id, gabetterhealth_nbr, use_rem_enc_auth_ind, ");
                sb.Append("auth_code_id, create_timestamp, created_by, modify_timestamp, modified_by ) ");
                sb.Append("SELECT  ");
                sb.Append("ep.enterprise_id, ep.practice_id, @pio_enc_id, ep.person_payer_id, ep.person_id, ");
                sb.Append("ep.insured_person_id, ep.encounter_copay_amt, ep.ins_type, ep.claim_type, ");
                sb.Append("ep.payer_id, ep.notify_user_id, ep.verify_date, ep.precert_nbr, ep.cob,  ");
                sb.Append("ep.release_of_info, ep.pro_date,  ");
                sb.Append("ep.pro_procedure, ep.pro_state, ep.opt_claim_value_1, ep.notify_date, ");
                sb.Append("ep.verify_user_id, ep.gabetterhealth_nbr, ep.use_rem_enc_auth_ind, ");
                sb.Append("ep.auth_code_id, getdate(), @pi_created_by, getdate(), @pi_modified_by ");
                // Both joins are outer, but the WHERE conditions on ep columns drop every
                // person_payer row without a matching encounter_payer row. Only payers already on
                // the source encounter are copied.
                sb.Append("FROM person_payer pp  ");
                sb.Append("LEFT OUTER JOIN payer_mstr pm  ");
                sb.Append("ON pp.payer_id = pm.payer_id  ");
                sb.Append("LEFT OUTER JOIN encounter_payer ep  ");
                sb.Append("ON pp.payer_id = ep.payer_id  ");
                sb.Append("AND pp.person_payer_id = ep.person_payer_id  ");
                sb.Append("WHERE ep.person_id = @pi_person_id ");
                sb.Append("AND ep.practice_id = @pi_practice_id ");
                sb.Append("AND ep.enc_id = @sPrevEncId ");
                // Policy dates are compared as yyyymmdd text against CONVERT style 112 of today,
                // and null or empty dates count as open-ended. A policy whose expiry equals
                // today's text is kept; one expiring the day before is dropped.
                sb.Append("AND (pp.policy_exp_date >= CONVERT(VARCHAR(8), GETDATE(), 112) OR pp.policy_exp_date IS NULL OR pp.policy_exp_date ='')  ");
                sb.Append("AND (pp.policy_eff_date <= CONVERT(VARCHAR(8), GETDATE(), 112) OR pp.policy_eff_date IS NULL OR pp.policy_eff_date ='') ");
                // A person_payer marked deleted still passes when the source row names an insured
                // person.
                sb.Append("AND ((pp.delete_ind <> 'Y' OR pp.delete_ind IS NULL) OR ep.insured_person_id IS NOT NULL)  ");
                sb.Append("AND pp.active_ind ='Y' AND (pm.delete_ind <> 'Y' or pm.delete_ind IS NULL) ");

                parms.Clear();
                parms.Add(new SmartParam("@pio_enc_id", encounter.EncounterId, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_created_by", encounter.CreatedBy, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_modified_by", encounter.ModifiedBy, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_person_id", encounter.PersonId, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_practice_id", encounter.PracticeId, ParameterDirection.Input));
                // The billable branch reads from PreviousBillableEncounterId, not
                // PreviousEncounterId.
                parms.Add(new SmartParam("@sPrevEncId", addSettings.PreviousBillableEncounterId, ParameterDirection.Input));

                dbClient.ExecuteNonQuery(sb.ToString(), parms.ToArray());

                Logger.Trace(strActionName + "after insert encounter_payer");
            }
            else
            {
                Logger.Trace(strActionName + "BillableIndicator set");
                
                // The non-billable branch blanks precert_nbr, sets use_rem_enc_auth_ind to 'N' and
                // auth_code_id to NULL. Its date, active and delete filters match the billable
                // branch.
                sb.Append("INSERT INTO encounter_payer ( ");
                sb.Append("enterprise_id, practice_id, enc_id, person_payer_id, person_id, ");
                sb.Append("insured_person_id, encounter_copay_amt, ins_type, claim_type, ");
                sb.Append("payer_id, notify_user_id, verify_date, precert_nbr, cob,  ");
                sb.Append("release_of_info, pro_date,  ");
                sb.Append("pro_procedure, pro_state, opt_claim_value_1, notify_date, ");
                sb.Append("verify_user_id, gabetterhealth_nbr, use_rem_enc_auth_ind, ");
                sb.Append("auth_code_id, create_timestamp, created_by, modify_timestamp, modified_by ) ");
                sb.Append("SELECT ");
                sb.Append("ep.enterprise_id, ep.practice_id, @pio_enc_id, ep.person_payer_id, ep.person_id, ");
                sb.Append("ep.insured_person_id, ep.encounter_copay_amt, ep.ins_type, ep.claim_type, ");
                sb.Append("ep.payer_id, ep.notify_user_id, ep.verify_date, '', ep.cob,  ");
                sb.Append("ep.release_of_info, ep.pro_date,  ");
                sb.Append("ep.pro_procedure, ep.pro_state, ep.opt_claim_value_1, ep.notify_date, ");
                sb.Append("ep.verify_user_id, ep.gabetterhealth_nbr, 'N', ");
                sb.Append("NULL, getdate(), @pi_created_by, getdate(), @pi_modified_by  ");
                sb.Append("FROM person_payer pp  ");
                sb.Append("LEFT OUTER JOIN payer_mstr pm  ");
                sb.Append("ON pp.payer_id = pm.payer_id  ");
                sb.Append("LEFT OUTER JOIN encounter_payer ep  ");
                sb.Append("ON pp.payer_id = ep.payer_id  ");
                sb.Append("AND pp.person_payer_id = ep.person_payer_id  ");
                sb.Append("WHERE ep.person_id = @pi_person_id ");
                sb.Append("AND ep.practice_id = @pi_practice_id  ");
                sb.Append("AND ep.enc_id = @sPrevEncId ");
                sb.Append("AND (pp.policy_exp_date >= CONVERT(VARCHAR(8), GETDATE(), 112) OR pp.policy_exp_date IS NULL OR pp.policy_exp_date ='')  ");
                sb.Append("AND (pp.policy_eff_date <= CONVERT(VARCHAR(8), GETDATE(), 112) OR pp.policy_eff_date IS NULL OR pp.policy_eff_date ='') ");
                sb.Append("AND ((pp.delete_ind <> 'Y' OR pp.delete_ind IS NULL) OR ep.insured_person_id IS NOT NULL)  ");
                sb.Append("AND pp.active_ind ='Y' AND (pm.delete_ind <> 'Y' or pm.delete_ind IS NULL) ");

                parms.Clear();
                parms.Add(new SmartParam("@pio_enc_id", encounter.EncounterId, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_created_by", encounter.CreatedBy, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_modified_by", encounter.ModifiedBy, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_person_id", encounter.PersonId, ParameterDirection.Input));
                parms.Add(new SmartParam("@pi_practice_id", encounter.PracticeId, ParameterDirection.Input));
                // The previous-encounter id here is the general one, because this encounter is not
                // billable.
                parms.Add(new SmartParam("@sPrevEncId", addSettings.PreviousEncounterId, ParameterDirection.Input));

                dbClient.ExecuteNonQuery(sb.ToString(), parms.ToArray());

                Logger.Trace(strActionName + "after insert encounter_payer");
            }

            Logger.Trace(strActionName + "return");
        }

        /// <summary>
        /// Reads the new encounter's cob 1 payer and copies its payer, insured person and person
        /// payer ids onto the encounter object. It runs on the caller's client, so it sees the rows
        /// just inserted in the same transaction.
        /// </summary>
        private void SelectEncounterPayer(DatabaseClient dbClient, PatientEncounter encounter)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            string sql = "";
            List<SmartParam> parms = new List<SmartParam>();

            sql = "SELECT payer_id, insured_person_id, person_payer_id FROM encounter_payer ep WHERE practice_id = @pi_practice_id AND enc_id = @pio_enc_id and cob = 1 ";

            parms.Clear();
            parms.Add(new SmartParam("@pi_practice_id", encounter.PracticeId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pio_enc_id", encounter.EncounterId, ParameterDirection.Input));

            using (SmartDataTable list = new SmartDataTable(sql, dbClient, parms.ToArray()))
            {
                if (list.Count != 0)
                {
                    // With no cob 1 row the three fields keep their earlier values. With several
                    // rows only the first is used.
                    encounter.Cob1PayerId = list[0]["payer_id"].GetSysGuid();
                    encounter.Cob1InsuredPersonId = list[0]["insured_person_id"].GetSysGuid();
                    encounter.Cob1PersonPayerId = list[0]["person_payer_id"].GetSysGuid();
                }
            }

            Logger.Trace(strActionName + "return");
        }

        /// <summary>
        /// Calls the system counter procedure with a key of practice id plus "encounter". Practice
        /// 0001 gives "0001encounter", so the key differs per practice.
        /// </summary>
        private void GenerateNewEncounterNumber(DatabaseClient dbClient, PatientEncounter encounter)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            string counterType = encounter.PracticeId + "encounter";
            List<SmartParam> parms = new List<SmartParam>();

            // Outputs are read back by position, so the order of these four adds must not change:
            // index 0 is the result code, 1 the message, 3 the counter number.
            parms.Add(new SmartParam("po_result_code", DbDataTypes.Int, ParameterDirection.Output));
            parms.Add(new SmartParam("po_result_message", DbDataTypes.VarChar, ParameterDirection.Output));
            parms.Add(new SmartParam("pi_counter_type", counterType, ParameterDirection.Input));
            parms.Add(new SmartParam("po_counter_nbr", DbDataTypes.Int, ParameterDirection.Output));
            dbClient.ExecuteStoredProcedure("ng_get_system_counter_nbr", parms.ToArray());
            // The number is stored before the result code is checked. On a non-zero code the
            // exception still aborts the add.
            encounter.EncounterNumber = parms[3].Value.GetInt32Safe();
            if (parms[0].Value.GetInt32Safe() != 0)
            {
                throw new ApplicationException("ng_get_system_counter_nbr returned :" + ((NGValue)parms[1].Value).GetString());
            }

            Logger.Trace(strActionName + "return");
        }

        /// <summary>
        /// Makes sure an accounts row exists for the encounter's guarantor id and type. When none
        /// is found, the account procedure creates one with the encounter's practice, enterprise,
        /// site and creator.
        /// </summary>
        private void InsertAccountRecord(DatabaseClient dbClient, PatientEncounter encounter)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            int count = 0;
            // The lookup filters by the session practice.
            string sql = "SELECT count(*) AS count FROM accounts WHERE practice_id = @pi_practice_id AND guar_id = @pi_guar_id AND guar_type = @pi_guar_type ";
            List<SmartParam> parms = new List<SmartParam>();
           
            parms.Add(new SmartParam("@pi_practice_id", Session.PracticeId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_guar_id", encounter.GuarId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_guar_type", encounter.GuarType, ParameterDirection.Input));

            using (SmartDataTable acctList = new SmartDataTable(sql, dbClient, parms.ToArray()))
            {
                // COUNT(*) returns exactly one row, so row 0 exists even when no account matches.
                count = acctList[0]["count"].GetInt32Safe();

                Logger.Trace(strActionName + "got count " + count.ToString());
                
            }
            if (count == 0)
            {
                // A non-zero result code from the procedure throws, which rolls back the add.
                SmartParam[] acctParms = new SmartParam[] {
                    new SmartParam("po_result_code", DBNull.Value, DbDataTypes.Int, ParameterDirection.Output),
                    new SmartParam("po_result_message", DBNull.Value, DbDataTypes.VarChar, ParameterDirection.Output),
                    new SmartParam("pi_practice_id", encounter.PracticeId),
                    new SmartParam("pi_enterprise_id", encounter.EnterpriseId),
                    new SmartParam("pi_site_id", encounter.SiteId),
                    new SmartParam("pio_acct_id", DBNull.Value, DbDataTypes.VarChar, ParameterDirection.Output),
                    new SmartParam("po_acct_nbr", DBNull.Value, DbDataTypes.Int, ParameterDirection.Output),
                    new SmartParam("pi_guar_id", encounter.GuarId),
                    new SmartParam("pi_guar_type", encounter.GuarType),
                    new SmartParam("pi_user_id", encounter.CreatedBy) };
                // After the call only the result code and message outputs are checked.
                dbClient.ExecuteStoredProcedure("ng_add_account", acctParms);
                if (acctParms[0].Value.GetInt32Safe() != 0)
                {
                    throw new ApplicationException("ng_add_account returned :" + ((NGValue)acctParms[1].Value).GetString());
                }
                
                Logger.Trace(strActionName + "called ng_add_account");
                
            }

            Logger.Trace(strActionName + "return");
        }

        /// <summary>
        /// Builds and runs the patient_encounter INSERT from one list of column names. Each value
        /// placeholder is the column name wrapped as param_&lt;name&gt;_param, the same form
        /// CreateSmartParam gives the parameters, so names pair up by text, not by position.
        /// </summary>
        private PatientEncounter AddEncounter(DatabaseClient dbClient, PatientEncounter encounter)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            List<SmartParam> parms = new List<SmartParam>();
            // A new column needs both an entry here and a matching CreateSmartParam call below.
            // Each of the 40 names here has one parameter.
            string[] columnNames =
            {
                "enterprise_id", "practice_id", "site_id", "person_id", "enc_id", "enc_timestamp", "enc_timestamp_tz", "enc_nbr", "enc_status", 
                "parent_enc_id", "case_id", "billable_ind", "clinical_ind", "optical_ind", "rendering_provider_id", "location_id", 
                "lock_ind", "lock_timestamp", "lock_timestamp_tz", "billable_timestamp", "billable_timestamp_tz", "remarks", "casemgt_case_id", "group_enc_id",
                "source_product_id", "guar_id", "guar_type",
                "created_by", "create_timestamp", "create_timestamp_tz", "modified_by", "modify_timestamp", "modify_timestamp_tz",
                "print_stmt_ind", "sim_emr_prompt_ind", "bp_systolic", "bp_diastolic", "pulse", "prim_er_billing_status", "sec_er_billing_status"
            };

            string columns = string.Empty;
            string values = string.Empty;

            // With two names the loop builds columns ", enterprise_id , practice_id " and values
            // ", param_enterprise_id_param , param_practice_id_param ".
            for (int i = 0; i < columnNames.Count(); i++)
            {
                columns += string.Format(", {0} ", columnNames[i]);
                values += string.Format(", {0} ", this.ObfuscateParameter(columnNames[i]));
            }

            // Substring(2) removes the leading ", " so each list starts with its first name.
            columns = columns.Substring(2);
            values = values.Substring(2);

            string sql = string.Format("INSERT INTO patient_encounter ({0}) VALUES ({1})", columns, values);

            //insert patient_encounter
            parms.Clear();
            // The order of these adds need not follow columnNames, since parameters are matched by
            // name.
            parms.Add(this.CreateSmartParam("site_id", encounter.SiteId, DbDataTypes.VarChar));
            parms.Add(this.CreateSmartParam("enterprise_id", encounter.EnterpriseId, DbDataTypes.VarChar));
            parms.Add(this.CreateSmartParam("practice_id", encounter.PracticeId, DbDataTypes.VarChar));
            parms.Add(this.CreateSmartParam("person_id", encounter.PersonId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("enc_id", encounter.EncounterId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("enc_status", encounter.EncounterStatus, DbDataTypes.VarChar));
            parms.Add(this.CreateSmartParam("enc_timestamp", encounter.EncounterTimestamp, DbDataTypes.DateTime));
            parms.Add(this.CreateSmartParam("enc_timestamp_tz", encounter.EncounterTimestampTimeZone, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("enc_nbr", encounter.EncounterNumber, DbDataTypes.Int));
            // Booleans become 'Y' or 'N' before CreateSmartParam, which would pass a bool through
            // unchanged.
            parms.Add(this.CreateSmartParam("clinical_ind", encounter.ClinicalIndicator ? "Y" : "N", DbDataTypes.Char));
            parms.Add(this.CreateSmartParam("billable_ind", encounter.BillableIndicator ? "Y" : "N", DbDataTypes.Char));
            parms.Add(this.CreateSmartParam("optical_ind", encounter.OpticalIndicator ? "Y" : "N", DbDataTypes.Char));
            // CaseId is a string. CreateSmartParam parses a non-empty one into a Guid because of
            // the UniqueIdentifier type, and sends an empty one as NULL.
            parms.Add(this.CreateSmartParam("case_id", encounter.CaseId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("rendering_provider_id", encounter.RenderingProviderId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("location_id", encounter.LocationId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("lock_ind", encounter.LockedIndicator ? "Y" : "N", DbDataTypes.Char));
            parms.Add(this.CreateSmartParam("parent_enc_id", encounter.ParentEncounterId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("billable_timestamp", encounter.BillableTimestamp, DbDataTypes.DateTime));
            parms.Add(this.CreateSmartParam("billable_timestamp_tz", encounter.BillableTimestampTimeZone, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("remarks", encounter.Remarks, DbDataTypes.VarChar));

            parms.Add(this.CreateSmartParam("guar_id", encounter.GuarId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("guar_type", encounter.GuarType, DbDataTypes.VarChar));
            parms.Add(this.CreateSmartParam("print_stmt_ind", encounter.PrintStatementIndicator ? "Y" : "N", DbDataTypes.Char));
            parms.Add(this.CreateSmartParam("bp_systolic", encounter.BpSystolic, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("bp_diastolic", encounter.BpDiastolic, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("pulse", encounter.Pulse, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("sim_emr_prompt_ind", encounter.SimEmrPromptIndicator ? "Y" : "N", DbDataTypes.Char));
            parms.Add(this.CreateSmartParam("prim_er_billing_status", encounter.PrimErBillingStatus, DbDataTypes.Char));
            parms.Add(this.CreateSmartParam("sec_er_billing_status", encounter.SecErBillingStatus, DbDataTypes.Char));
            parms.Add(this.CreateSmartParam("source_product_id", encounter.SourceProductId, DbDataTypes.VarChar));
            parms.Add(this.CreateSmartParam("group_enc_id", encounter.GroupEncounterId, DbDataTypes.UniqueIdentifier));
            parms.Add(this.CreateSmartParam("casemgt_case_id", encounter.CaseManagementId, DbDataTypes.UniqueIdentifier));
            // lock_timestamp_tz and the create and modify zone columns reuse the encounter zone,
            // not a zone per timestamp.
            parms.Add(this.CreateSmartParam("lock_timestamp", encounter.LockTimestamp, DbDataTypes.DateTime));
            parms.Add(this.CreateSmartParam("lock_timestamp_tz", encounter.EncounterTimestampTimeZone, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("created_by", encounter.CreatedBy, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("create_timestamp", encounter.CreateTimestamp, DbDataTypes.DateTime));
            parms.Add(this.CreateSmartParam("create_timestamp_tz", encounter.EncounterTimestampTimeZone, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("modified_by", encounter.ModifiedBy, DbDataTypes.Int));
            parms.Add(this.CreateSmartParam("modify_timestamp", encounter.ModifyTimestamp, DbDataTypes.DateTime));
            parms.Add(this.CreateSmartParam("modify_timestamp_tz", encounter.EncounterTimestampTimeZone, DbDataTypes.Int));

            int numRowsAffected = dbClient.ExecuteNonQuery(sql, parms.ToArray());

            // Zero affected rows throws ApplicationException, so the local commit in the public
            // Add is never reached.
            if (numRowsAffected < 1)
            {
                throw new ApplicationException("Insert Into patient_encounter returned " + numRowsAffected);
            }
            Logger.Trace(strActionName + "return");
            
            return encounter;
        }

        /// <summary>
        /// Copies the encounter's ids and create and modify times into encounter_audit, with a new
        /// uniq_id, the session user, the audit type name and the database time. If no
        /// patient_encounter row matches, nothing is inserted.
        /// </summary>
        private void EncounterAudit(DatabaseClient dbClient, enumEncounterAudit encAudit, Guid EncounterId)
        {
            MethodBase mboMethod = MethodBase.GetCurrentMethod();
            string strActionName = "Thread " + Thread.CurrentThread.ManagedThreadId + " " + mboMethod.DeclaringType.Namespace.ToString() + "." + mboMethod.Name + " ";

            Logger.Trace(strActionName + "start");
            
            List<SmartParam> parms = new List<SmartParam>();
            // ToString("g") writes the enum member name, so enumEncounterAudit.DELETE becomes
            // 'DELETE'. This is the one value joined into the SQL text instead of passed as a
            // parameter.
            string sql = "INSERT INTO encounter_audit (enterprise_id, practice_id, uniq_id, person_id, enc_id, enc_create_time, enc_modify_time, user_id, audit_type, audit_timestamp, enc_create_time_tz, enc_modify_time_tz, audit_timestamp_tz) " +
                            "SELECT enterprise_id, practice_id, NEWID(), person_id, enc_id, create_timestamp, modify_timestamp, @pi_user_id, '" + encAudit.ToString("g") + "', " +
                            "GETDATE(), create_timestamp_tz, modify_timestamp_tz, @pi_audit_timestamp_tz FROM patient_encounter WHERE enc_id = @pi_enc_id ";

            // Only the zone reference of this time is stored, since audit_timestamp itself comes
            // from GETDATE().
            ServerDateTime lastModifyTimestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);

            parms.Clear();
            // enc_id is the only filter, so enterprise and practice are copied from the encounter
            // row, not from the session.
            parms.Add(new SmartParam("@pi_enc_id", EncounterId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_audit_timestamp_tz", lastModifyTimestamp.ReferenceId, ParameterDirection.Input));
            parms.Add(new SmartParam("@pi_user_id", Session.UserId, ParameterDirection.Input));

            dbClient.ExecuteNonQuery(sql, parms.ToArray());

            Logger.Trace(strActionName + "return");
        }

        /// <summary>
        /// Wraps a column name as param_&lt;name&gt;_param, so enc_id becomes param_enc_id_param.
        /// It must keep the same format as the parameter names CreateSmartParam builds.
        /// </summary>
        private string ObfuscateParameter(string param)
        {
            return string.Format("param_{0}_param", param);
        }

        /// <summary>
        /// Builds an input parameter named param_&lt;name&gt;_param and turns 'no value' markers
        /// into DBNull: null, empty strings, Guid.Empty and DateTime.MinValue all become NULL in
        /// the database. Other types pass through unchanged.
        /// </summary>
        private SmartParam CreateSmartParam(string name, object value, DbDataTypes type)
        {
            if (value == null)
            {
                value = DBNull.Value;
            }

            // After the null check the value is never null, so GetType always works. DBNull
            // matches none of the branches below.
            Type valueType = value.GetType();
            if (valueType == typeof(String))
            {
                string strval = (string)value;

                // An empty string is stored as NULL whatever the declared type.
                if (string.IsNullOrEmpty(strval))
                {
                    value = DBNull.Value;
                }
                else if (type == DbDataTypes.UniqueIdentifier)
                {
                    // A non-empty string sent as UniqueIdentifier is parsed with new Guid. Text
                    // not in GUID form throws FormatException and aborts the insert.
                    value = new Guid(strval);
                }
            }
            else if (valueType == typeof(Guid))
            {
                Guid guidval = (Guid)value;

                // Guid.Empty becomes NULL, so unset ids such as parent or group encounter are
                // written as NULL.
                if (guidval == Guid.Empty)
                {
                    value = DBNull.Value;
                }
            }
            else if (valueType == typeof(DateTime))
            {
                DateTime dtval = (DateTime)value;

                // A DateTime left at MinValue is written as NULL.
                if (dtval == DateTime.MinValue)
                {
                    value = DBNull.Value;
                }
            }

            string obfusParamName = string.Format("param_{0}_param", name);
            SmartParam retVal = new SmartParam(obfusParamName, value, type, ParameterDirection.Input);

            return retVal;
        }

        /// <summary>
        /// Static, so it uses only the passed client and encounter and no Session. The practice
        /// filter comes from encounter.PracticeId. Only the indicator, billable time, date and
        /// referring-provider columns are written.
        /// </summary>
        private static ClinicalChartResult UpdatePatientEncouter(DatabaseClient dbClient, PatientEncounter encounter)
        {
            ClinicalChartResult result = new ClinicalChartResult()
            {
                Errors = new List<string>(),
                Succeeded = false
            };

            List<SmartParam> parms = new List<SmartParam>()
            {
                new SmartParam("#pi_enc_id#", encounter.EncounterId, ParameterDirection.Input),
                new SmartParam("#pi_practice_id#", encounter.PracticeId, ParameterDirection.Input)
            };

            string sql = "UPDATE patient_encounter ";
            sql += "SET ";
            sql += "clinical_ind = #pi_clinical_ind# ";
            sql += ", billable_ind = #pi_billable_ind# ";
            sql += ", optical_ind  = #pi_optical_ind# ";
            sql += ", billable_timestamp = #pi_billable_timestamp# ";
            sql += ", billable_timestamp_tz = #pi_billable_timestamp_tz# ";
            sql += ", onset_date = #pi_onset_date# ";
            sql += ", onset_time = #pi_onset_time# ";
            sql += ", admit_date = #pi_admit_date# ";
            sql += ", discharge_date = #pi_discharge_date# ";
            sql += ", refer_provider_name = #pi_refer_provider_name# ";
            sql += ", refer_provider_id = #pi_refer_provider_id# ";

            parms.Add(new SmartParam("#pi_clinical_ind#", encounter.ClinicalIndicator ? "Y" : "N"));
            parms.Add(new SmartParam("#pi_billable_ind#", encounter.BillableIndicator ? "Y" : "N"));
            parms.Add(new SmartParam("#pi_optical_ind#", encounter.OpticalIndicator ? "Y" : "N"));
            // The billable timestamp and its zone are written as given, with none of the
            // server-time conversion Add applies.
            parms.Add(new SmartParam("#pi_billable_timestamp#", encounter.BillableTimestamp));
            parms.Add(new SmartParam("#pi_billable_timestamp_tz#", encounter.BillableTimestampTimeZone));
            // The date and time fields are passed with string as their declared type.
            parms.Add(new SmartParam("#pi_onset_date#", encounter.OnsetDate, typeof(string),ParameterDirection.Input));
            parms.Add(new SmartParam("#pi_onset_time#", encounter.OnsetTime, typeof(string),ParameterDirection.Input));
            parms.Add(new SmartParam("#pi_admit_date#", encounter.AdmitDate, typeof(string),ParameterDirection.Input));
            parms.Add(new SmartParam("#pi_discharge_date#", encounter.DischargeDate, typeof(string),ParameterDirection.Input));
            parms.Add(new SmartParam("#pi_refer_provider_name#", encounter.ReferProviderName, typeof(string),ParameterDirection.Input));
            // An empty ReferProviderId is sent as null, and any other id as its string form.
            parms.Add(new SmartParam("#pi_refer_provider_id#", encounter.ReferProviderId == Guid.Empty ? null : encounter.ReferProviderId.ToString(), typeof(string),ParameterDirection.Input));

            sql += "WHERE practice_id = #pi_practice_id# AND enc_id = #pi_enc_id# ";

            List<string> errors = new List<string>();

            // Only -1 counts as failure. An update that matches no row returns 0 and still counts
            // as success.
            if (-1 == dbClient.ExecuteNonQuery(sql, parms.ToArray()))
            {
                errors.Add(string.Format(global::GalraNo.DataAccess.ClinicalChart.Resources.ErrorUpdateEncounter, encounter.EncounterId.ToString()));
            }

            result.Errors = errors;
            // Succeeded mirrors the error list, which holds at most the one update message.
            result.Succeeded = (errors.Count == 0);
            return result;
        }

        #endregion
    }
}
