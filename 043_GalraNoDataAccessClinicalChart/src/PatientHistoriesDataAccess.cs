/*
 * Reads one person's clinical history records from the main database, scoped by enterprise and,
 * unless the chart is enterprise-wide, by practice too. GetHistory resolves the identifiers, asks
 * PersonRules whether the chart is an enterprise chart, then runs the six section readers and
 * gathers their results into one PatientHistory. Every reader writes its resolved identifiers into
 * the two shared instance fields, a Session overriding its arguments, and then builds a
 * parameterized WHERE clause. Each reader queries only after DatabaseSchemaValidator accepts its
 * table and columns; otherwise it logs and returns null, while Get returns an empty list.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Data.Schema;
using GalraNo.iFX.Server.Core;
using StructureMap;

#endregion

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// Patient Histories Data Access
    /// </summary>
    [InProcServiceBehavior]
    public class PatientHistoriesDataAccess : InProcServiceBase, IPatientHistoriesDataAccess
    {
        /// <summary>
        /// The enterprise identifier
        /// </summary>
        string m_enterpriseId = string.Empty;
        /// <summary>
        /// The practice identifier
        /// </summary>
        string m_practiceId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientHistoriesDataAccess"/> class.
        /// </summary>
        [DefaultConstructor]
        public PatientHistoriesDataAccess()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientHistoriesDataAccess" /> class.
        /// </summary>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        public PatientHistoriesDataAccess(string enterpriseId, string practiceId)
        {
            // Seeds the shared identifiers. These values reach a query only when a later call has
            // no Session and either the argument is null in a reader that uses ?? on it, or the
            // call is Get, which takes no identifier arguments.
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }

        /// <summary>
        /// Gets the patient histories.
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientHistory GetHistory(Guid personId, string enterpriseId, string practiceId)
        {
            // The result starts with every section unset. A section stays null when its reader's
            // schema check fails, because the readers return null in that case.
            PatientHistory patientHistory = new PatientHistory();
            PersonRules personRules = new PersonRules();
            //This function is called by Host , using this
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;

            }
            else
            {
                // Without a Session the caller's identifiers are used as given, null included. The
                // readers below receive these same values as arguments, so their own ?? fallbacks
                // change nothing.
                m_enterpriseId = enterpriseId;
                m_practiceId = practiceId;
            }
            //Check Enterprise Chart accessibility
            bool isEnterpriseChart = personRules.IsEnterpriseChart(m_enterpriseId, personId);
            // The flag is computed once and shared by all six readers. When it is true, every
            // query drops its practice filter, so records from any practice in the enterprise are
            // returned for this person.
            patientHistory.FamilyHistories = GetFamilyHistory(personId, isEnterpriseChart, m_enterpriseId, m_practiceId);
            patientHistory.MedicalHistories = GetMedicalHistory(personId, isEnterpriseChart, m_enterpriseId, m_practiceId);
            patientHistory.TobaccoUsageHistory = GetTobaccoUsgeHistory(personId, isEnterpriseChart, m_enterpriseId, m_practiceId);
            // Social and pediatric social history are single objects: the first entry of the
            // reader's result, which is the most recently created row because both queries sort by
            // h.create_timestamp descending. The ?. keeps a null result from a failed schema check
            // from throwing and leaves the property null.
            patientHistory.SocialHistory = GetSocialHistory(personId, isEnterpriseChart, m_enterpriseId, m_practiceId)?.FirstOrDefault();
            patientHistory.EmploymentHistories = GetEmploymentHistory(personId, isEnterpriseChart, m_enterpriseId, m_practiceId);
            patientHistory.SocialPedsHistory = GetSocialPedsHistory(personId, isEnterpriseChart, m_enterpriseId, m_practiceId)?.FirstOrDefault();
            return patientHistory;
        }

        /// <summary>
        /// Get Additional Female Demographics
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientHistories> Get(Guid personId)
        {
            // Reads the pregnancy and obstetric fields from Histories_ joined to
            // patient_encounter, one entry per matching row, newest modification first. Unlike the
            // section readers, it takes no identifier arguments and relies on the Session or on
            // values already held in the shared fields.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " PatientHistories DB Start");

            // Without a Session the fields keep whatever the constructor or an earlier call on
            // this instance left there.
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;

            }
            #region Additional Female Demographics from Histories_
            // An empty list, not null, is returned when the schema check fails or no rows match.
            var patientHistories = new List<PatientHistories>();
            var smartParams = new List<SmartParam>();
            // The WHERE text grows by appended fragments, while values go only into smartParams,
            // so identifiers never enter the SQL text. Final shape for a non-enterprise chart:
            // h.enterprise_id = @enterpriseId AND h.practice_id = @practiceId AND h.person_id =
            // @personId AND h.enc_id = pe.enc_id.
            var sbWhere = "h.enterprise_id = @enterpriseId";

            smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));
            //Check Enterprise Chart accessibility
            PersonRules personRules = new PersonRules();
            bool isEnterpriseChart = personRules.IsEnterpriseChart(m_enterpriseId, personId);
            // Enterprise charts are visible across practices, so the practice filter and its
            // parameter are added only for a non-enterprise chart. The parameter list must stay in
            // step with the placeholders in the text.
            if (!isEnterpriseChart)
            {
                sbWhere += " AND h.practice_id = @practiceId";
                smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }
            sbWhere += " AND h.person_id = @personId";
            // This condition pairs each Histories_ row with its encounter row from the
            // comma-separated FROM list. The trailing space matters because ORDER BY is
            // concatenated directly after it.
            sbWhere += " AND h.enc_id = pe.enc_id ";

            smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));

            // The trailing space keeps the concatenated FROM keyword separate. pe.enc_timestamp
            // comes from the encounter table, so it is not part of the Histories_ validation list
            // below.
            string columnNames = 
                @"h.enterprise_id, h.practice_id, h.enc_id, h.created_by, h.create_timestamp, h.modified_by, h.modify_timestamp, h.create_timestamp_tz, h.modify_timestamp_tz, h.pregnantNow, h.gravida, h.living,
                              h.paraLive, h.paraTerm, h.paraPreTerm, h.paraAbortion, h.opt_menopausal_stage, pe.enc_timestamp " ;

            string query = "SELECT " + columnNames +
                           @"FROM Histories_ h, patient_encounter pe WHERE " + sbWhere + "ORDER BY h.modify_timestamp DESC";

            var tableName = "Histories_";

            // Only Histories_ columns are validated. These names must match those read from each
            // row below.
            var expectedTableColumns = new string[]
            {
                "enterprise_id",
                "practice_id",
                "enc_id",
                "created_by",
                "create_timestamp",
                "modified_by",
                "modify_timestamp",
                "create_timestamp_tz",
                "modify_timestamp_tz",
                "pregnantNow",
                "gravida",
                "living",
                "paraLive",
                "paraTerm",
                "paraPreTerm",
                "paraAbortion",
                "opt_menopausal_stage"
            };


            var validator = new DatabaseSchemaValidator();
            // When the validator rejects the table and column list, the query is skipped and only
            // a trace line is written.
            if (validator.ValidateTableSchema(tableName, expectedTableColumns))
            {
                // The using declarations dispose the client and the table at the end of this if
                // block.
                using var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                using var dataTable = new SmartDataTable(query, client, smartParams.ToArray());

                // The count check only skips an empty loop; an empty table leaves the list empty
                // either way.
                if (dataTable.Count > 0)
                {
                    foreach (SmartRow dr in dataTable)
                    {
                        // One PatientHistories entry per joined row, kept in descending
                        // modify_timestamp order.
                        var patientHistory = new PatientHistories();
                        patientHistory.EnterpriseId = dr["enterprise_id"].GetString();
                        patientHistory.PracticeId = dr["practice_id"].GetString();
                        patientHistory.EncounterId = dr["enc_id"].GetSysGuid();
                        // Audit user ids and the timezone columns are read as integers through
                        // GetInt32Safe, while both timestamps go through GetDateTime.
                        patientHistory.CreatedBy = dr["created_by"].GetInt32Safe();
                        patientHistory.CreateTimestamp = dr["create_timestamp"].GetDateTime();
                        patientHistory.ModifiedBy = dr["modified_by"].GetInt32Safe();
                        patientHistory.ModifyTimestamp = dr["modify_timestamp"].GetDateTime();
                        patientHistory.CreateTimestampTz = dr["create_timestamp_tz"].GetInt32Safe();
                        patientHistory.ModifyTimestampTz = dr["modify_timestamp_tz"].GetInt32Safe();
                        // A null or empty pregnantNow maps to the enum's zero value. Otherwise
                        // Enum.Parse accepts a member name or a numeric string; for example "1"
                        // becomes the value 1 even if no member defines it. Any other text throws
                        // ArgumentException and ends the whole call.
                        patientHistory.PregnancyStatus = dr["pregnantNow"].IsNullOrEmpty
                            ? 0
                            : (PregnancyStatus)Enum.Parse(typeof(PregnancyStatus), dr["pregnantNow"].GetString());
                        // Obstetric counts are read the same way: Gravid takes gravida and
                        // LivingChildren takes living.
                        patientHistory.Gravid = dr["gravida"].GetInt32Safe();
                        patientHistory.LivingChildren = dr["living"].GetInt32Safe();
                        patientHistory.ParaLive = dr["paraLive"].GetInt32Safe();
                        patientHistory.ParaTerm = dr["paraTerm"].GetInt32Safe();
                        patientHistory.ParaPreterm = dr["paraPreTerm"].GetInt32Safe();
                        patientHistory.ParaAbortion = dr["paraAbortion"].GetInt32Safe();
                        patientHistory.Menopausal = dr["opt_menopausal_stage"].GetString();

                        patientHistories.Add(patientHistory);
                    }
                }
            }
            else
            {
                // Reached when the validator rejects Histories_; the method still returns the
                // empty list built above.
                Logger.Trace($"Thread {Thread.CurrentThread.ManagedThreadId} PatientHistories data access - failed to validate {tableName} template schema, extended female demographics data will not be available");
            }
            #endregion
            // Logged on both paths, after the query either ran or was skipped by the schema check.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " PatientHistories data access done");
            return patientHistories;
        }

        /// <summary>
        /// Gets the family history.
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <param name="enterpriseChart">The is enterprise chart.</param>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        /// <returns></returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientFamilyHistory> GetFamilyHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            // Unlike the other readers, this one copies its arguments without a ?? fallback. With
            // no Session, a null argument therefore replaces whatever the fields held.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Fetching Patient Family History");
            //This function is called by clinical chart and also by payer management
            //from client application enterpriseId and practiceId will be null ,from where as payer management
            //will send the enterpriseId and practiceId explicitly, as it uses in proc mode.
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
            // A Session then overrides both values.
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;

            }
            // Stays null, and is returned as null, when the schema check fails.
            IEnumerable<PatientFamilyHistory> patientFamilyHistories = null;

            #region Family History

            // The same array drives both the schema check and the SELECT list, so adding a column
            // here changes both.
            var columns = new string[] { "seq_no", "practice_id", "dx_yes_no", "dx_dtl", "family_mbr_dtl", "family_mbr_name", "age_dtl_2", "comment2" };
            var validator = new DatabaseSchemaValidator();
            if (validator.ValidateTableSchema("Family_Hx_Dtl_", columns))
            {
                var smartParams = new List<SmartParam>();
                // The fragments are unaliased: enterprise, then the optional practice, then
                // person, each joined with AND and ending in a space.
                var cols = "enterprise_id = @enterpriseId ";
                smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));

                // For a non-enterprise chart the practice filter narrows results to the resolved
                // practice. For an enterprise chart every practice's rows for the person are
                // returned.
                if (!enterpriseChart)
                {
                    cols += "AND practice_id = @practiceId ";
                    smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
                }

                cols += "AND  person_id = @personId ";
                smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
                const string tableName = "Family_Hx_Dtl_";
                // The table name is bracket-quoted, and the query text holds only constants and
                // placeholders. Rows come oldest first, by create_timestamp ascending, whereas the
                // other readers sort newest first.
                var query = $"select {string.Join(", ", columns)} from [{tableName}] where {cols} order by create_timestamp";
                using var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                using var dataTable = new SmartDataTable(query, client, smartParams.ToArray());
                // The result is built from the table inside the using scope, before the client and
                // table are disposed at the end of the block.
                patientFamilyHistories = new EntityHelper<PatientFamilyHistory>(dataTable);
            }
            else
                Logger.Trace($"Thread {Thread.CurrentThread.ManagedThreadId} Patient Family History data access - failed to validate Family_Hx_Dtl_ template schema, patient family history will not be available");

            #endregion
            // The returned value is the entity sequence built above, or null after a failed schema
            // check.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Patient Family History data access done");
            return patientFamilyHistories;
        }

        /// <summary>
        /// Gets the medical history.
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <param name="enterpriseChart">The is enterprise chart.</param>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        /// <returns></returns>
        public IEnumerable<PatientMedicalHistory> GetMedicalHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            // Null arguments fall back to the current field values, and a Session then overrides
            // both. Priority is therefore Session, then argument, then whatever an earlier call or
            // the constructor stored.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Fetching Patient Medical History");
            m_enterpriseId = enterpriseId ?? m_enterpriseId;
            m_practiceId = practiceId ?? m_practiceId;
            //This function is called by clinical chart and also by payer management
            //from client application enterpriseId and practiceId will be null ,from where as payer management
            //will send the enterpriseId and practiceId explicitly, as it uses in proc mode.
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }
            IEnumerable<PatientMedicalHistory> patientMedicalHistories = null;
            #region Medical History

            // Unlike the family reader, parameters are built before the schema check, so they go
            // unused when the check fails.
            var smartParams = new List<SmartParam>();
            var cols = "enterprise_id = @enterpriseId ";
            smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));

            if (!enterpriseChart)
            {
                cols += "AND practice_id = @practiceId ";
                smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }
            cols += "AND  person_id = @personId ";
            smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));

            // This one array feeds both the validation and the SELECT list, keeping the two in
            // step.
            var columns = new string[] { "seq_no", "practice_id", "Med_System", "diseaseNum", "disease", "diseaseSide", "monthNumberDx", "year_dx", "date_dx", "sx_procedure", "procedureSide", "monthNumberPx", "year_px", "date_px", "hospital", "md", "md1st", "outcome", "comment2" };
            var validator = new DatabaseSchemaValidator();
            if (validator.ValidateTableSchema("Histories_Master_", columns))
            {
                const string tableName = "Histories_Master_";
                // Newest rows come first, by create_timestamp descending.
                var query = $"select {string.Join(", ", columns)} from [{tableName}] where {cols} order by create_timestamp desc";
                using var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                using var dataTable = new SmartDataTable(query, client, smartParams.ToArray());
                patientMedicalHistories = new EntityHelper<PatientMedicalHistory>(dataTable);
            }
            else
                Logger.Trace($"Thread {Thread.CurrentThread.ManagedThreadId} Patient Medical History data access - failed to validate Histories_Master_ template schema, patient medical history will not be available");

            #endregion
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Patient Medical History data access done");
            return patientMedicalHistories;
        }

        /// <summary>
        /// Gets the tobacco usge history.
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <param name="enterpriseChart">The is enterprise chart.</param>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        /// <returns></returns>
        public IEnumerable<TobaccoUsageType> GetTobaccoUsgeHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            // Returns the tobacco usage rows of only the most recently created encounter. A first
            // query finds the newest row, and a second reads every row sharing its encounter.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Fetching Patient Tobacco Usage History");
            m_enterpriseId = enterpriseId ?? m_enterpriseId;
            m_practiceId = practiceId ?? m_practiceId;
            //This function is called by clinical chart and also by payer management
            //from client application enterpriseId and practiceId will be null ,from where as payer management
            //will send the enterpriseId and practiceId explicitly, as it uses in proc mode.
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;

            }
            // Null when the schema check fails. An empty result from the first query is returned
            // as is, without a second query.
            IEnumerable<TobaccoUsageType> patientTobacoUsgHistories = null;
            #region Tobacco Usage History

            var smartParams = new List<SmartParam>();



            // The WHERE text, named query here, is kept so the second query can extend it with the
            // encounter filter.
            var query = " enterprise_id = @enterpriseId ";
            smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));

            if (!enterpriseChart)
            {
                query += "AND practice_id = @practiceId ";
                smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }

            query += "AND person_id = @personId ";
            smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));

            var columns = new List<string>
            {
                "enc_id",
                "seq_no",
                "create_timestamp",
                "txt_max_tobacco_free_duration",
                "txt_pack_years",
                "txt_passive_exposure",
                "txt_relapse_reason",
                "txt_tobacco_type",
                "txt_tobacco_use_status",
                "txt_total_pack_years",
                "txt_tried_to_quit",
                "txt_units_per_day",
                "txt_year_quit",
                "txt_yrs_used",
                "txt_smoking_status",
                "txt_tobacco_status"
            };
            var validator = new DatabaseSchemaValidator();
            // columns is a List, so it is converted to an array for the validator and joined
            // directly for the SELECT.
            if (validator.ValidateTableSchema("tobacco_usage_", columns.ToArray()))
            {
                const string tableName = "tobacco_usage_";
                // Descending create_timestamp puts the newest row first; its encounter is used
                // below.
                var sqlquery = $"select {string.Join(", ", columns)} from [{tableName}] where {query} order by create_timestamp desc";
                using var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                using var dataTable = new SmartDataTable(sqlquery, client, smartParams.ToArray());
                patientTobacoUsgHistories = new EntityHelper<TobaccoUsageType>(dataTable);
                // Any() on an empty sequence skips the second query.
                if (patientTobacoUsgHistories.Any())
                {
                    // The parameter list is rebuilt with the same names in the same order,
                    // matching the placeholders already in query, before @newestEncounter is added
                    // for the appended filter.
                    smartParams.Clear();
                    smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));
                    if (!enterpriseChart)
                    {
                        smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
                    }

                    smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
                    // Appending to query keeps the enterprise, practice and person filters and
                    // adds the encounter filter after them.
                    query += "AND enc_id = @newestEncounter ";
                    // Example: rows (enc A, t=9), (enc B, t=7), (enc A, t=2) make A the first
                    // element. The second query then returns both A rows and no B row.
                    smartParams.Add(new SmartParam("@newestEncounter", patientTobacoUsgHistories.ElementAt(0).EncounterId, ParameterDirection.Input));
                    // This query has no ORDER BY, so the order of the rows returned for that
                    // encounter is left to the database.
                    sqlquery = $"select {string.Join(", ", columns)} from [{tableName}] where {query}";
                    // Reuses the same client. latestTable is disposed at the end of this inner
                    // block, and the client and first table at the end of the outer one.
                    using var latestTable = new SmartDataTable(sqlquery, client, smartParams.ToArray());
                    // The result is replaced, so the first query's rows for other encounters are
                    // dropped.
                    patientTobacoUsgHistories = new EntityHelper<TobaccoUsageType>(latestTable);
                }
            }
            else
                Logger.Error($"Thread {Thread.CurrentThread.ManagedThreadId} Patient Tobacco Usage History data access - failed to validate tobacco_usage_ template schema, patient tobacco usage history will not be available");

            #endregion
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Patient Tobacco Usage History data access done");
            return patientTobacoUsgHistories;
        }

        /// <summary>
        /// Gets the social history.
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <param name="enterpriseChart">The is enterprise chart.</param>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        /// <returns></returns>
        public IEnumerable<PatientSocialHistory> GetSocialHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            // Reads social history rows joined to person for marital status and religion. It then
            // sets enum and flag properties on the entities, matched per encounter, from the raw
            // row values.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Fetching Patient Social History");
            m_enterpriseId = enterpriseId ?? m_enterpriseId;
            m_practiceId = practiceId ?? m_practiceId;
            //This function is called by clinical chart and also by payer management
            //from client application enterpriseId and practiceId will be null ,from where as payer management
            //will send the enterpriseId and practiceId explicitly, as it uses in proc mode.
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }
            // Stays null when the schema check fails; GetHistory then sets SocialHistory to null
            // through ?.FirstOrDefault().
            IEnumerable<PatientSocialHistory> patientSocialHistories = null;
            #region Social History

            var smartParams = new List<SmartParam>();
            // Filters carry the h alias because person is joined and also has a person_id column.
            var query = " h.enterprise_id = @enterpriseId ";
            smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));

            if (!enterpriseChart)
            {
                query += "AND h.practice_id = @practiceId ";
                smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }

            query += "AND h.person_id = @personId ";
            smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));

            // This list is validated against social_hx_ and then rewritten with the h. prefix, so
            // its order also fixes the SELECT order.
            var columns = new List<string> { "create_timestamp", "create_timestamp_tz", "created_by", "modify_timestamp", "modify_timestamp_tz", "modified_by", "enterprise_id", "practice_id", "person_id", "enc_id", "language_at_home", "birthplace", "opt_right_left_hnd", "education_level", "txt_bh_degree", "txt_bh_degree_country", "hazard1", "hazard2", "opt_military_experience", "txt_military_type", "txt_military_branch", "txt_military_years_served", "txt_military_discharge_type", "opt_military_stat_overseas", "txt_military_overseas_where", "opt_military_noise_exp", "opt_military_biohazard_exp", "previous_widowed", "prev_widow_times", "previous_divorce", "prev_divorce_times", "children", "number_sons", "number_daughter", "txt_support_netwk_comments", "txt_suuport_network", "txt_primary_res_comments", "tobacco_yes", "tobacco_type", "pack_per_day", "txt_unit", "Yrs_Smoked", "packyears", "opt_current_past", "tobaccoQuit", "tobacco_date_stop", "txt_prd_tobac_free", "txt_reason_relapse", "passiveSmoke", "txt_concat", "alcohol_yes", "caffeine_yes", "caffeine_type", "caffeine_type2", "caffeine_per_day", "activity_level", "helath_club_mbr", "exercise_freq", "exerciseHrsWk", "exercise_type", "exerciseType2", "exerciseType3", "hobby1", "hobby2", "hobby3", "diet_hx1", "diet_hx2", "diet_hx3", "diet_hx4", "diet_hx5", "animals", "birds", "dogs", "rodents", "reptiles", "other", "txt_pets_doc_txt", "animals_clean", "opt_sleep", "opt_religious_affillation", "opt_practice_religion", "opt_spiritual_beliefs", "opt_importance_spirituality", "smoke_detectors", "co_detectors", "radon", "homeHeating", "seat_belts", "firearms_yes", "transfusion_yes", "travelState", "txt_travel_out_state", "travelCountry", "txt_travel_out_counrty", "txt_travel_rgn", "chk_travelexposure", "txt_travel_exposure", "dt_directives_reviewed", "ADR_none", "ADR_refused", "ADR_DNR", "ADR_livingwill", "ADR_life_support", "ADR_Attorney", "ADR_hcproxy", "proxy_name", "ADR_incremented", "ADR_sum_discussed", "comments", "etoh_date_stopped", "alcoholType", "etohfrequency", "last_alcoholic_bev", "amount_per_day" };
            var validator = new DatabaseSchemaValidator();

            // Validation uses the bare column names; the h. prefix is added only after it
            // succeeds.
            if (validator.ValidateTableSchema("social_hx_", columns.ToArray()))
            {
                columns = columns.Select(x => $"h.{x}").ToList();
                const string tableName = "social_hx_";
                // The inner join drops any social_hx_ row whose person_id has no person row.
                // marital_status and religion come from person and are outside the validated list.
                var sqlquery = $@"select {string.Join(", ", columns)}, p.marital_status, p.religion from [{tableName}] h inner join person p
                        on h.person_id = p.person_id
                        where {query} order by h.create_timestamp desc";
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                using (var dataTable = new SmartDataTable(sqlquery, client, smartParams.ToArray()))
                {
                    // Entities are created from the whole table first; the loop below then adjusts
                    // them, matched by encounter.
                    patientSocialHistories = new EntityHelper<PatientSocialHistory>(dataTable);
                    if (dataTable.Count > 0)
                    {
                        foreach (SmartRow dr in dataTable)
                        {
                            var encId = dr["enc_id"].GetSysGuidSafe();
                            // The travel flags are stored as integers and become true only for
                            // exactly 1; any other value gives false.
                            var travelState = dr["travelState"].GetInt32Safe();
                            var travelCountry = dr["travelCountry"].GetInt32Safe();
                            var travelExposure = dr["chk_travelexposure"].GetInt32Safe();
                            // char.TryParse succeeds only for a string of exactly one character.
                            // For null, empty or longer text, the out variable is the null
                            // character, value 0. The return values are ignored, so that 0 flows
                            // into the enum checks below.
                            char.TryParse(dr["tobacco_yes"].GetString(), out var tobacccoUsage);
                            char.TryParse(dr["alcohol_yes"].GetString(), out var alcoholUsage);
                            char.TryParse(dr["radon"].GetString(), out var radon);
                            char.TryParse(dr["seat_belts"].GetString(), out var seatBeltsUsage);
                            // Every entity with this row's encounter receives the row's values. If
                            // several rows share an encounter, each iteration overwrites them, so
                            // the last such row in descending create_timestamp order wins, which
                            // is the oldest.
                            patientSocialHistories.Where(r => r.EncounterId == encId).Update(r =>
                                                                                             {
                                                                                                 // The char's code is compared with the enum's
                                                                                                 // defined values read as int. A match casts the char
                                                                                                 // to the enum; anything else gives the zero value.
                                                                                                 // Example: a stored "Y" has code 89 and is kept only
                                                                                                 // if TobaccoUsage defines a member equal to 89,
                                                                                                 // while "Yes" fails TryParse and gives 0.
                                                                                                 r.TobaccoUsage = (TobaccoUsage)(Enum.GetValues(typeof(TobaccoUsage)).Cast<int>().ToList().Exists(e => e == tobacccoUsage) ? tobacccoUsage : 0);
                                                                                                 r.AlcoholUsage = (AlcoholUsage)(Enum.GetValues(typeof(AlcoholUsage)).Cast<int>().ToList().Exists(e => e == alcoholUsage) ? alcoholUsage : 0);
                                                                                                 r.RadonInHome = (RadonInHome)(Enum.GetValues(typeof(RadonInHome)).Cast<int>().ToList().Exists(e => e == radon) ? radon : 0);
                                                                                                 r.SeatBeltsUsage = (SeatBeltsUsage)(Enum.GetValues(typeof(SeatBeltsUsage)).Cast<int>().ToList().Exists(e => e == seatBeltsUsage) ? seatBeltsUsage : 0);
                                                                                                 r.TravelOutOfState = travelState == 1;
                                                                                                 r.TravelOutOfCountry = travelCountry == 1;
                                                                                                 r.TravelExposure = travelExposure == 1;
                                                                                             });
                        }
                    }
                }
            }
            else
                Logger.Error($"Thread {Thread.CurrentThread.ManagedThreadId} Patient Social History data access - failed to validate social_hx_ template schema, patient social history will not be available");

            #endregion
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Patient Social History data access done");
            return patientSocialHistories;
        }

        /// <summary>
        /// Gets the employment history.
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <param name="enterpriseChart">The is enterprise chart.</param>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        /// <returns></returns>
        public IEnumerable<PatientEmploymentHistory> GetEmploymentHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            // Reads employment entries for the person from employment_dmp_, newest first.
            // Identifiers are resolved as in the medical reader.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Fetching Patient Employment History");
            m_enterpriseId = enterpriseId ?? m_enterpriseId;
            m_practiceId = practiceId ?? m_practiceId;
            //This function is called by clinical chart and also by payer management
            //from client application enterpriseId and practiceId will be null ,from where as payer management
            //will send the enterpriseId and practiceId explicitly, as it uses in proc mode.
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }
            // Null when the schema check fails; otherwise the entity sequence built from the
            // query.
            IEnumerable<PatientEmploymentHistory> patientEmploymentHistories = null;

            #region Employment History

            var smartParams = new List<SmartParam>();
            var query = " enterprise_id = @enterpriseId ";
            smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));

            if (!enterpriseChart)
            {
                query += " AND practice_id = @practiceId ";
                smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }
            query += " AND person_id = @personId ";
            smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));
            // These names are validated and selected together, so the query and the check cannot
            // drift apart.
            var columns = new string[] { "enterprise_id", "practice_id", "person_id", "name", "mstr_list_item_desc", "txt_restrictions", "description", "retire_date", "seq_no", "phone", "extention" };
            var validator = new DatabaseSchemaValidator();
            if (validator.ValidateTableSchema("employment_dmp_", columns))
            {
                const string tableName = "employment_dmp_";
                var sqlquery = $"select {string.Join(", ", columns)} from [{tableName}] where {query} order by create_timestamp desc";
                using var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
                using var dataTable = new SmartDataTable(sqlquery, client, smartParams.ToArray());
                // Built inside the using scope, before the table and client are disposed at the
                // end of the if block.
                patientEmploymentHistories = new EntityHelper<PatientEmploymentHistory>(dataTable);
            }
            else
                Logger.Trace($"Thread {Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture)} Patient Employment History data access - failed to validate employment_dmp_ template schema, patient employment history will not be available");

            #endregion
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture) + " Patient Employment History data access done");
            return patientEmploymentHistories;
        }

        /// <summary>
        /// Gets the social peds history.
        /// </summary>
        /// <param name="personId">The person identifier.</param>
        /// <param name="enterpriseChart">The is enterprise chart.</param>
        /// <param name="enterpriseId">The enterprise identifier.</param>
        /// <param name="practiceId">The practice identifier.</param>
        /// <returns></returns>
        public IEnumerable<PatientSocialPedsHistory> GetSocialPedsHistory(Guid personId, bool enterpriseChart, string enterpriseId, string practiceId)
        {
            // Reads pediatric social history joined by encounter to two more tables. It then
            // attaches to each entity a map from child care provider to days per week.
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Fetching Patient Social Peds/Adolescent History");
            m_enterpriseId = enterpriseId ?? m_enterpriseId;
            m_practiceId = practiceId ?? m_practiceId;
            //This function is called by clinical chart and also by payer management
            //from client application enterpriseId and practiceId will be null ,from where as payer management
            //will send the enterpriseId and practiceId explicitly, as it uses in proc mode.
            if (Session != null)
            {
                //comes from a client application
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }
            // Null when any of the three schema checks fails.
            IEnumerable<PatientSocialPedsHistory> patientSocialPedsHistories = null;

            #region Social History - Peds

            var smartParams = new List<SmartParam>();
            // The h alias is needed because three tables are joined; the filters apply to
            // social_hx_peds_ only.
            var query = " h.enterprise_id = @enterpriseId ";
            smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input));

            if (!enterpriseChart)
            {
                query += "AND h.practice_id = @practiceId ";
                smartParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }

            query += "AND h.person_id = @personId ";
            smartParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));

            var socialHxColumns = new List<string> { "create_timestamp", "create_timestamp_tz", "created_by", "modify_timestamp", "modify_timestamp_tz", "modified_by", "enterprise_id", "practice_id", "person_id", "enc_id", "primary_residence", "secondary_res", "care_parent", "weeklyMother", "careFather", "weeklyFather", "care_grandparent", "weeklyGrandparents", "care_sibling", "weeklySibling", "care_nanny", "weeklyNanny", "care_daycare", "weeklyDaycare", "care_sitter", "weeklySitter", "daycareName", "passiveSmokeDetail", "parentOccupation1", "txt_prnt_guardian_1", "parentOccupation2", "txt_prnt_guardian_2", "parentRelationship", "relationFamilyFri", "relationTeacher", "relationFriend", "relationSexes", "relationsGeneral", "relationsConcerns", "relationSiblings", "home_neighborhood", "home_type", "home_age", "home_privacy", "home_safe", "water_well", "water_city", "water_chlorine", "fluoridated", "home_lead", "helmet", "schoolName", "schoolLevel", "gradesEarned", "learningDisab", "learnDisability", "specialNeeds", "specialNeedsType", "giftProgram", "school_grade_level", "opt_repeated_grades", "txt_repeated_grade", "txt_repeated_grade_detail", "opt_suspended", "txt_suspended_detail", "opt_like_school", "opt_truancy", "sleep_naps", "sleep_parents", "sleepQuality", "sleep_adequate", "sleepNightmares", "exerciseHrsDay", "tvPerDay" };
            // symptomColumns and rosColumns come from the sm and ra tables and are selected
            // without an alias.
            var symptomColumns = new List<string> { "animals_at_home" };
            var rosColumns = new List<string> { "animals_home1", "animals_home2" };
            var validator = new DatabaseSchemaValidator();

            // All three tables must pass validation. If any one fails, no query runs and the
            // result stays null.
            if (validator.ValidateTableSchema("social_hx_peds_", socialHxColumns.ToArray()) &&
                validator.ValidateTableSchema("symptom_master2_", symptomColumns.ToArray()) &&
                validator.ValidateTableSchema("ros_allergic_", rosColumns.ToArray()))
            {
                socialHxColumns = socialHxColumns.Select(x => $"h.{x}").ToList();
                // The left joins keep every social_hx_peds_ row even without matching
                // symptom_master2_ or ros_allergic_ rows, whose columns then come back null.
                // Several matches for one encounter repeat the social row once per match.
                var sqlquery = $@"select {string.Join(", ", socialHxColumns)}, {string.Join(", ", symptomColumns)}, {string.Join(", ", rosColumns)}  from [{"social_hx_peds_"}] h left join [{"symptom_master2_"}] sm
                        on h.enc_id  = sm.enc_id
                        left join [{"ros_allergic_"}] ra
                        on h.enc_id = ra.enc_id
                        where {query} order by h.create_timestamp desc";
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                using (var dataTable = new SmartDataTable(sqlquery, client, smartParams.ToArray()))
                {
                    patientSocialPedsHistories = new EntityHelper<PatientSocialPedsHistory>(dataTable);
                    if (dataTable.Count > 0)
                    {
                        foreach (SmartRow dr in dataTable)
                        {
                            var encId = dr["enc_id"].GetSysGuidSafe();

                            // A new dictionary per row maps each provider to its days per week. A
                            // provider is added only when its care column holds the provider's
                            // enum name, compared without case, and each key is added at most
                            // once, so Add cannot meet a duplicate.
                            var childCareProvidersDaysPerWeek = new Dictionary<ChildCareProvider, int>();
                            var parent = dr["care_parent"].GetString();
                            // Example: care_parent = "parent" with weeklyMother = 4 adds Parent →
                            // 4, while an empty care_parent or "Mother" adds nothing. The Parent
                            // entry reads weeklyMother; the Father entry reads weeklyFather.
                            if (!string.IsNullOrEmpty(parent) && string.Compare(parent, ChildCareProvider.Parent.ToString(), true) == 0)
                            {
                                childCareProvidersDaysPerWeek.Add(ChildCareProvider.Parent, dr["weeklyMother"].GetInt32Safe());
                            }
                            var father = dr["careFather"].GetString();
                            if (!string.IsNullOrEmpty(father) && string.Compare(father, ChildCareProvider.Father.ToString(), true) == 0)
                            {
                                childCareProvidersDaysPerWeek.Add(ChildCareProvider.Father, dr["weeklyFather"].GetInt32Safe());
                            }
                            var grandparent = dr["care_grandparent"].GetString();
                            if (!string.IsNullOrEmpty(grandparent) && string.Compare(grandparent, ChildCareProvider.Grandparent.ToString(), true) == 0)
                            {
                                childCareProvidersDaysPerWeek.Add(ChildCareProvider.Grandparent, dr["weeklyGrandparents"].GetInt32Safe());
                            }
                            var sibling = dr["care_sibling"].GetString();
                            if (!string.IsNullOrEmpty(sibling) && string.Compare(sibling, ChildCareProvider.Sibling.ToString(), true) == 0)
                            {
                                childCareProvidersDaysPerWeek.Add(ChildCareProvider.Sibling, dr["weeklySibling"].GetInt32Safe());
                            }
                            var nanny = dr["care_nanny"].GetString();
                            if (!string.IsNullOrEmpty(nanny) && string.Compare(nanny, ChildCareProvider.Nanny.ToString(), true) == 0)
                            {
                                childCareProvidersDaysPerWeek.Add(ChildCareProvider.Nanny, dr["weeklyNanny"].GetInt32Safe());
                            }
                            var daycare = dr["care_daycare"].GetString();
                            if (!string.IsNullOrEmpty(daycare) && string.Compare(daycare, ChildCareProvider.Daycare.ToString(), true) == 0)
                            {
                                childCareProvidersDaysPerWeek.Add(ChildCareProvider.Daycare, dr["weeklyDaycare"].GetInt32Safe());
                            }
                            var sitter = dr["care_sitter"].GetString();
                            if (!string.IsNullOrEmpty(sitter) && string.Compare(sitter, ChildCareProvider.Sitter.ToString(), true) == 0)
                            {
                                childCareProvidersDaysPerWeek.Add(ChildCareProvider.Sitter, dr["weeklySitter"].GetInt32Safe());
                            }
                            // All entities for this encounter get the same dictionary instance.
                            // When the joins repeat rows, the last row for an encounter supplies
                            // the map.
                            patientSocialPedsHistories.Where(r => r.EncounterId == encId).Update(r =>
                                                                                                 {
                                                                                                     r.ChildCareProvidersDaysPerWeek = childCareProvidersDaysPerWeek;
                                                                                                 });
                        }
                    }
                }
            }
            else
                Logger.Trace($"Thread {Thread.CurrentThread.ManagedThreadId} Patient Social Peds History data access - failed to validate social_hx_peds_ template schema, patient social peds history will not be available");

            #endregion
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Patient Social Peds History data access done");
            return patientSocialPedsHistories;
        }


    }
}
