/*
 * Reads and writes patient allergy rows for a clinical chart service. It maps query rows onto
 * listing and mobile contract objects, and maps those objects back into INSERT, UPDATE and DELETE
 * commands. Enterprise and practice ids come from the constructor or, in the two person-scoped
 * reads, from the Session; they scope queries and decide each row's IsReadOnly flag. Writes take a
 * smart transaction id: Guid.Empty opens a private DatabaseClient, and any other value joins the
 * client that SmartTransactionManager holds for that transaction. The private GetAllergies builds
 * the shared SELECT for single and list reads, ReviewAll links dur_audit rows back through
 * audit_id, and deletion reasons are kept per provider with a count-based sort order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.Server.Core;
using StructureMap;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// Service implementation of IPatientAllergyDataAccess. Its only instance state is the two
    /// scope ids below, and the person-scoped reads overwrite them from Session whenever a Session
    /// is present.
    /// </summary>
    [InProcServiceBehavior]
    public class PatientAllergyDataAccess :  InProcServiceBase, IPatientAllergyDataAccess
    {
        #region Fields

        private string m_enterpriseId = string.Empty;
        /// <summary>
        /// Besides filtering non-enterprise charts, this is compared with each returned row's
        /// practice_id, so rows from any other practice come back read-only.
        /// </summary>
        private string m_practiceId = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// StructureMap builds instances through this parameterless constructor, so container-built
        /// instances start with empty ids and take their scope from Session.
        /// </summary>
        [DefaultConstructor]
        public PatientAllergyDataAccess()
        {
        }

        /// <summary>
        /// Presets the scope for callers without a Session. In Get and GetAllAllergies a non-null
        /// Session still replaces both values, and the change stays on the instance.
        /// </summary>
        public PatientAllergyDataAccess(string enterpriseId, string practiceId)
        {
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }

        #endregion

        #region IPatientAllergy Implementations

        /// <summary>
        /// Returns the person's active allergies as light listings, ordered by encounter time.
        /// Active means allergy_type_id is not 6 and date_resolved is '00000000', empty or null.
        /// Allergies with no matching encounter still come back through the LEFT JOIN, with empty
        /// encounter columns.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientAllergyListing> Get(Guid personId)
        {

            // Session values win over constructor values and stay on the instance, so later calls,
            // including GetByUniqueId, use them for IsReadOnly.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            // dur_audit is joined on both audit_id and the allergy's uniq_id as text. ReviewOne
            // stores the allergy id in event_data, so each allergy picks up only its own review
            // row even though a whole batch shares one audit id.
            string selCmd =    "SELECT pa.practice_id, pa.uniq_id, pa.enc_id, pe.enc_timestamp, pe.enc_timestamp_tz, pe.lock_ind, " +
                                            "am.description, " +
                                            "pa.rxn_desc, " +
                                            "pa.allergy_id, pa.allergy_type_id, pa.date_resolved, " +
                                            "da.create_timestamp WhenReviewed, " +
                                            "da.event_text WhoReviewed " +
                                        "FROM patient_allergy pa " +
                                        "LEFT OUTER JOIN patient_encounter pe on pa.enc_id = pe.enc_id " +
                                        "LEFT OUTER JOIN allergy_mstr am " +
                                        "ON pa.allergy_id = am.allergy_id " +
                                        "AND pa.allergy_type_id = am.allergy_type_id " +
                                        "LEFT OUTER JOIN dur_audit da  " +
                                        "ON pa.audit_id = da.audit_id " +
                                        "AND CAST(pa.uniq_id AS VARCHAR(36)) = da.event_data " +
                                        "WHERE pa.person_id = @personId " +
                                        "AND pa.practice_id = @practiceId " +
                                        "AND pa.enterprise_id = @enterpriseId " +
                                        //Allergy type 6 is 'SDOH', which should not show in 'Active' allergy lists
                                        "AND (pa.allergy_type_id <> 6 AND " +
                                        "  (pa.date_resolved = '00000000' " +
                                        "  OR pa.date_resolved = '' " +
                                        "  OR pa.date_resolved is null)) " +
                                        "ORDER BY pe.enc_timestamp ";

            // The enterprise and person parameters are always bound. @practiceId is added further
            // down, and only when its filter remains in the SQL.
            List<SmartParam> smartParams = new List<SmartParam>();
            smartParams.Add(new SmartParam("@enterpriseId", m_enterpriseId));
            smartParams.Add(new SmartParam("@personId", personId));

            PersonRules rules = new PersonRules();
            // For an enterprise chart the practice filter is dropped, so allergies from every
            // practice in the enterprise are returned. Rows from other practices are then marked
            // IsReadOnly further down.
            bool isEnterpriseChart = rules.IsEnterpriseChart(m_enterpriseId, personId);
            if (isEnterpriseChart == true)
            {
                // The Replace only works if this literal matches the SQL fragment above exactly,
                // spacing included. If the fragment is edited alone, the filter stays in the SQL
                // with no @practiceId bound.
                selCmd = selCmd.Replace("AND pa.practice_id = @practiceId", "");
            }
            else
            {
                smartParams.Add(new SmartParam("@practiceId", m_practiceId));
            }

            List<PatientAllergyListing> list = new List<PatientAllergyListing>();
            PatientAllergyListing patAllergy;

            // Opens a new connection per call from the main database settings. It is disposed once
            // every row has been copied into the list.
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // Scratch values reused for every row, to parse the dates the tables keep as text.
                DateTime testDate = DateTime.MinValue;
                string dateTimeStr = string.Empty;

                using (var dt = new SmartDataTable(selCmd, dbClient, smartParams.ToArray()))
                {
                    foreach (SmartRow row in dt)
                    {
                        patAllergy = new PatientAllergyListing();

                        patAllergy.UniqueId = row["uniq_id"].GetSysGuid();
                        patAllergy.RxnDesc = row["rxn_desc"].GetString();
                        patAllergy.EncounterId = row["enc_id"].GetSysGuid();

                        patAllergy.EncounterDate = row["enc_timestamp"].GetDateTime();
                        patAllergy.Description = row["description"].GetString();
                        patAllergy.WhoReviewed = row["WhoReviewed"].GetString();
                        patAllergy.AllergyId = row["allergy_id"].GetString();
                        patAllergy.AllergyTypeId = row["allergy_type_id"].GetInt32();

                        // WhenReviewed keeps its default when no review row was joined or the text
                        // does not parse. DateTime.TryParse follows the current culture.
                        dateTimeStr = row["WhenReviewed"].GetString();
                        if (DateTime.TryParse(dateTimeStr, out testDate))
                        {
                            patAllergy.WhenReviewed = testDate;
                        }

                        // The WHERE clause only admits '00000000', empty or null date_resolved
                        // values, and none of them parses. DateResolved therefore normally keeps
                        // its default in this listing.
                        dateTimeStr = row["date_resolved"].GetString();
                        if (DateTime.TryParse(dateTimeStr, out testDate))
                        {
                            patAllergy.DateResolved = testDate;
                        }

                        // A row is read-only when its practice differs from m_practiceId, which
                        // mainly happens for enterprise charts, or when its encounter is locked.
                        // lock_ind is upper-cased first, so 'y' counts as locked too.
                        patAllergy.IsReadOnly = row["practice_id"].GetString() != m_practiceId ||
                                                row["lock_ind"].GetString().ToUpper() == "Y";

                        list.Add(patAllergy);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Loads one allergy by uniq_id through GetAllergies, with no person, practice or
        /// enterprise filter, and returns null when no row matches. m_practiceId is not refreshed
        /// from Session here, so IsReadOnly uses whatever the instance already holds.
        /// </summary>
        public PatientAllergyMobile GetByUniqueId(Guid uniqueId, Guid smartTransactionId)
        {
            List<SmartParam> parameters = new List<SmartParam>();
            string whereClause = "pa.uniq_id = @uniqueId";

            parameters.Add(new SmartParam("@uniqueId", uniqueId));

            // Guid.Empty means there is no caller transaction, so a private client is opened and
            // disposed within this call.
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    // GetAllergies returns a list that is already built, so FirstOrDefault runs
                    // without further database access before the client is disposed.
                    return GetAllergies(dbClient, whereClause, parameters).FirstOrDefault(); ;
                }
            }
            else
            {
                // The transaction's client is left open: this method does not own it. Reads
                // through it go over the same client that writes on that transaction use.
                DatabaseClient trxDBClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                return GetAllergies(trxDBClient, whereClause, parameters).FirstOrDefault();
            }
        }
        /// <summary>
        /// Uses the same scope rules and active-allergy filter as Get, but returns the full mobile
        /// model with reactions, provider name and location name. No ORDER BY is added, so the
        /// database decides the row order.
        /// </summary>
        public IEnumerable<PatientAllergyMobile> GetAllAllergies(Guid personId)
        {
            List<SmartParam> parameters = new List<SmartParam>();

            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            // Holds only the WHERE body; GetAllergies adds the SELECT, the joins and the WHERE
            // keyword. The practice fragment must match the Replace literal below exactly.
            string whereClause = " pa.person_id =@personId " +
                                        "AND pa.practice_id = @practiceId " +
                                        "AND pa.enterprise_id = @enterpriseId " +
                                        //Allergy type 6 is 'SDOH', which should not show in 'Active' allergy lists
                                        "AND (pa.allergy_type_id <> 6 AND " +
                                        "  (pa.date_resolved = '00000000' " +
                                        "  OR pa.date_resolved = '' " +
                                        "  OR pa.date_resolved is null))";

            // Scope values are read after the Session refresh above, so a Session always beats
            // constructor values in the bound parameters.
            parameters.Add(new SmartParam("@enterpriseId", m_enterpriseId));
            parameters.Add(new SmartParam("@personId", personId));
            PersonRules rules = new PersonRules();
            bool isEnterpriseChart = rules.IsEnterpriseChart(m_enterpriseId, personId);
            if (isEnterpriseChart == true)
            {
                // The same exact-text removal as in Get. It leaves extra spaces behind, but the
                // remaining clause is still valid SQL.
                whereClause = whereClause.Replace("AND pa.practice_id = @practiceId", "");
            }
            else
            {
                parameters.Add(new SmartParam("@practiceId", m_practiceId));
            }

            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The returned value is a fully built List, so a caller enumerating it later never
                // touches the disposed client.
                return GetAllergies(dbClient, whereClause, parameters);
            }
        }
        /// <summary>
        /// Without a transaction id, the update runs on a private client inside its own smart
        /// transaction and commits there. With an id, it runs on the caller's client and the caller
        /// decides when to commit.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void Update(PatientAllergy allergy, Guid smartTransactionId)
        {
            if (smartTransactionId == Guid.Empty)
            {
                using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    // The private overload only issues the UPDATE command; the transaction
                    // boundary is set here, around it.
                    dbClient.BeginSmartTransaction();
                    Update(dbClient, allergy);
                    dbClient.CommitSmartTransaction();
                }
            }
            else
            {
                DatabaseClient trxDBClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                Update(trxDBClient, allergy);
            }
        }
        /// <summary>
        /// Uses the same transaction pattern as Update. The private overload stamps the created and
        /// modified fields onto the object passed in, so the caller sees them filled in after the
        /// call returns.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void Add(PatientAllergy allergy, Guid smartTransactionId)
        {
            if (smartTransactionId == Guid.Empty)
            {
                using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    dbClient.BeginSmartTransaction();
                    Add(allergy, dbClient);
                    dbClient.CommitSmartTransaction();
                }
            }
            else
            {
                DatabaseClient trxDBClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                Add(allergy, trxDBClient);
            }
        }
        /// <summary>
        /// With no transaction id, every insert runs in one smart transaction that commits after
        /// the last one. With an id, each insert joins the caller's transaction. An empty sequence
        /// still begins and commits a transaction that holds no rows.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddAllergies(IEnumerable<PatientAllergy> allergies, Guid smartTransactionId)
        {
            if (smartTransactionId == Guid.Empty)
            {
                using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    dbClient.BeginSmartTransaction();
                    foreach (var allergy in allergies)
                    {
                        Add(allergy, dbClient);
                    }
                    dbClient.CommitSmartTransaction();
                }
            }
            else
            {
                DatabaseClient trxDBClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                foreach (var allergy in allergies)
                {
                    Add(allergy, trxDBClient);
                }
            }
        }
        /// <summary>
        /// Deletes by uniq_id alone; personId does not appear in the command. Without a transaction
        /// id the DELETE runs directly on a private client, with no smart transaction opened. This
        /// code touches no reaction or dur_audit rows.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void Delete(Guid personId, Guid uniqId, Guid smartTransactionId)
        {
            List<SmartParam> parameters = new List<SmartParam>();

            const string cmd = "DELETE FROM patient_allergy WHERE uniq_id = @uniqId";

            parameters.Add(new SmartParam("@uniqId", uniqId));

            if (smartTransactionId == Guid.Empty)
            {
                using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                {
                    dbClient.ExecuteNonQuery(cmd, parameters.ToArray());
                }
            }
            else
            {
                DatabaseClient trxDBClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
                trxDBClient.ExecuteNonQuery(cmd, parameters.ToArray());
            }
        }
        /// <summary>
        /// One audit id is shared by the whole batch, and ReviewOne tells the rows apart through
        /// event_data. Each allergy is reviewed on its own connection with no shared transaction,
        /// so an exception partway through leaves the earlier reviews written. The result is true
        /// in every case that returns; an empty list writes nothing.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool ReviewAll(IEnumerable<Guid> uniqueIds)
        {
            Guid auditId = Guid.NewGuid();
            foreach (var item in uniqueIds)
            {
                ReviewOne(auditId, item);
            }
            return true;
        }
        /// <summary>
        /// Returns the provider's saved deletion reasons, highest sort_order first. For reasons
        /// added through AddAllergyDeletionReason, that puts the most recently added reason first.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<string> GetReasonsByProviderId(Guid providerId)
        {
            List<SmartParam> smartParams = new List<SmartParam>();
            smartParams.Add(new SmartParam("@provider_id", providerId));

            string sqlStmt = "SELECT comments FROM allergy_delete_reason WHERE Provider_Id = @provider_id ORDER BY sort_order DESC";

            List<string> reasons = new List<string>();

            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (SmartDataTable dt = new SmartDataTable(sqlStmt, dbClient, smartParams.ToArray()))
                {
                    foreach (SmartRow row in dt)
                    {
                        // The value is taken through ToString, not the GetString accessor used
                        // elsewhere in this class.
                        reasons.Add(row["comments"].ToString());
                    }
                }
            }
            return reasons;
        }
        /// <summary>
        /// Appends one reason for the provider, marked in use ('Y') and stamped with the Session
        /// user as creator and modifier. It needs a non-null Session, since Session.UserId is read
        /// directly.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void AddAllergyDeletionReason(Guid providerId, string reason)
        {
            // The provider's current row count. The new reason's sort_order is that count plus
            // one: 3 existing rows give the new reason sort_order 4.
            int sortOrder = GetSortOrderByProviderId(providerId);
            int userId = Session.UserId;
            string inUseIndicator = "Y";

            List<SmartParam> smartParams = new List<SmartParam>();

            smartParams.Add(new SmartParam("@provider_id1", providerId));
            smartParams.Add(new SmartParam("@provider_id2", providerId));
            smartParams.Add(new SmartParam("@reason", reason));
            smartParams.Add(new SmartParam("@sort_order", sortOrder + 1));
            smartParams.Add(new SmartParam("@in_use_ind", inUseIndicator));
            smartParams.Add(new SmartParam("@user_id1", userId));
            smartParams.Add(new SmartParam("@user_id2", userId));

            string insertCmd = " INSERT INTO allergy_delete_reason( ";
            insertCmd += " provider_id, comments, sort_order, in_use_ind, created_by, modified_by )";
            insertCmd += " VALUES ";
            insertCmd += "( @provider_id2,  @reason, @sort_order, @in_use_ind, @user_id1, @user_id2 )";

            // The insert uses its own connection, separate from the one the count query used.
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                dbClient.ExecuteNonQuery(insertCmd, smartParams.ToArray());
            }
        }

        /// <summary>
        /// Shared reader for the mobile model: each caller passes a WHERE body and its parameters.
        /// Every returned row then gets its reactions through one more query on the same client. On
        /// SQL Server, patient_allergy is read WITH (NOLOCK), so rows other transactions have not
        /// yet committed can appear.
        /// </summary>
        private IEnumerable<PatientAllergyMobile> GetAllergies(DatabaseClient dbClient, string whereClause, List<SmartParam> parameters)
        {
            string noLock = "";
            // The table hint is SQL Server syntax, so every other database type gets an empty
            // string and no hint.
            if (dbClient.DBType == DatabaseType.SqlServer)
            {
                noLock = " WITH (NOLOCK) ";
            }
            string selCmd = "SELECT " +
                                    "pa.enterprise_id, pa.practice_id, pa.person_id, pa.enc_id, pe.enc_timestamp, pe.enc_timestamp_tz, pe.lock_ind, " +
                                    "pa.allergy_id, am.description, pa.date_onset, pa.date_resolved, pa.allergy_type, " +
                                    "pa.allergy_comment, pa.location_id, pa.provider_id, " +
                                    "pa.uniq_id, pa.rxn_desc, pa.allergy_type_id, " +
                                    "da.create_timestamp WhenReviewed, " +
                                    "da.event_text WhoReviewed, pa.source_product_id, pa.audit_id, " +
                                    "pa.created_by, pa.modified_by, pa.create_timestamp_tz, pa.create_timestamp, " +
                                    "pa.modify_timestamp_tz, pa.modify_timestamp, pa.severity_code, pa.intolerance_ind, " +
                                     "pa.causative_agent, pa.row_timestamp, " +
                                    "pm.description as provider_name, lm.location_name ";
            selCmd += " FROM patient_allergy pa " + noLock + " LEFT OUTER JOIN patient_encounter pe on pa.enc_id = pe.enc_id ";
            selCmd += "LEFT OUTER JOIN allergy_mstr am ";
            selCmd += "ON pa.allergy_id = am.allergy_id ";
            selCmd += "AND pa.allergy_type_id = am.allergy_type_id ";
            selCmd += "LEFT OUTER JOIN dur_audit da  ";
            selCmd += "ON pa.audit_id = da.audit_id ";
            // Applies the same two-column review join as Get, so each allergy shows only the
            // review row whose event_data holds its own id.
            selCmd += "AND CAST(pa.uniq_id AS VARCHAR(36)) = da.event_data ";
            selCmd += "LEFT OUTER JOIN provider_mstr pm ";
            selCmd += "ON pa.provider_id = pm.provider_id ";
            selCmd += "LEFT OUTER JOIN location_mstr lm ";
            selCmd += "ON pa.location_id = lm.location_id ";
            // whereClause is inserted as plain text. Every caller in this class passes its values
            // as SmartParams, never inside the string.
            selCmd += "WHERE " + whereClause + " ";

            DateTime testDate = DateTime.MinValue;
            string dateTimeStr = string.Empty;

            List<PatientAllergyMobile> alllergiesList = new List<PatientAllergyMobile>();
            PatientAllergyMobile patAllergy;

            using (SmartDataTable dt = new SmartDataTable(selCmd, dbClient, parameters.ToArray()))
            {
                foreach (SmartRow row in dt)
                {
                    patAllergy = new PatientAllergyMobile();

                    patAllergy.UniqueId = row["uniq_id"].GetSysGuid();
                    patAllergy.EnterpriseId = row["enterprise_id"].GetString();
                    patAllergy.PracticeId = row["practice_id"].GetString();
                    patAllergy.PersonId = row["person_id"].GetSysGuid();
                    patAllergy.EncounterId = row["enc_id"].GetSysGuid();
                    patAllergy.RxnDesc = row["rxn_desc"].GetString();
                    patAllergy.ProviderId = row["provider_id"].GetSysGuid();
                    patAllergy.LocationId = row["location_id"].GetSysGuid();
                    patAllergy.AuditId = row["audit_id"].GetSysGuid();
                    patAllergy.EncounterDate = row["enc_timestamp"].GetDateTime();
                    patAllergy.Description = row["description"].GetString();
                    patAllergy.WhoReviewed = row["WhoReviewed"].GetString();
                    patAllergy.AllergyId = row["allergy_id"].GetString();
                    patAllergy.AllergyTypeId = row["allergy_type_id"].GetInt32();
                    // Add stores the legacy type id as allergy_type_id.
                    patAllergy.LegacyTypeId = patAllergy.AllergyTypeId;
                    patAllergy.AllergyType = row["allergy_type"].GetString();
                    patAllergy.AllergyComment = row["allergy_comment"].GetString();
                    patAllergy.Description = row["description"].GetString();
                    patAllergy.SourceProductId = row["source_product_id"].GetString();
                    patAllergy.CausativeAgent = row["causative_agent"].GetString();
                    patAllergy.SeverityCode = row["severity_code"].GetInt32Safe();
                    patAllergy.IntoleranceIndicator = row["intolerance_ind"].GetString();
                    patAllergy.CreatedBy = row["created_by"].GetString();
                    patAllergy.CreatedTimeZone = row["create_timestamp_tz"].GetInt32Safe();
                    patAllergy.CreatedWhen = row["create_timestamp"].GetDateTime();
                    patAllergy.ModifiedBy = row["modified_by"].GetString();
                    patAllergy.ModifiedTimeZone = row["modify_timestamp_tz"].GetInt32Safe();
                    patAllergy.ModifiedWhen = row["modify_timestamp"].GetDateTime();
                    patAllergy.ProviderName = row["provider_name"].GetString();
                    patAllergy.LocationName = row["location_name"].GetString();

                    // The reviewed date, resolved date and onset date are stored as text and set
                    // only when TryParse accepts them. Otherwise the model keeps its defaults.
                    dateTimeStr = row["WhenReviewed"].GetString();
                    if (DateTime.TryParse(dateTimeStr, out testDate))
                    {
                        patAllergy.WhenReviewed = testDate;
                    }

                    dateTimeStr = row["date_resolved"].GetString();
                    if (DateTime.TryParse(dateTimeStr, out testDate))
                    {
                        patAllergy.DateResolved = testDate;
                    }

                    // Add writes date_onset as yyyyMMdd text, or as an empty string when no onset
                    // is set, and an empty string leaves DateOnset unset.
                    dateTimeStr = row["date_onset"].GetString();
                    if (DateTime.TryParse(dateTimeStr, out testDate))
                    {
                        patAllergy.DateOnset = testDate;
                    }

                    // Uses the same read-only rule as Get, compared against whatever m_practiceId
                    // holds at the time of the call.
                    patAllergy.IsReadOnly = row["practice_id"].GetString() != m_practiceId ||
                                            row["lock_ind"].GetString().ToUpper() == "Y";

                    // Reactions are read on the same client, so a caller inside a transaction
                    // reads them through that transaction's client too.
                    patAllergy.Reactions = BuildReactionList(dbClient, patAllergy.UniqueId);

                    alllergiesList.Add(patAllergy);
                }
            }

            return alllergiesList;
        }
        /// <summary>
        /// Returns one allergy's reactions, oldest modification first. patient_allergy_id is
        /// matched against the allergy's uniq_id, sent as a string, and reaction_code is aliased to
        /// snomed_code for the mapping. Nothing in this class writes reaction rows.
        /// </summary>
        private List<Reaction> BuildReactionList(DatabaseClient dbClient, Guid UniqueId)
        {
            List<Reaction> reactions = new List<Reaction>();
            string selCmd = "select reaction_desc, reaction_code as snomed_code from patient_allergy_reactions " +
                            "where patient_allergy_id = @patientAllergyId " +
                            "order by modify_timestamp asc";
            SmartParam[] reactionParams = { new SmartParam("@patientAllergyId", UniqueId.ToString()) };
            using (SmartDataTable dt = new SmartDataTable(selCmd, dbClient, reactionParams))
            {
                foreach (SmartRow row in dt)
                {
                    reactions.Add(new Reaction {
                        Description = row["reaction_desc"].GetString(),
                        SnomedCode = row["snomed_code"].GetString()
                    });
                }
            }
            return reactions;
        }
        /// <summary>
        /// Needs a Session and a UniqueId supplied by the caller; nothing here generates the id. It
        /// writes the created and modified stamps back onto the caller's object before inserting,
        /// with ModifiedWhen equal to CreatedWhen.
        /// </summary>
        private void Add(PatientAllergy allergy, DatabaseClient dbClient)
        {
            // Takes the server clock from the database helper, adjusted for the session's time
            // zone. ReferenceId is what goes into the *_timestamp_tz columns.
            ServerDateTime serverTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);

            List<SmartParam> smartParams = new List<SmartParam>();

            // The user id is stored as its string form here. Update binds the numeric id for
            // modified_by instead.
            allergy.CreatedBy = Session.UserId.ToString();
            allergy.CreatedWhen = serverTime.ServerTime;
            allergy.CreatedTimeZone = serverTime.ReferenceId;
            allergy.ModifiedWhen = allergy.CreatedWhen;
            allergy.ModifiedBy = Session.UserId.ToString();
            allergy.ModifiedTimeZone = serverTime.ReferenceId;

            string insCmd = "INSERT INTO patient_allergy (uniq_id, enterprise_id, practice_id, person_id, enc_id, allergy_id, date_onset, date_resolved, ";
            insCmd += "allergy_type, allergy_comment, provider_id, location_id, rxn_desc, created_by, create_timestamp, create_timestamp_tz, modified_by, ";
            insCmd += "modify_timestamp, modify_timestamp_tz, allergy_type_id , source_product_id, severity_code, intolerance_ind, causative_agent) ";
            insCmd += "VALUES (@uniqId, @enterpriseId, @practiceId, @personId, @encounterId, @allergyId, @dateOnset, @dateResolved, ";
            insCmd += "@allergyTP, @allergyComment, @providerId, @locationId, @rxnDesc, @createdBy, @createTimestamp, @createTimeZone, @modifiedBy, ";
            insCmd += "@modifyTimestamp, @modifyTimeZone, @allergyTypeId, @sourceProductId, @severityCode, @intoleranceInd, @causativeAgent)";

            smartParams.Add(new SmartParam("@uniqId", allergy.UniqueId));
            smartParams.Add(new SmartParam("@enterpriseId", allergy.EnterpriseId));
            smartParams.Add(new SmartParam("@practiceId", allergy.PracticeId));
            smartParams.Add(new SmartParam("@personId", allergy.PersonId));
            smartParams.Add(new SmartParam("@encounterId", allergy.EncounterId));
            smartParams.Add(new SmartParam("@allergyId", allergy.AllergyId));
            // Dates are written as eight-digit yyyyMMdd text, and DateTime.MinValue means not set
            // and becomes ''. The active-list filters treat that empty date_resolved as
            // unresolved.
            smartParams.Add(new SmartParam("@dateOnset", allergy.DateOnset == DateTime.MinValue ? "" : allergy.DateOnset.ToString("yyyyMMdd")));
            smartParams.Add(new SmartParam("@dateResolved", allergy.DateResolved == DateTime.MinValue ? "" : allergy.DateResolved.ToString("yyyyMMdd")));
            // Null type, source product, intolerance and causative-agent values become empty
            // strings instead of being bound as null.
            smartParams.Add(new SmartParam("@allergyTP", allergy.AllergyType == null ? string.Empty : allergy.AllergyType));
            smartParams.Add(new SmartParam("@allergyComment", allergy.AllergyComment, DBCommand.DbDataTypes.String));
            smartParams.Add(new SmartParam("@providerId", allergy.ProviderId));
            smartParams.Add(new SmartParam("@locationId", allergy.LocationId));
            smartParams.Add(new SmartParam("@rxnDesc", allergy.RxnDesc, DBCommand.DbDataTypes.String));
            smartParams.Add(new SmartParam("@createdBy", allergy.CreatedBy));
            smartParams.Add(new SmartParam("@createTimestamp", allergy.CreatedWhen));
            smartParams.Add(new SmartParam("@createTimeZone", allergy.CreatedTimeZone));
            smartParams.Add(new SmartParam("@modifiedBy", allergy.ModifiedBy));
            smartParams.Add(new SmartParam("@modifyTimestamp", allergy.ModifiedWhen));
            smartParams.Add(new SmartParam("@modifyTimeZone", allergy.ModifiedTimeZone));
            // allergy_type_id takes LegacyTypeId, not AllergyTypeId; the reads then copy the
            // stored value back into both properties.
            smartParams.Add(new SmartParam("@allergyTypeId", allergy.LegacyTypeId));
            smartParams.Add(new SmartParam("@sourceProductId", allergy.SourceProductId == null ? string.Empty : allergy.SourceProductId, DBCommand.DbDataTypes.String));
            smartParams.Add(new SmartParam("@severityCode", allergy.SeverityCode, DBCommand.DbDataTypes.Int32));
            smartParams.Add(new SmartParam("@intoleranceInd", allergy.IntoleranceIndicator ?? "", DBCommand.DbDataTypes.String));
            smartParams.Add(new SmartParam("@causativeAgent", allergy.CausativeAgent == null ? string.Empty : allergy.CausativeAgent, DBCommand.DbDataTypes.String));

            dbClient.ExecuteNonQuery(insCmd, smartParams.ToArray());
        }
        /// <summary>
        /// Rewrites only the editable clinical fields plus the modification stamps. Identity, type,
        /// encounter, provider, location, causative agent, source product and created fields are
        /// left untouched. Unlike Add, it does not copy the stamps back onto the allergy object.
        /// </summary>
        private void Update(DatabaseClient dbClient, PatientAllergy allergy)
        {
            ServerDateTime serverTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
            List<SmartParam> parameters = new List<SmartParam>();

            string cmd = "UPDATE patient_allergy SET date_onset=@dateOnset, date_resolved=@dateResolved, ";
            cmd += "allergy_comment=@allergyComment, rxn_desc=@rxnDesc, ";
            cmd += "severity_code=@severityCode, intolerance_ind=@intoleranceInd, ";
            cmd += "modified_by=@modifiedBy, modify_timestamp=@modifyTimestamp, modify_timestamp_tz=@modifyTimeZone ";
            cmd += "WHERE uniq_id = @uniqId";

            // Uses the same yyyyMMdd encoding as Add, so setting DateResolved to MinValue clears
            // the resolution, and the allergy counts as active again in the reads.
            parameters.Add(new SmartParam("@dateOnset", allergy.DateOnset == DateTime.MinValue ? "" : allergy.DateOnset.ToString("yyyyMMdd")));
            parameters.Add(new SmartParam("@dateResolved", allergy.DateResolved == DateTime.MinValue ? "" : allergy.DateResolved.ToString("yyyyMMdd")));
            // A null comment or reaction text is written as '' instead of NULL.
            parameters.Add(new SmartParam("@allergyComment", allergy.AllergyComment ?? ""));
            parameters.Add(new SmartParam("@rxnDesc", allergy.RxnDesc ?? ""));
            parameters.Add(new SmartParam("@severityCode", allergy.SeverityCode));
            parameters.Add(new SmartParam("@intoleranceInd", allergy.IntoleranceIndicator ?? ""));
            parameters.Add(new SmartParam("@modifiedBy", Session.UserId));
            parameters.Add(new SmartParam("@modifyTimestamp", serverTime.ServerTime));
            parameters.Add(new SmartParam("@modifyTimeZone", serverTime.ReferenceId));
            // Rows are matched by uniq_id alone, and the affected-row count is not checked, so a
            // missing row goes unreported.
            parameters.Add(new SmartParam("@uniqId", allergy.UniqueId));

            dbClient.ExecuteNonQuery(cmd, parameters.ToArray());
        }
        /// <summary>
        /// Writes one dur_audit review row for an allergy on a private connection. Only if that
        /// insert reports affected rows does it point the allergy's audit_id at the new row. No
        /// smart transaction wraps the two statements, and the method returns true whatever
        /// happened.
        /// </summary>
        private bool ReviewOne(Guid auditId, Guid uniqueId)
        {
            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                ServerDateTime serverTime = new ServerDateTime(dbClient.TimeZoneDbHelper, dbClient.TimeZoneDbHelper.ServerNow, Session.TimeZone);
                // Builds the reviewer's display name from the cached user list as first name,
                // middle initial and last name joined by spaces; an empty middle initial leaves
                // two spaces. SingleOrDefault gives null for a missing user and throws if the
                // cache holds that user id twice.
                string whoReviewed = ListCache.Lists.Users.Where(users => users.UserId == Session.UserId).Select(users => users.FirstName + " " + users.MiddleInitial + " " + users.LastName).SingleOrDefault();

                // A new key for the audit row itself. auditId is the batch key, and uniqueId
                // identifies the allergy being reviewed.
                Guid uniqId = Guid.NewGuid();

                List<SmartParam> smartParams = new List<SmartParam>();
                string insCmd = "INSERT INTO dur_audit (audit_id, uniq_id, created_by, modified_by, event_type_id, event_data, ";
                insCmd += "event_text, dur_source, dur_action, causative_agent, override_text, create_timestamp_tz, modify_timestamp_tz) ";
                insCmd += "VALUES (@auditId, @uniqId, @createdBy, @modifiedBy, @eventTypeId, @eventData, ";
                insCmd += "@eventText, @durSource, @durAction, @causitiveAgent, @overrideText, @createTZ, @modifyTZ)";

                smartParams.Add(new SmartParam("@auditId", auditId));
                smartParams.Add(new SmartParam("@uniqId", uniqId));
                smartParams.Add(new SmartParam("@createdBy", Session.UserId));
                smartParams.Add(new SmartParam("@modifiedBy", Session.UserId));
                smartParams.Add(new SmartParam("@eventTypeId", 6));
                // event_data holds the allergy id. The reads compare it with CAST(uniq_id AS
                // VARCHAR(36)), so their join relies on the id being stored in that text form.
                smartParams.Add(new SmartParam("@eventData", uniqueId));
                // The reads return this text as WhoReviewed, and return the audit row's
                // create_timestamp as WhenReviewed.
                smartParams.Add(new SmartParam("@eventText", whoReviewed));
                smartParams.Add(new SmartParam("@durSource", 2));
                smartParams.Add(new SmartParam("@durAction", 1));
                smartParams.Add(new SmartParam("@causitiveAgent", "NA"));
                smartParams.Add(new SmartParam("@overrideText", "NA"));
                smartParams.Add(new SmartParam("@createTZ", serverTime.ReferenceId));
                smartParams.Add(new SmartParam("@modifyTZ", serverTime.ReferenceId));

                // audit_id is only repointed after the audit insert succeeds. A later review
                // overwrites it, so the reads show only the latest review of each allergy.
                if (dbClient.ExecuteNonQuery(insCmd, smartParams.ToArray()) > 0)
                {
                    List<SmartParam> smartParams2 = new List<SmartParam>
                                            {
                                               new SmartParam("@auditId", auditId),
                                               new SmartParam("@uniqId", uniqueId)
                                            };

                    string updtCmd = "UPDATE patient_allergy SET audit_id = @auditId WHERE uniq_id = @uniqId";
                    dbClient.ExecuteNonQuery(updtCmd, smartParams2.ToArray());
                }
            }
            return true;
        }
        /// <summary>
        /// Counts the provider's existing deletion reasons. The scalar result is held as a decimal
        /// and converted to int, so 3 rows give 3.
        /// </summary>
        private int GetSortOrderByProviderId(Guid providerId)
        {
            decimal sortOrder = 0;

            List<SmartParam> smartParams = new List<SmartParam>();
            smartParams.Add(new SmartParam("@provider_id", providerId));

            string sqlStmt = "SELECT COUNT(provider_id) as sort_order FROM allergy_delete_reason WHERE Provider_Id = @provider_id";

            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                sortOrder = dbClient.ExecuteScalar(sqlStmt, smartParams.ToArray());
            }
            return Convert.ToInt32(sortOrder);
        }
        #endregion
    }
}
