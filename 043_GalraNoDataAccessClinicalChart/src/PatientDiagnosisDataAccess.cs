/*
 * Reads, inserts, updates and deletes rows of the patient_diagnosis table for a patient's chart.
 * Each public operation opens its own DatabaseClient on the main connection when the transaction
 * id is Guid.Empty. Otherwise it reuses the client that SmartTransactionManager holds for that id.
 * It then hands off to a private overload that builds parameterized SQL. Both reads go through
 * GetDiagnosis, which joins the status, severity and icd9cm master tables and maps each row to a
 * PatientDiagnosis. Writes stamp the session user, the database server's time and the session time
 * zone onto the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Cache;

using GalraNo.iFX.Data.Entity;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.iFX.Server.Core;

using GalraNo.Contract.ClinicalChart;
using System.ServiceModel;
using StructureMap;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// Enterprise and practice ids live in fields so Get can be scoped without a Session when the
    /// two-argument constructor is used; a present Session overrides them.
    /// </summary>
    [InProcServiceBehavior]
    public class PatientDiagnosisDataAccess : InProcServiceBase, IPatientDiagnosisDataAccess
    {
        private string         m_enterpriseId = string.Empty;
        private string         m_practiceId   = string.Empty;

        /// <summary>
        /// StructureMap builds the service through this constructor, which leaves both ids empty,
        /// so Get then depends on the Session to supply them.
        /// </summary>
        [DefaultConstructor]
        public PatientDiagnosisDataAccess()
        {
            
        }
        
        /// <summary>
        /// Supplies the enterprise and practice scope directly, for callers that have no Session;
        /// Get still replaces these values whenever a Session exists.
        /// </summary>
        public PatientDiagnosisDataAccess(string enterpriseId, string practiceId)
        {
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientDiagnosis> Get(Guid personId)
        {
            // Session values are written back into the fields, so they also remain as the scope
            // for later calls on this instance.
            if ( this.Session != null)
            { 
                m_enterpriseId = this.Session.EnterpriseId;
                m_practiceId = this.Session.PracticeId;
            }
            List<SmartParam> sqlParams = new List<SmartParam>();
            String whereClause = @"pd.enterprise_id = @enterpriseId";
            sqlParams.Add(new SmartParam("@enterpriseId" , m_enterpriseId, ParameterDirection.Input));

            PersonRules      rules     = new PersonRules();
            // When the person's chart is enterprise-wide, no practice filter is added, so
            // diagnoses recorded under every practice of the enterprise are returned.
            Boolean          entChart  = rules.IsEnterpriseChart(m_enterpriseId, personId);
            if (!entChart)
            {
                whereClause += " AND pd.practice_id = @practiceId";
                sqlParams.Add(new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input));
            }

            whereClause += " AND pd.person_id = @personId ";
            sqlParams.Add(new SmartParam("@personId", personId, ParameterDirection.Input));


            // The query runs inside this block while the client is open; the client is disposed
            // when Get returns.
            using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return  GetDiagnosis(dbClient, whereClause, sqlParams);
            };
        }

        /// <summary>
        /// Looks up one diagnosis by uniq_id. SingleOrDefault gives null when no row matches and
        /// throws when more than one row matches.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PatientDiagnosis GetByUniqueId(Guid patientDiagnosisIds, Guid smartTransactionId)
        {
            List<SmartParam> sqlParams = new List<SmartParam>() { new SmartParam("@pdId", patientDiagnosisIds) };  
            
            // Guid.Empty means no smart transaction, so a short-lived client is opened and
            // disposed around the read.
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    return GetDiagnosis(dbClient, " pd.uniq_id = @pdId", sqlParams).SingleOrDefault();
            }

            // The transaction's client is owned by SmartTransactionManager and is not disposed
            // here, so the transaction can carry on after this read.
            return GetDiagnosis(SmartTransactionManager.GetDatabaseClient(smartTransactionId),
                            " pd.uniq_id = @pdId", 
                            sqlParams).SingleOrDefault();
        }

        /// <summary>
        /// The caller's whereClause is appended after "AND", so it must be a non-empty condition
        /// using the pd alias or a joined alias, and every placeholder in it needs a matching entry
        /// in parameters. Status and severity are left joins, so a missing master row yields null
        /// descriptions. The icd9cm table is joined through the WHERE clause, so a diagnosis whose
        /// icd9cm_code_id has no master row is not returned. Rows come back ordered by dx_priority,
        /// then by creation time.
        /// </summary>
        private IEnumerable<PatientDiagnosis> GetDiagnosis(DatabaseClient dbClient, String whereClause, List<SmartParam> parameters)
        {
            String         nolock = "";
            // The table hint is SQL Server syntax, so other database types get an empty string. On
            // SQL Server the reads do not wait on shared locks.
            if (dbClient.DBType == DatabaseType.SqlServer)
                nolock = " WITH (NOLOCK) ";
                    String sql = "SELECT pd.enterprise_id, pd.practice_id, pd.person_id, pd.uniq_id, pd.enc_id, pd.provider_id, pd.location_id, " +
                                 "       pd.status_id, dsm.description AS status_description, pd.severity_id, sm.description AS severity_description,  " +
                                 "       pd.diagnosis_code_id, pd.icd9cm_code_id, icd9cm.description icd9cm_description, pd.description, icd9cm.risk_adjust_code_ind, " +
                                 "       pd.date_onset_sympt, pd.date_diagnosed, pd.date_resolved, pd.note, pd.dx_priority, pd.encounter_dx_priority, pd.source_product_id, " +
                                 "       pd.created_by, pd.modified_by, pd.create_timestamp, pd.modify_timestamp, pd.create_timestamp_tz, pd.modify_timestamp_tz, pd.row_timestamp, chronic_ind " +                                                                                                                                            
                                 "FROM   patient_diagnosis pd " + nolock +
                                 "LEFT OUTER JOIN diagnosis_status_mstr dsm " + nolock + " ON pd.status_id      = dsm.status_id " +
                                 "LEFT OUTER JOIN diagnosis_severity_mstr sm " + nolock + " ON pd.severity_id    = sm.severity_id " +
                                 ",  icd9cm_code_mstr   icd9cm " + nolock +
                                 " WHERE  pd.icd9cm_code_id = icd9cm.icd9cm_code_id " +
                                 "  AND  " + whereClause +
                                 " ORDER BY pd.dx_priority, pd.create_timestamp ";

            // The SmartDataTable is disposed as soon as the EntityHelper has been built from it.
            using (SmartDataTable sdt = new SmartDataTable(sql, dbClient, parameters.ToArray()))
                return new EntityHelper<PatientDiagnosis>(sdt);
        }
        
        /// <summary>
        /// With Guid.Empty a client is opened and disposed just for this update; otherwise the
        /// statement runs on the client of the given smart transaction and is not disposed here.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void Update(PatientDiagnosis diagnosis, Guid smartTransactionId)
        {
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    Update(dbClient, diagnosis);

                return;
            }
            Update(SmartTransactionManager.GetDatabaseClient(smartTransactionId), diagnosis);
        }
        
        /// <summary>
        /// Overwrites the editable columns of the row whose uniq_id matches diagnosis.UniqueId.
        /// Enterprise, practice, person, encounter, code ids, description and the created fields
        /// keep their stored values. If no row matches, nothing changes.
        /// </summary>
        private void Update(DatabaseClient dbClient, PatientDiagnosis diagnosis)
        {
            // The timestamp is taken from the database server's clock and paired with the
            // session's time zone. ServerTime and ReferenceId become modify_timestamp and
            // modify_timestamp_tz.
            ServerDateTime timestamp = new ServerDateTime(dbClient.TimeZoneDbHelper,
                                                          dbClient.TimeZoneDbHelper.ServerNow,
                                                          this.Session.TimeZone);

            List<SmartParam> sqlParams = new List<SmartParam>();

            // The code library id comes from the cached practice preferences of the session's
            // practice; SingleOrDefault throws if that practice appears more than once in the
            // cache.
            Guid codeLibId = PreferenceCache.Groups.Practice.Where(p => p.PracticeId == this.Session.PracticeId).SingleOrDefault().Preference<Guid>(PracticePreferenceKey.InternalCodeLibraryId);

            String sql = "UPDATE patient_diagnosis SET ";
            
            sql                     += "diagnosis_code_lib_id=@codeLibId, ";
            sql += "date_onset_sympt=@dateOnsetSympt, date_diagnosed=@dateDiagnosed, note=@note, status_id=@statusId, severity_id=@severityId, ";
            sql += "location_id=@locationId, provider_id=@providerId, ";
            sql += "dx_priority=@dxPriority, date_resolved=@dateResolved, ";
            sql += "modified_by=@modifiedBy, modify_timestamp=@modifyTimestamp, modify_timestamp_tz=@modifyTimeZone, chronic_ind=@chronicInd ";
            sql += "WHERE uniq_id = @uniqId";

            sqlParams.Add(new SmartParam("@codeLibId", codeLibId, ParameterDirection.Input));

            // Dates are stored as yyyyMMdd strings: a four-digit year, then a two-digit month and
            // a two-digit day. DateTime.MinValue stands for "no date" and is sent as an empty
            // string.
            sqlParams.Add(new SmartParam("@dateOnsetSympt", diagnosis.DateOnsetSympt == DateTime.MinValue ? "" : 
                                                            diagnosis.DateOnsetSympt.ToString("yyyyMMdd"), ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@dateDiagnosed",  diagnosis.DateDiagnosed  == DateTime.MinValue ? "" : 
                                                            diagnosis.DateDiagnosed.ToString("yyyyMMdd"),  ParameterDirection.Input));
            // A null note is sent as an empty string here, while Add passes Note as is, typed as
            // NVARCHAR.
            sqlParams.Add(new SmartParam("@note",           diagnosis.Note           ?? "",                ParameterDirection.Input));

            sqlParams.Add(new SmartParam("@statusId",       diagnosis.StatusId,      ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@severityId",     diagnosis.SeverityId,    ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@chronicInd",     diagnosis.ChronicInd,    ParameterDirection.Input));

            sqlParams.Add(new SmartParam("@locationId",     diagnosis.LocationId,    ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@providerId",     diagnosis.ProviderId,    ParameterDirection.Input));

            sqlParams.Add(new SmartParam("@dxPriority",     diagnosis.DxPriority,    ParameterDirection.Input));

            sqlParams.Add(new SmartParam("@dateResolved",   diagnosis.DateResolved == DateTime.MinValue ? "" : 
                                                            diagnosis.DateResolved.ToString("yyyyMMdd"),   ParameterDirection.Input));
            // The modifier and modify time come from the session and the server clock, not from
            // the entity, so values the caller set on those properties are ignored.
            sqlParams.Add(new SmartParam("@modifiedBy",     this.Session.UserId,      ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@modifyTimestamp",timestamp.ServerTime,     ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@modifyTimeZone", timestamp.ReferenceId,    ParameterDirection.Input));
            // uniq_id is the only row selector; enterprise and practice are not part of the WHERE
            // clause.
            sqlParams.Add(new SmartParam("@uniqId",         diagnosis.UniqueId,       ParameterDirection.Input));

            dbClient.ExecuteNonQuery(sql, sqlParams.ToArray());
        }

        /// <summary>
        /// With Guid.Empty a client is opened and disposed just for this insert; otherwise the
        /// insert joins the given smart transaction and that client stays open.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void Add(PatientDiagnosis diagnosis, Guid smartTransactionId)
        {
            if (smartTransactionId == Guid.Empty)
            {
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    Add(dbClient, diagnosis);

                return;
            }
            Add(SmartTransactionManager.GetDatabaseClient(smartTransactionId), diagnosis);
        }
        
        /// <summary>
        /// Fills the scope and audit properties on the passed entity before inserting, so after the
        /// call the caller's object holds the stored practice, enterprise, creator and timestamps.
        /// Practice and enterprise always come from the Session, replacing any values on the
        /// entity. UniqueId is not generated here and must already be set.
        /// </summary>
        private void Add(DatabaseClient dbClient, PatientDiagnosis diagnosis)
        {
            ServerDateTime timestamp = new ServerDateTime(dbClient.TimeZoneDbHelper,
                                                          dbClient.TimeZoneDbHelper.ServerNow,
                                                          this.Session.TimeZone);

            List<SmartParam> sqlParams = new List<SmartParam>();

            Guid codeLibId = PreferenceCache.Groups.Practice.Where(p => p.PracticeId == this.Session.PracticeId).SingleOrDefault().Preference<Guid>(PracticePreferenceKey.InternalCodeLibraryId);

            diagnosis.PersonId          = diagnosis.PersonId;
            diagnosis.PracticeId        = this.Session.PracticeId;
            diagnosis.EnterpriseId      = this.Session.EnterpriseId;
            diagnosis.LocationId        = diagnosis.LocationId;
            diagnosis.ProviderId        = diagnosis.ProviderId;
            diagnosis.CreatedBy         = this.Session.UserId;
            // The modify fields copy the create fields, so a new row starts with identical create
            // and modify stamps.
            diagnosis.CreateTimestamp   = timestamp.ServerTime;
            diagnosis.CreateTimestampTz = timestamp.ReferenceId;                        
            diagnosis.ModifyTimestamp   = diagnosis.CreateTimestamp;
            diagnosis.ModifiedBy        = this.Session.UserId;
            diagnosis.ModifyTimestampTz = timestamp.ReferenceId;

            String sql  = "INSERT INTO patient_diagnosis (";
            sql        += "uniq_id, enterprise_id, practice_id, person_id, enc_id, diagnosis_code_id, icd9cm_code_id, diagnosis_code_lib_id, ";
            sql += "description, date_onset_sympt, date_diagnosed, date_resolved, location_id, provider_id, ";
            sql += "note, status_id, severity_id, dx_priority, created_by, create_timestamp, modified_by, ";
            sql += "modify_timestamp, source_product_id, create_timestamp_tz, modify_timestamp_tz, encounter_dx_priority, chronic_ind) ";
            // Each placeholder here needs a SmartParam with the same name below.
            sql += "VALUES (@uniqId, @enterpriseId, @practiceId, @personId, @encounterId, @diagnosisCodeId, @icd9cmCodeId, @codeLibId, ";
            sql += "@userDescription, @dateOnsetSympt, @dateDiagnosed, @dateResolved, @locationId, @providerId, ";
            sql += "@note, @statusId, @severityId, @dxPriority, @createdBy, @createTimestamp, @modifiedBy, ";
            sql += "@modifyTimestamp, @sourceProductId, @createTimeZone, @modifyTimeZone, @encounterDxPriority, @chronicInd)";

            sqlParams.Add(new SmartParam("@uniqId",           diagnosis.UniqueId,         ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@enterpriseId",     diagnosis.EnterpriseId,     ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@practiceId",       diagnosis.PracticeId,       ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@personId",         diagnosis.PersonId,         ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@encounterId",      diagnosis.EncounterId,      ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@diagnosisCodeId",  diagnosis.DiagnosisCodeId,  ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@icd9cmCodeId",     diagnosis.IcdCodeId,        ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@codeLibId",        codeLibId,                  ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@chronicInd",       diagnosis.ChronicInd,       ParameterDirection.Input));
            // Free-text values are typed NVARCHAR so that Unicode characters are kept. The
            // priority columns are typed as int further down.
            sqlParams.Add(new SmartParam("@userDescription",  diagnosis.UserDescription,  DBCommand.DbDataTypes.DBNVARCHAR, ParameterDirection.Input));
            
            // A DateTime.MinValue date is sent as an empty string, the same convention Update
            // uses, so the stored value means "no date".
            sqlParams.Add(new SmartParam("@dateOnsetSympt",   diagnosis.DateOnsetSympt == DateTime.MinValue ? "" : diagnosis.DateOnsetSympt.ToString("yyyyMMdd"), ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@dateDiagnosed",    diagnosis.DateDiagnosed  == DateTime.MinValue ? "" : diagnosis.DateDiagnosed.ToString("yyyyMMdd"),  ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@dateResolved",     diagnosis.DateResolved   == DateTime.MinValue ? "" : diagnosis.DateResolved.ToString("yyyyMMdd"),   ParameterDirection.Input));          
            
            sqlParams.Add(new SmartParam("@locationId",       diagnosis.LocationId,       ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@providerId",       diagnosis.ProviderId,       ParameterDirection.Input));
            
            sqlParams.Add(new SmartParam("@note",             diagnosis.Note,             DBCommand.DbDataTypes.DBNVARCHAR, ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@statusId",         diagnosis.StatusId,         ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@severityId",       diagnosis.SeverityId,       ParameterDirection.Input));
            // dx_priority is the first key of the ORDER BY in GetDiagnosis, so this value sets
            // where the diagnosis appears in the list that Get returns.
            sqlParams.Add(new SmartParam("@dxPriority",       diagnosis.DxPriority,       DBCommand.DbDataTypes.DBINT,    ParameterDirection.Input));            
            
            sqlParams.Add(new SmartParam("@createdBy",        diagnosis.CreatedBy,         ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@createTimestamp",  diagnosis.CreateTimestamp,   ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@modifiedBy",       diagnosis.ModifiedBy,        ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@modifyTimestamp",  diagnosis.ModifyTimestamp,   ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@sourceProductId",  diagnosis.SourceProductId,   DBCommand.DbDataTypes.DBNVARCHAR, ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@createTimeZone",   diagnosis.CreateTimestampTz, ParameterDirection.Input));
            sqlParams.Add(new SmartParam("@modifyTimeZone",   diagnosis.ModifyTimestampTz, ParameterDirection.Input));            
            sqlParams.Add(new SmartParam("@encounterDxPriority", diagnosis.EncounterDxPriority, DBCommand.DbDataTypes.DBINT, ParameterDirection.Input));

            dbClient.ExecuteNonQuery(sql, sqlParams.ToArray());
        }

        /// <summary>
        /// Removes the row by uniq_id alone. A uniq_id that matches nothing leaves the table
        /// unchanged.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void Delete(Guid personId, Guid patientDiagnosisId, Guid smartTransactionId)
        {
            List<SmartParam> sqlParams = new List<SmartParam>();

            sqlParams.Add(new SmartParam("@uniqId", patientDiagnosisId, ParameterDirection.Input));

            if (smartTransactionId == Guid.Empty)
            {
                // The client here lives only for this one statement, so the delete commits on its
                // own.
                using (DatabaseClient dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                    dbClient.ExecuteNonQuery(@"DELETE FROM patient_diagnosis WHERE uniq_id = @uniqId", sqlParams.ToArray());
                
                return;
            }

            // The client belongs to SmartTransactionManager and is left open, so the delete stays
            // part of that transaction.
            DatabaseClient trnClient = SmartTransactionManager.GetDatabaseClient(smartTransactionId);
            trnClient.ExecuteNonQuery(@"DELETE FROM patient_diagnosis WHERE uniq_id = @uniqId", sqlParams.ToArray());                   
        }
    }
}
