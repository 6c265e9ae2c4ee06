/*
 * Lists a patient's non-deleted equipment reports with each report type's description, keyed by
 * UniqId. Get copies the session's enterprise and practice into the instance fields when a session
 * exists. It then opens a DatabaseClient and hands it to GetEquipmentReports, which builds the SQL
 * from those fields. Passing true for enterpriseChart drops the practice filter.
 */
using GalraNo.Contract.ClinicalChart;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data.Entity;
using GalraNo.iFX.Server.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace GalraNo.DataAccess.ClinicalChart
{
    [InProcServiceBehavior]
    public class PatientEquipmentReportDataAccess : InProcServiceBase, IPatientEquipmentReportGet
    {
        #region fields

        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;

        #endregion fields

        #region constructors

        public PatientEquipmentReportDataAccess()
        {
        }

        public PatientEquipmentReportDataAccess(string enterpriseId, string practiceId)
        {
            this.m_enterpriseId = enterpriseId;
            this.m_practiceId = practiceId;
        }

        #endregion constructors

        #region methods

        [OperationBehavior(TransactionScopeRequired = false)]
        public Dictionary<Guid, PatientEquipmentReport> Get(Guid personId, bool enterpriseChart)
        {
            // These writes replace the constructor values on the instance itself, so later calls
            // on the same object keep using the session's ids.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                // The dictionary is built while the client is still open. ToDictionary throws if
                // two reports share a UniqId.
                return GetEquipmentReports(client, personId, enterpriseChart).ToDictionary(report => report.UniqId);
            }
        }

        private IEnumerable<PatientEquipmentReport> GetEquipmentReports(DatabaseClient dbClient, Guid personId, bool enterpriseChart)
        {
            // The NOLOCK table hint is added only on SQL Server. Other database types get plain
            // table references.
            var withNolock = "";
            if (dbClient.DBType == DatabaseType.SqlServer)
            {
                withNolock = " WITH (NOLOCK) ";
            }

            var parameters = new List<SmartParam>();

            // The outer join keeps reports whose number has no matching type row, leaving their
            // description null.
            var whereFromClause = @"SELECT peq.uniq_id, peq.create_timestamp, ert.equip_report_description, peq.test_status FROM Patient_Equip_Rpt peq " + withNolock + @"LEFT OUTER JOIN Equip_Report_Types ert " + 
                withNolock + @"ON ert.equip_report_num = peq.equip_report_num ";

            var whereClause = "WHERE peq.enterprise_id = @enterpriseId ";
            parameters.Add(new SmartParam("@enterpriseId", m_enterpriseId));

            if (!enterpriseChart)
            {
                whereClause += "AND peq.practice_id = @practiceId ";
                parameters.Add(new SmartParam("@practiceId", m_practiceId));
            }

            whereClause += "AND peq.person_id = @personId ";
            parameters.Add(new SmartParam("@personId", personId));

            // The delete flag is compared in both upper and lower case.
            whereClause += "AND (peq.delete_ind <> 'Y' AND peq.delete_ind <> 'y') ";

            var sql = whereFromClause + whereClause;

            using (var sqlTable = new SmartDataTable(sql, dbClient, parameters.ToArray()))
            {
                IEnumerable<PatientEquipmentReport> entities = new EntityHelper<PatientEquipmentReport>(sqlTable);
                return entities;
            }
        }
        #endregion methods
    }
}
