namespace GalraNo.Audit.Client
{
    using System;
    using System.Collections.Generic;
    using GalraNo.Core;
    using GalraNo.Core.Logging;
    using GalraNo.Data;

    /// <summary>
    /// The audit context of each open session, keyed by session id.
    /// </summary>
    public static class AuditLog
    {
        private static readonly Dictionary<string, AuditContext> _contexts = new Dictionary<string, AuditContext>();

        public static AuditStatus Status { get; private set; }

        public static IDictionary<string, AuditContext> Context
        {
            get { return _contexts; }
        }

        /// <summary>
        /// Sets up the session's context to write to the audit table of this database, and sets
        /// Status to whether that table answers.
        /// </summary>
        public static void LoadAuditSettings(string sessionId, DatabaseDriver driver, string connectionString)
        {
            try
            {
                using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, driver, connectionString))
                {
                    client.ExecuteScalar("SELECT COUNT(*) FROM audit_log WHERE session_id = @session_id", new SmartParam("@session_id", sessionId));
                }
                Status = AuditStatus.Valid;
            }
            catch (Exception ex)
            {
                Logger.Error("Audit settings not loaded: " + ex.Message);
                Status = AuditStatus.Invalid;
            }

            lock (_contexts)
            {
                _contexts[sessionId] = new AuditContext(sessionId, driver, connectionString);
            }
        }

        public static void RemoveContext(string sessionId)
        {
            lock (_contexts)
            {
                _contexts.Remove(sessionId);
            }
        }
    }
}
