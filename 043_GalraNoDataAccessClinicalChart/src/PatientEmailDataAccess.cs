using GalraNo.Contract.ClinicalChart;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace GalraNo.DataAccess.ClinicalChart
{
    /// <summary>
    /// The patient's emails (patient_email), one per encounter, scoped to the session's practice unless the
    /// chart is enterprise-wide.
    /// </summary>
    [InProcServiceBehavior]
    public class PatientEmailDataAccess : InProcServiceBase, IPatientEmailGet
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public Dictionary<Guid, PatientEmail> Get(Guid personId, bool enterpriseChart)
        {
            var result = new Dictionary<Guid, PatientEmail>();
            string practiceId = Session == null ? null : Session.PracticeId;
            var sql = "SELECT DISTINCT enc_id FROM patient_email WHERE person_id = @personId";
            if (!enterpriseChart && practiceId != null)
                sql += " AND practice_id = @practiceId";

            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(sql, client,
                new SmartParam("@personId", personId, ParameterDirection.Input),
                new SmartParam("@practiceId", practiceId, ParameterDirection.Input)))
            {
                foreach (SmartRow row in table)
                    result[row["enc_id"].GetSysGuid()] = new PatientEmail();
            }
            return result;
        }
    }
}
