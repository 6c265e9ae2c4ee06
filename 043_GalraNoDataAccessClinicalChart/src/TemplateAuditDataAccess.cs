/*
 * Reads a person's template audit rows, joined with their encounters and templates, and returns
 * them as TemplateAudit entities in a dictionary. Get takes the enterprise and practice ids from
 * the session when there is one, and otherwise from the constructor. It adds a practice filter
 * unless the enterprise chart is wanted, then opens a database client for GetTemplateAudit. That
 * method builds the SQL, fills any blank display name from the template name through
 * FormatTemplateName, and maps the rows. GetTemplateAudit extends the parameter list Get created
 * before the query runs.
 */
using System;
using System.Collections.Generic;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Contract.ClinicalChart;
using GalraNo.iFX.Server.Core;
using GalraNo.Data;
using GalraNo.Core;
using GalraNo.iFX.Core;
using System.Linq;
using GalraNo.iFX.Data.Entity;
using System.Text;

namespace GalraNo.DataAccess.ClinicalChart
{
    [InProcServiceBehavior]
    public class TemplateAuditDataAccess : InProcServiceBase, ITemplateAuditGet
    {
        /// <summary>
        /// Enterprise and practice ids used by Get; the two-argument constructor sets them, and Get
        /// replaces them with the session's values whenever Session is not null.
        /// </summary>
        private string m_enterpriseId = string.Empty;
        private string m_practiceId = string.Empty;

        public TemplateAuditDataAccess()
        {

        }

        public TemplateAuditDataAccess(string enterpriseId, string practiceId):this()
        {
            m_enterpriseId = enterpriseId;
            m_practiceId = practiceId;
        }
        /// <summary>
        /// Runs without a WCF transaction scope. Keys come from Guid.NewGuid(), one per row, so
        /// they are unique but identify no record and change on each call.
        /// </summary>
        [System.ServiceModel.OperationBehavior(TransactionScopeRequired = false)]
        public Dictionary<Guid, TemplateAudit> Get(Guid personId, bool enterpriseChart)
        {
            // Session values win over constructor values, so the constructor ids matter only when
            // Session is null.
            if (Session != null)
            {
                m_enterpriseId = Session.EnterpriseId;
                m_practiceId = Session.PracticeId;
            }

            List<SmartParam> parameters = new List<SmartParam>();
            string addlSql = "";

            // When enterpriseChart is false, the query is limited to the practice; when it is
            // true, only the enterprise filter applies.
            if (!enterpriseChart)
            {
                addlSql += "AND ta.practice_id = @practiceId ";
                parameters.Add(new SmartParam("@practiceId", m_practiceId));
            }

            using (var dbClient = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return GetTemplateAudit(dbClient, m_enterpriseId, personId, addlSql, parameters).ToDictionary(ta => Guid.NewGuid());
            }
        }

        private IEnumerable<TemplateAudit> GetTemplateAudit(DatabaseClient dbClient, string enterpriseId, Guid personId, string whereClause, List<SmartParam> parameters)
        {
            string nolock = "";
            // The NOLOCK hint is SQL Server syntax, so other database types get no hint.
            if (dbClient.DBType == DatabaseType.SqlServer)
            {
                nolock = " WITH (NOLOCK) ";
            }
            string caseSelect = "";
            // With SQL Server the FROM list becomes templates T WITH (NOLOCK), template_audit ta
            // WITH (NOLOCK), patient_encounter p WITH (NOLOCK) left outer join patient_case C; the
            // left join keeps encounters that have no case, leaving casemgt_case_id null.
            string tableName = nolock + ", patient_encounter p " + nolock;
            string join = "ta.enc_id = p.enc_id AND ";
            tableName += " left outer join patient_case C ON p.casemgt_case_id = C.casemgt_case_id ";
            caseSelect = ", C.casemgt_case_id ";
            // Appended to the caller's list, after @practiceId when that was added, so the list
            // Get passed in grows here.
            parameters.Add(new SmartParam("@enterpriseId", enterpriseId));
            string commandText = "";
            // Format slots: {0} adds the case column, {1} and {2} complete the FROM list, {3} adds
            // the encounter join, {4} the practice filter and {5} the person id, written into the
            // text in quotes rather than as a parameter. Only medical_records and
            // group_med_records audits on templates with no source_template are kept.
            commandText = string.Format(@"SELECT ta.enterprise_id, ta.practice_id, p.enc_timestamp, p.enc_timestamp_tz, ta.enc_id, ta.group_enc_id, T.template_name, T.template_id, T.template_type, T.perm_pos, T.template_display_name {0}" +
                @"FROM templates T {1},  template_audit ta {2}" +
                @"WHERE {3} ta.enterprise_id = @enterpriseId {4}" +
                @"AND ta.person_id = '{5}' AND T.template_id = ta.template_id AND " +
                @"(ta.template_type = 'medical_records' OR ta.template_type = 'group_med_records') AND T.source_template is NULL ",
                 caseSelect, nolock, tableName, join, whereClause, personId);

            using (SmartDataTable dt = new SmartDataTable(commandText, dbClient, parameters.ToArray()))
            {
                foreach (SmartRow row in dt)
                {
                    // Blank display names are filled in on the row before mapping, so the entities
                    // carry the formatted template name instead.
                    if (String.IsNullOrWhiteSpace(row["template_display_name"].ToString()))
                    {
                        row["template_display_name"] = FormatTemplateName(row["template_name"].ToString());
                    }
                }

                return new EntityHelper<TemplateAudit>(dt);
            }
        }

        /// <summary>
        /// Turns an underscore name into spaced words with each word's first letter upper-cased:
        /// "annual_exam_v2" gives "Annual Exam V2". Only first letters change and the rest keep
        /// their case; an empty name gives an empty string.
        /// </summary>
        private string FormatTemplateName(string strName)
        {
            // Trimming happens before the conversion, so underscores at either end still become
            // spaces: "_x" gives " X".
            strName = strName.Trim();
            int len = strName.Length;

            StringBuilder newName = new StringBuilder();
            bool bFirstLetter = true;
            for (int i = 0; i < len; i++)
            {
                // Each underscore becomes one space, so "a__b" gives "A  B" with two spaces.
                if (strName[i] == '_')
                {
                    newName.Append(' ');
                    bFirstLetter = true;
                }
                else if (bFirstLetter == true)
                {
                    // ToUpper follows the current culture.
                    newName.Append(strName[i].ToString().ToUpper());
                    bFirstLetter = false;
                }
                else
                {
                    newName.Append(strName[i]);
                }
            }

            return newName.ToString();
        }
    }
}
