using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using GalraNo.Contract.PatientProblems;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.PatientProblems
{
    /// <summary>
    /// The patient's problem list (patient_problems), for the user, enterprise and practice given.
    /// </summary>
    [InProcServiceBehavior]
    public partial class PatientProblemsDataAccess : InProcServiceBase
    {
        private const string SqlProblemList = "SELECT id, person_id, description, date_resolved, created_by, modified_by, resolved_by " +
                                              " FROM patient_problems WHERE person_id = @personId AND enterprise_id = @enterpriseId " +
                                              " AND practice_id = @practiceId AND (delete_ind IS NULL OR delete_ind <> 'Y')";

        private readonly int m_userId;
        private readonly string m_enterpriseId;
        private readonly string m_practiceId;

        public PatientProblemsDataAccess(int userId, string enterpriseId, string practiceId)
        {
            m_userId = userId;
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<PatientProblemRecord> GetPatientProblemList(Guid personId)
        {
            var records = new List<PatientProblemRecord>();
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(SqlProblemList, client,
                new SmartParam("@personId", personId, ParameterDirection.Input),
                new SmartParam("@enterpriseId", m_enterpriseId, ParameterDirection.Input),
                new SmartParam("@practiceId", m_practiceId, ParameterDirection.Input)))
            {
                foreach (SmartRow row in table)
                {
                    records.Add(new PatientProblemRecord
                    {
                        Id = row["id"].GetSysGuid(),
                        PersonId = row["person_id"].GetSysGuid(),
                        Description = row["description"].GetString(),
                        DateResolved = row["date_resolved"].GetString(),
                        CreatedBy = row["created_by"].GetInt32Safe(),
                        ModifiedBy = row["modified_by"].GetInt32Safe(),
                        ResolvedBy = row["resolved_by"].IsNull ? (int?)null : row["resolved_by"].GetInt32Safe()
                    });
                }
            }
            return records;
        }
    }
}
