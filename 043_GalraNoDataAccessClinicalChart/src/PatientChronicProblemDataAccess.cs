/*
 * Fetches a patient's unresolved chronic problems from the problem_list_data_ template table,
 * joined to the diagnosis and ICD-9 master tables, and returns them keyed by UniqueId. Enterprise
 * and practice come from the session when one exists, and otherwise from the constructor values.
 * The query runs only after DatabaseSchemaValidator accepts the table and its listed columns. If
 * validation fails, the method traces the failure and returns an empty dictionary. Passing true
 * for enterpriseChart drops the practice filter, so the search covers every practice in the
 * enterprise.
 */
using GalraNo.Contract.ClinicalChart;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Data.Schema;
using GalraNo.iFX.Server.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace GalraNo.DataAccess.ClinicalChart
{
    [InProcServiceBehavior]
    public class PatientChronicProblemDataAccess : InProcServiceBase, IPatientChronicProblemDataAccess
    {
        #region fields

        /// <summary>
        /// Fallback values used only when no session is available. With the parameterless
        /// constructor they stay empty strings.
        /// </summary>
        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;

        #endregion fields

        #region constructors

        public PatientChronicProblemDataAccess()
        { }

        public PatientChronicProblemDataAccess(string enterpriseId, string practiceId)
        {
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }

        #endregion constructors

        #region methods

        [OperationBehavior(TransactionScopeRequired = false)]
        public Dictionary<Guid, PatientChronicProblem> Get(Guid personId, bool enterpriseChart)
        {

            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Fetching Patient Chronic Problems");
            IEnumerable<PatientChronicProblem> results;

            // The session values are copied into locals, so the fields keep their constructor
            // values between calls.
            var enterpriseId = m_enterpriseId;
            var practiceId = m_practiceId;
            if (Session != null)
            {
                enterpriseId = Session.EnterpriseId;
                practiceId = Session.PracticeId;
            }

            var parameters = new List<SmartParam>();
            // Only fixed text is added to the WHERE clause, and every value is passed as a
            // parameter. Each clause ends in a space so the next AND joins correctly.
            var whereClause = "p.enterprise_id = @enterpriseId ";
            parameters.Add(new SmartParam("@enterpriseId", enterpriseId));

            if (!enterpriseChart)
            {
                whereClause += "AND p.practice_id = @practiceId ";
                parameters.Add(new SmartParam("@practiceId", practiceId));
            }

            whereClause += "AND p.person_id = @personId ";
            parameters.Add(new SmartParam("@personId", personId));

            var resultsDictionary = new Dictionary<Guid, PatientChronicProblem>();
            // The same column array is both validated and selected. Adding a column here therefore
            // also requires the validator to find it in the table.
            var templateTableName = "problem_list_data_";
            var columns = new string[] {          
                "seq_no",
                "DiagnosisCode",
                "ProblemDescription"};
            var validator = new DatabaseSchemaValidator();

            if (validator.ValidateTableSchema(templateTableName, columns))
            {
                // Only problems that are not resolved (resolved null or '0') and that have a
                // diagnosis code are returned. Both master tables must mark the code as not
                // deleted. The rows are ordered newest first.
                var sql = string.Format(
                    @"select distinct {0}, icd.icd9cm_code_id, icd.[description], icd.risk_adjust_code_ind, p.create_timestamp from [{1}] p 
                        join diagnosis_code_mstr dcm on p.diagnosiscode = dcm.diagnosis_code_id 
                        join icd9cm_code_mstr icd ON dcm.icd9cm_code_id = icd.icd9cm_code_id 
                        WHERE {2}
                        and (p.resolved is null or p.resolved = '0') 
                        and p.diagnosiscode is not null 
                        and dcm.delete_ind = 'N' and icd.delete_ind = 'N' 
                        order by p.create_timestamp desc ",
                        string.Join(", ", columns),
                        templateTableName,
                        whereClause);

                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
                using (var sqlTable = new SmartDataTable(sql, client, parameters.ToArray()))
                {
                    results = new EntityHelper<PatientChronicProblem>(sqlTable);
                }

                
                // Distinct keeps the first row seen for each UniqueId, which is the newest by
                // create_timestamp. This means ToDictionary never sees a duplicate key, even when
                // the joins produce more than one row per problem.
                resultsDictionary = results.Distinct(new ChronicProblemComparer()).ToDictionary(p=>p.UniqueId);
            }
            else
            {
                Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Patient Chronic Problems data access - failed to validate problem_list_data_ template schema, patient chronic problems will not be available");
            }
            Logger.Trace("Thread " + Thread.CurrentThread.ManagedThreadId + " Patient Chronic Problems data access done");
            return resultsDictionary;
        }

        /// <summary>
        /// Two problems count as the same when their UniqueId values are equal, and the hash is
        /// taken from that field alone.
        /// </summary>
        private class ChronicProblemComparer : IEqualityComparer<PatientChronicProblem>
        {
            public bool Equals(PatientChronicProblem x, PatientChronicProblem y)
            {
                return x.UniqueId == y.UniqueId;
            }

            public int GetHashCode(PatientChronicProblem obj)
            {
                return obj.UniqueId.GetHashCode();
            }
        }

        #endregion methods
    }
}
