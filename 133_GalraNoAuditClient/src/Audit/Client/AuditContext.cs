namespace GalraNo.Audit.Client
{
    using System;
    using System.Linq;
    using GalraNo.Core;
    using GalraNo.Data;

    /// <summary>
    /// Writes the audit records of one session to the audit_log table.
    /// </summary>
    public class AuditContext
    {
        private readonly DatabaseDriver _driver;
        private readonly string _connectionString;

        internal AuditContext(string sessionId, DatabaseDriver driver, string connectionString)
        {
            SessionId = sessionId;
            _driver = driver;
            _connectionString = connectionString;
            ApplicationAccess = new AuditApplicationAccess(this);
            Chart = new AuditChart(this);
            ChartSummary = new AuditChartSummary(this);
            Order = new AuditOrder(this);
            Paq = new AuditPaq(this);
            Person = new AuditPerson(this);
            SystemAudit = new AuditSystemAudit(this);
        }

        public string SessionId { get; private set; }

        public AuditApplicationAccess ApplicationAccess { get; private set; }

        public AuditChart Chart { get; private set; }

        public AuditChartSummary ChartSummary { get; private set; }

        public AuditOrder Order { get; private set; }

        public AuditPaq Paq { get; private set; }

        public AuditPerson Person { get; private set; }

        public AuditSystemAudit SystemAudit { get; private set; }

        /// <summary>
        /// One record: the area, the event and its details (a data trail's fields one by one).
        /// </summary>
        internal void Write(string group, string name, object[] details)
        {
            var text = string.Join(" | ", details.SelectMany(d => d is Array ? ((Array)d).Cast<object>() : new[] { d }).Select(d => Convert.ToString(d)).ToArray());
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, _driver, _connectionString))
            {
                client.ExecuteNonQuery("INSERT INTO audit_log (session_id, audit_group, audit_event, details, create_timestamp) VALUES (@session_id, @audit_group, @audit_event, @details, @create_timestamp)",
                    new SmartParam("@session_id", SessionId),
                    new SmartParam("@audit_group", group),
                    new SmartParam("@audit_event", name),
                    new SmartParam("@details", text),
                    new SmartParam("@create_timestamp", DateTime.Now));
            }
        }
    }
}
