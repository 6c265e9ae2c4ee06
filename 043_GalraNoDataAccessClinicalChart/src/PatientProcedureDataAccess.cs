/*
 * Reads and writes rows of the patient_procedure table for one patient, scoped by enterprise,
 * practice and person. Each public operation either opens its own DatabaseClient for the call or,
 * when given a non-empty smart transaction id, runs on the client that SmartTransactionManager
 * holds for that transaction. Reads go through GetProcedure, which joins procedures to
 * patient_encounter and copies each row's encounter timestamp and time-zone text onto its entity.
 * Add and Update first run FillInWhatsMissing to default ids and flags, then stamp time-zone
 * reference ids from the server clock, then bind a shared parameter set in BindParams. Delete only
 * flags the row.
 */
namespace GalraNo.DataAccess.ClinicalChart
{
    using GalraNo.Contract.ClinicalChart;
    using GalraNo.Core;
    using GalraNo.Data;
    using static GalraNo.Data.DBCommand;
    using GalraNo.DataAccess.PersonAccessibility;
    using GalraNo.iFX.Cache;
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

    /// <summary>
    /// Add, Update and their helpers read Session with no null check, so they need a session. Only
    /// Get falls back to the constructor-supplied ids when Session is null.
    /// </summary>
    [InProcServiceBehavior]
    public class PatientProcedureDataAccess : InProcServiceBase, IPatientProcedureDataAccess
    {
        /// <summary>
        /// Enterprise and practice ids that only Get uses as filters. The two-argument constructor
        /// sets them, and Get replaces them with the session's values whenever a session exists.
        /// Both start empty, so a default-constructed instance with no session filters on empty
        /// ids.
        /// </summary>
        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;

        /// <summary>
        /// Default constructor
        /// </summary>
        [DefaultConstructor]
        public PatientProcedureDataAccess()
            : base()
        {
        }

        /// <summary>
        /// Lets a caller without a session supply the enterprise and practice that Get filters by.
        /// When a session is present, it still overrides both values at the start of Get.
        /// </summary>
        public PatientProcedureDataAccess(string enterpriseId, string practiceId)
        {
            this.m_enterpriseId = enterpriseId;
            this.m_practiceId = practiceId;
        }

        /// <summary>
        /// No WCF transaction scope is required here. Transactional work is joined explicitly
        /// through smartTransactionId instead.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientProcedure> Get(Guid personId, Guid smartTransactionId, bool convertLocalTime = true)
        {
            // Session values win over constructor values, so the fields match the current call's
            // session whenever there is one.
            if (this.Session != null)
            {
                this.m_enterpriseId = this.Session.EnterpriseId;
                this.m_practiceId = this.Session.PracticeId;
            }

            var parameters = new List<SmartParam>();

            // if chart is communal, do not filter by practice
            var practiceClause = "AND p.enterprise_id = @enterpriseId ";
            parameters.Add(new SmartParam("@enterpriseId", this.m_enterpriseId));

            // For an enterprise-wide chart the practice filter is left off, so procedures recorded
            // under any practice of the enterprise come back. Otherwise the clause becomes "AND
            // p.enterprise_id = @enterpriseId AND p.practice_id = @practiceId " and a second
            // parameter is added.
            var personRules = new PersonRules();
            var isEnterpriseChart = personRules.IsEnterpriseChart(this.m_enterpriseId, personId);
            if (!isEnterpriseChart)
            {
                practiceClause += "AND p.practice_id = @practiceId ";
                parameters.Add(new SmartParam("@practiceId", this.m_practiceId));
            }

            // The WHERE clause carries the join condition p.enc_id = pe.enc_id because
            // GetProcedure lists both tables in a comma join. Without it, every procedure would
            // pair with every encounter. Rows flagged deleted with either 'Y' or 'y' are excluded.
            var whereClause = string.Format("WHERE p.person_id = @personId {0}  AND p.enc_id = pe.enc_id AND (p.delete_ind <> 'Y' AND p.delete_ind <> 'y') ", practiceClause);
            parameters.Add(new SmartParam("@personId", personId));

            // An empty transaction id means no smart transaction, so a client is opened and
            // disposed for this call alone. Otherwise the transaction's existing client is used
            // and is not disposed here.
            if (smartTransactionId == Guid.Empty)
            {
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    return this.GetProcedure(client, whereClause, parameters, convertLocalTime);
                }
            }
            else
            {
                return this.GetProcedure(SmartTransactionManager.GetDatabaseClient(smartTransactionId), whereClause, parameters, convertLocalTime);
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientProcedure GetByUniqueId(Guid patientProcedureId, Guid smartTransactionId, bool convertLocalTime = true)
        {
            var parameters = new List<SmartParam>();
            parameters.Add(new SmartParam("@pId", patientProcedureId));
            // Looks up the row by uniq_id only. Unlike Get, it applies no enterprise, practice or
            // delete_ind filter, so a soft-deleted row is still returned. SingleOrDefault yields
            // null when nothing matches and throws if more than one row comes back.
            var whereClause = " WHERE p.uniq_id = @pId" + " AND p.enc_id = pe.enc_id ";
            if (smartTransactionId == Guid.Empty)
            {
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    return this.GetProcedure(client, whereClause, parameters, convertLocalTime).SingleOrDefault();
                }
            }
            else
            {
                return this.GetProcedure(SmartTransactionManager.GetDatabaseClient(smartTransactionId), whereClause, parameters, convertLocalTime).SingleOrDefault();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void Add(PatientProcedure procedure, Guid smartTransactionId)
        {
            // Must run before BindParams, since it supplies the UniqId, the service item library
            // id and the flags that get bound. It throws ArgumentNullException when no service
            // item library can be found, and then nothing is inserted.
            this.FillInWhatsMissing(ref procedure);

            var parameters = new List<SmartParam>();
            // create_timestamp and modify_timestamp come from the database's GETDATE(). The _tz
            // columns take the reference id computed below from the server clock and the session's
            // time zone.
            var query = "INSERT INTO patient_procedure " +
                        "(uniq_id, enterprise_id, practice_id, person_id, enc_id, service_item_lib_id,  service_item_id, service_item_desc, service_date, cpt4_code_id, provider_id, location_id,  modifier_id_1, modifier_id_2, modifier_id_3, modifier_id_4, diagnosis_code_id_1, diagnosis_code_id_2, diagnosis_code_id_3, diagnosis_code_id_4,  diagnosis_code_id_5, diagnosis_code_id_6, diagnosis_code_id_7, diagnosis_code_id_8,  diagnosis_code_lib_id_1,diagnosis_code_lib_id_2, diagnosis_code_lib_id_3,diagnosis_code_lib_id_4, diagnosis_code_lib_id_5,diagnosis_code_lib_id_6, diagnosis_code_lib_id_7,diagnosis_code_lib_id_8, place_of_service, units, amount, suppress_billing_ind, tooth, surface, quadrant, delete_ind, note,  source_product_id, created_by, modified_by, create_timestamp, modify_timestamp, create_timestamp_tz, modify_timestamp_tz) ";
            query += "VALUES (@uniq_id, @enterprise_id, @practice_id, @person_id, @enc_id, @service_item_lib_id,  @service_item_id, @service_item_desc, @service_date, @cpt4_code_id, @provider_id, @location_id,  @modifier_id_1, @modifier_id_2, @modifier_id_3, @modifier_id_4, @diagnosis_code_id_1, @diagnosis_code_id_2, @diagnosis_code_id_3, @diagnosis_code_id_4, @diagnosis_code_id_5, @diagnosis_code_id_6, @diagnosis_code_id_7, @diagnosis_code_id_8, @diagnosis_code_lib_id_1, @diagnosis_code_lib_id_2, @diagnosis_code_lib_id_3, @diagnosis_code_lib_id_4, @diagnosis_code_lib_id_5, @diagnosis_code_lib_id_6, @diagnosis_code_lib_id_7, @diagnosis_code_lib_id_8, @place_of_service, @units, @amount, @suppress_billing_ind, @tooth, @surface, @quadrant, @delete_ind, @note, @source_product_id , @created_by, @modified_by, GETDATE(), GETDATE(), @create_timestamp_tz, @modify_timestamp_tz )";
            // A short-lived client is opened only to reach TimeZoneDbHelper for the server's
            // current time. It is disposed before the insert, which runs on a separate client or
            // on the transaction's client.
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var timestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, this.Session.TimeZone);
                procedure.CreateTimestampTz = timestamp.ReferenceId;
                procedure.ModifyTimestampTz = timestamp.ReferenceId;
                procedure.CreatedBy = this.Session.UserId;
            }

            // Binding has to come after the timestamp step, because BindParams reads
            // CreateTimestampTz and ModifyTimestampTz from the procedure.
            this.BindParams(procedure, ref parameters);
            if (smartTransactionId == Guid.Empty)
            {
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    client.ExecuteNonQuery(query, parameters.ToArray());
                }
            }
            else
            {
                // With a transaction id, the client is taken from
                // SmartTransactionManager.DbClients by indexer, so that id must already be
                // registered there.
                SmartTransactionManager.DbClients[smartTransactionId].ExecuteNonQuery(query, parameters.ToArray());
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void Update(PatientProcedure procedure, Guid smartTransactionId)
        {
            // FillInWhatsMissing assigns a new Guid when UniqId is empty. An update therefore
            // needs UniqId already set, or its WHERE clause reaches no existing row.
            this.FillInWhatsMissing(ref procedure);

            var parameters = new List<SmartParam>();
            // The statement sets delete_ind back to 'N', so updating a soft-deleted procedure
            // makes it visible to Get again. Enterprise, practice, person, encounter and creation
            // columns are not in the SET list and keep their stored values.
            var query = "UPDATE patient_procedure SET " +
                "service_item_lib_id = @service_item_lib_id, service_item_id = @service_item_id, service_item_desc = @service_item_desc, service_date = @service_date, " +
                "cpt4_code_id = @cpt4_code_id, provider_id = @provider_id, location_id = @location_id, modifier_id_1 = @modifier_id_1, " +
                "modifier_id_2 = @modifier_id_2, modifier_id_3 = @modifier_id_3, modifier_id_4 = @modifier_id_4, diagnosis_code_id_1 = @diagnosis_code_id_1, " +
                "diagnosis_code_lib_id_1 = @diagnosis_code_lib_id_1, diagnosis_code_id_2 = @diagnosis_code_id_2, diagnosis_code_lib_id_2 = @diagnosis_code_lib_id_2, " +
                "diagnosis_code_id_3 = @diagnosis_code_id_3, diagnosis_code_lib_id_3 = @diagnosis_code_lib_id_3, diagnosis_code_id_4 = @diagnosis_code_id_4, " +
                "diagnosis_code_lib_id_4 = @diagnosis_code_lib_id_4, diagnosis_code_id_5 = @diagnosis_code_id_5, diagnosis_code_lib_id_5 = @diagnosis_code_lib_id_5, " +
                "diagnosis_code_id_6 = @diagnosis_code_id_6, diagnosis_code_lib_id_6 = @diagnosis_code_lib_id_6, diagnosis_code_id_7 = @diagnosis_code_id_7, " +
                "diagnosis_code_lib_id_7 = @diagnosis_code_lib_id_7, diagnosis_code_id_8 = @diagnosis_code_id_8, diagnosis_code_lib_id_8 = @diagnosis_code_lib_id_8, " +
                "place_of_service = @place_of_service, units = @units, amount = @amount, suppress_billing_ind = @suppress_billing_ind, tooth = @tooth, surface = @surface, " +
                "quadrant = @quadrant, note = @note, modified_by = @modified_by, modify_timestamp = GETDATE(), modify_timestamp_tz = @modify_timestamp_tz, " +
                "delete_ind = 'N'" +
                "WHERE uniq_id = @uniq_id ";
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Both reference ids are refreshed here, but the statement writes only
                // modify_timestamp_tz. create_timestamp_tz is bound and not referenced.
                var timestamp = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, this.Session.TimeZone);
                procedure.CreateTimestampTz = timestamp.ReferenceId;
                procedure.ModifyTimestampTz = timestamp.ReferenceId;
            }

            // The full parameter set shared with Add is bound, including names this statement does
            // not reference.
            this.BindParams(procedure, ref parameters);
            if (smartTransactionId == Guid.Empty)
            {
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    client.ExecuteNonQuery(query, parameters.ToArray());
                }
            }
            else
            {
                SmartTransactionManager.DbClients[smartTransactionId].ExecuteNonQuery(query, parameters.ToArray());
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void Delete(Guid personId, Guid uniqId, Guid smartTransactionId)
        {
            var parameters = new List<SmartParam>();
            // Soft delete: the row stays in the table with delete_ind = 'Y', and Get filters it
            // out. The row is matched by uniq_id alone, and personId plays no part in the
            // statement.
            var query = "UPDATE patient_procedure SET delete_ind = 'Y' WHERE uniq_id = @uniq_id";
            parameters.Add(new SmartParam("@uniq_id", uniqId));
            if (smartTransactionId == Guid.Empty)
            {
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    client.ExecuteNonQuery(query, parameters.ToArray());
                }
            }
            else
            {
                SmartTransactionManager.DbClients[smartTransactionId].ExecuteNonQuery(query, parameters.ToArray());
            }
        }

        #region private methods
        /// <summary>
        /// Runs the procedure query with the caller's WHERE clause and parameters, then maps the
        /// rows to entities, newest service_date first. The caller's clause must start with WHERE
        /// and include p.enc_id = pe.enc_id, because the FROM clause here lists both tables without
        /// a join condition.
        /// </summary>
        private IEnumerable<PatientProcedure> GetProcedure(DatabaseClient dbClient, string whereClause, List<SmartParam> parameters, bool convertLocalTime)
        {
            // NOLOCK hints are added only when the client targets SQL Server. For other database
            // types the table references are left plain.
            var nolock = "";
            if (dbClient.DBType == DatabaseType.SqlServer)
                nolock = " WITH (NOLOCK) ";

            var selectClause = "SELECT DISTINCT p.uniq_id " +
                 ", p.enterprise_id, p.practice_id, p.person_id, pe.case_id, pe.enc_timestamp, pe.enc_timestamp_tz, p.enc_id" +
                 ", p.service_item_lib_id, p.location_id, p.provider_id, p.service_item_id, p.service_item_desc, p.cpt4_code_id" +
                 ", p.units, p.tooth, p.surface, p.quadrant" +
                 ", p.diagnosis_code_id_1, p.diagnosis_code_id_2, p.diagnosis_code_id_3, p.diagnosis_code_id_4, p.diagnosis_code_id_5, p.diagnosis_code_id_6, p.diagnosis_code_id_7, p.diagnosis_code_id_8" +
                 ", p.diagnosis_code_lib_id_1, p.diagnosis_code_lib_id_2, p.diagnosis_code_lib_id_3, p.diagnosis_code_lib_id_4, p.diagnosis_code_lib_id_5, p.diagnosis_code_lib_id_6, p.diagnosis_code_lib_id_7, p.diagnosis_code_lib_id_8" +
                 ", p.modifier_id_1, p.modifier_id_2, p.modifier_id_3, p.modifier_id_4" +
                 ", p.service_date, p.date_resolved, p.suppress_billing_ind, p.amount, p.place_of_service, p.note" +
                 ", p.created_by" +
                 ", p.create_timestamp, p.create_timestamp_tz" +
                 ", p.modified_by, p.modify_timestamp, p.modify_timestamp_tz" +
                 ", p.source_product_id, p.delete_ind, p.row_timestamp ";
            var fromClause = "FROM patient_encounter pe " + nolock + ", patient_procedure p " + nolock;
            var orderByClause = "ORDER BY p.service_date DESC";
            var query = selectClause + fromClause + whereClause + orderByClause;
            using (var table = new SmartDataTable(query, dbClient, parameters.ToArray()))
            {
                // These lightweight entities hold just the ids and the encounter time values. They
                // are merged into the fully mapped entities below.
                IEnumerable<PatientProcedure> utcTimestamps;
                // With conversion, each row's encounter timestamp and zone reference go to
                // GetEncounterTimesZone twice: once for the localized DateTime, round-tripped
                // through ToString and DateTime.Parse, and once for the zone text. Without
                // conversion, the stored timestamp is kept as is and the zone reference integer is
                // carried as text, so a stored 5 becomes "5".
                if (convertLocalTime)
                {
                    utcTimestamps = from SmartRow r in table
                                    select new PatientProcedure
                                    {
                                        UniqId = r["uniq_id"].GetSysGuid(),
                                        EncounterId = r["enc_id"].GetSysGuid(),
                                        EncTimestamp = DateTime.Parse(GetEncounterTimesZone(dbClient, r["enc_timestamp"].GetDateTimeSafe(), r["enc_timestamp_tz"].GetInt32Safe(), false).ToString()),
                                        EncounterTimeZoneAbbreviation = GetEncounterTimesZone(dbClient, r["enc_timestamp"].GetDateTimeSafe(), r["enc_timestamp_tz"].GetInt32Safe(), true).ToString()
                                    };
                }
                else
                {
                    utcTimestamps = from SmartRow r in table
                                    select new PatientProcedure
                                    {
                                        UniqId = r["uniq_id"].GetSysGuid(),
                                        EncounterId = r["enc_id"].GetSysGuid(),
                                        EncTimestamp = r["enc_timestamp"].GetDateTimeSafe(),
                                        EncounterTimeZoneAbbreviation = r["enc_timestamp_tz"].GetInt32Safe().ToString()
                                    };
                }

                // EntityHelper maps each row of the same table to a full PatientProcedure. The
                // join on UniqId then copies the encounter timestamp and zone text from the
                // matching projection into a copy of each entity, and that joined sequence is
                // returned.
                var helper = new EntityHelper<PatientProcedure>(table);
                var result = helper.Join(utcTimestamps, r => r.UniqId, proc => proc.UniqId, (r, proc) => r.Copy(p =>
                                                                                                                  {
                                                                                                                      p.EncTimestamp = proc.EncTimestamp;
                                                                                                                      p.EncounterTimeZoneAbbreviation =
                                                                                                                          proc.EncounterTimeZoneAbbreviation;
                                                                                                                      return p;
                                                                                                                  }));
                return result;
            }
        }

        /// <summary>
        /// Appends the parameters shared by the INSERT and UPDATE statements. Enterprise, practice
        /// and modified_by come from the session, not from the procedure, so the values
        /// FillInWhatsMissing puts on the procedure for enterprise and practice are not what gets
        /// bound. delete_ind is always bound as 'N'.
        /// </summary>
        private void BindParams(PatientProcedure procedure, ref List<SmartParam> parameters)
        {
            parameters.Add(new SmartParam("@uniq_id", procedure.UniqId, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@enterprise_id", this.Session.EnterpriseId, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@practice_id", this.Session.PracticeId, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@person_id", procedure.PersonId, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@enc_id", procedure.EncounterId, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@service_item_lib_id", procedure.ServiceItemLibId, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@service_item_id", procedure.ServiceItemId, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@service_item_desc", procedure.ServiceItemDesc, DbDataTypes.String, ParameterDirection.Input));
            // The service date is sent as an eight-digit yyyyMMdd string. When ServiceDate is
            // DateTime.MinValue, the value an unset DateTime holds, an empty string is sent
            // instead.
            parameters.Add(new SmartParam("@service_date", (procedure.ServiceDate == DateTime.MinValue) ? "" : procedure.ServiceDate.ToString("yyyyMMdd"), ParameterDirection.Input));
            parameters.Add(new SmartParam("@cpt4_code_id", procedure.Cpt4CodeId, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@provider_id", procedure.ProviderId, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@location_id", procedure.LocationId, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@modifier_id_1", procedure.ModifierId1, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@modifier_id_2", procedure.ModifierId2, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@modifier_id_3", procedure.ModifierId3, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@modifier_id_4", procedure.ModifierId4, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_1", procedure.DiagnosisCodeId1, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_2", procedure.DiagnosisCodeId2, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_3", procedure.DiagnosisCodeId3, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_4", procedure.DiagnosisCodeId4, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_5", procedure.DiagnosisCodeId5, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_6", procedure.DiagnosisCodeId6, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_7", procedure.DiagnosisCodeId7, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_id_8", procedure.DiagnosisCodeId8, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_1", procedure.DiagnosisCodeLibId1, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_2", procedure.DiagnosisCodeLibId2, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_3", procedure.DiagnosisCodeLibId3, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_4", procedure.DiagnosisCodeLibId4, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_5", procedure.DiagnosisCodeLibId5, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_6", procedure.DiagnosisCodeLibId6, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_7", procedure.DiagnosisCodeLibId7, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@diagnosis_code_lib_id_8", procedure.DiagnosisCodeLibId8, DbDataTypes.Guid, ParameterDirection.Input));
            parameters.Add(new SmartParam("@place_of_service", procedure.PlaceOfService, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@units", procedure.Units, DbDataTypes.Integer32, ParameterDirection.Input));
            parameters.Add(new SmartParam("@amount", procedure.Amount, DbDataTypes.Currency, ParameterDirection.Input));
            // A null or empty flag is bound as 'N' here too, so this parameter never carries an
            // empty value.
            parameters.Add(new SmartParam("@suppress_billing_ind", string.IsNullOrEmpty(procedure.SuppressBillingInd) ? "N" : procedure.SuppressBillingInd, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@tooth", procedure.Tooth, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@surface", procedure.Surface, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@quadrant", procedure.Quadrant, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@delete_ind", "N", DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@note", procedure.Note, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@source_product_id", procedure.SourceProductId, DbDataTypes.String, ParameterDirection.Input));
            parameters.Add(new SmartParam("@created_by", procedure.CreatedBy, DbDataTypes.Integer32, ParameterDirection.Input));
            parameters.Add(new SmartParam("@modified_by", this.Session.UserId, DbDataTypes.Integer32, ParameterDirection.Input));
            parameters.Add(new SmartParam("@create_timestamp_tz", procedure.CreateTimestampTz, DbDataTypes.Integer32, ParameterDirection.Input));
            parameters.Add(new SmartParam("@modify_timestamp_tz", procedure.ModifyTimestampTz, DbDataTypes.Integer32, ParameterDirection.Input));
        }

        /// <summary>
        /// Fills in values the caller left unset before a write, using the session for ids. The
        /// service item library falls back to the practice's default service item library
        /// preference. If the practice has no cached preferences or that preference is empty, an
        /// ArgumentNullException is thrown. CreatedBy and ModifiedBy are overwritten with the
        /// session user on every call.
        /// </summary>
        private void FillInWhatsMissing(ref PatientProcedure procedure)
        {
            if (NotValued(procedure.ServiceItemLibId) == true)
            {
                // PreferenceCache.Groups.Practice is searched for the session's practice.
                // SingleOrDefault throws if the cache holds more than one entry for that practice.
                var practicePreferences = PreferenceCache.Groups.Practice.SingleOrDefault(p => p.PracticeId == this.Session.PracticeId);
                procedure.ServiceItemLibId = practicePreferences == null ? Guid.Empty : practicePreferences.Preference<Guid>(PracticePreferenceKey.DefaultServiceItemLibraryForPracticeAndDepartment);
                if (procedure.ServiceItemLibId == Guid.Empty)
                {
                    throw new ArgumentNullException(string.Format(Resources.ExceptionMissingValue, "PatientProcedure.ServiceItemLibId"));
                }
            }

            // Add relies on this step to give a new row its primary key.
            if (NotValued(procedure.UniqId) == true)
            {
                procedure.UniqId = Guid.NewGuid();
            }

            if (NotValued(procedure.EnterpriseId) == true)
            {
                procedure.EnterpriseId = this.Session.EnterpriseId;
            }

            if (NotValued(procedure.PracticeId) == true)
            {
                procedure.PracticeId = this.Session.PracticeId;
            }

            if (NotValued(procedure.SuppressBillingInd) == true)
            {
                procedure.SuppressBillingInd = "N";
            }

            procedure.CreatedBy = this.Session.UserId;
            procedure.ModifiedBy = this.Session.UserId;
        }

        private string ConvertToString(DateTime obj, string format)
        {
            try
            {
                return obj.ToString(format);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// The NotValued overloads treat Guid.Empty, a null or empty string, and DateTime.MinValue
        /// as unset. A string of only spaces counts as set.
        /// </summary>
        private bool NotValued(Guid obj)
        {
            if (obj.Equals(Guid.Empty))
            {
                return true;
            }
            return false;
        }

        private bool NotValued(string obj)
        {
            if (object.Equals(obj, null) || obj.Equals(""))
            {
                return true;
            }
            return false;
        }

        private bool NotValued(DateTime obj)
        {
            if (obj.Equals(DateTime.MinValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks TimeZoneDbHelper to localize a stored timestamp using its zone reference. It
        /// returns either the zone string or the localized DateTime boxed as object, chosen by
        /// isRequireTimeZone. GetProcedure converts either result with ToString, so both kinds of
        /// return value must format as text.
        /// </summary>
        private object GetEncounterTimesZone(DatabaseClient client, DateTime timestamp, int timestamp_tz, bool isRequireTimeZone)
        {
            DateTime osDateTime;
            string tmZone;
            client.TimeZoneDbHelper.GetLocalizedInfo(timestamp, timestamp_tz, out osDateTime, out tmZone);
            if (isRequireTimeZone)
                return tmZone;
            return osDateTime;
        }

        #endregion
    }
}
