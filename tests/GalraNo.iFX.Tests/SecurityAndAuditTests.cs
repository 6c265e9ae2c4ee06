using System;
using System.Linq;
using GalraNo.Audit.Client;
using GalraNo.Contract.Audit.Common;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Security;
using Xunit;

namespace GalraNo.iFX.Tests
{
    public class SecurityAndAuditTests
    {
        [Fact]
        public void UserHasOnlyThePermissionsLoadedForHim()
        {
            var user = new User(7, "00001", "0001");
            Assert.False(user.HasPermission(PermissionType.View, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications));

            user.Permissions = new PermissionSet(new[]
            {
                new Permission(PermissionType.View, PermissionTokenType.Enterprise, (long)PermPos.ChartPatientMedications),
                new Permission(PermissionType.Add, PermissionTokenType.FEATURE, 891)
            });

            Assert.True(user.HasPermission(PermissionType.View, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications));
            Assert.False(user.HasPermission(PermissionType.Delete, PermissionTokenType.Enterprise, PermPos.ChartPatientMedications));
            Assert.True(user.OperationAllowed(891));
            Assert.False(user.OperationAllowed(70));
        }

        private class Record
        {
            public string PracticeId { get; set; }
            public string EncounterId { get; set; }
            public string Description { get; set; }
        }

        [Fact]
        public void DataTrailLeavesOutTheOmittedFieldsAndKeepsChanges()
        {
            var record = new Record { PracticeId = "0001", EncounterId = "E1", Description = "Penicillin" };

            var trail = record.ToDataTrail(OmitType.Encounter | OmitType.Practice);
            Assert.Equal(new[] { "Description=Penicillin" }, trail.Select(t => t.ToString()));
            Assert.Empty(record.ToDataTrail(OmitType.All));

            var changed = new Record { PracticeId = "0001", EncounterId = "E1", Description = "Latex" };
            Assert.Equal(new[] { "Description: Penicillin -> Latex" }, record.CompareTo(changed).ToDataTrail().Select(t => t.ToString()));
        }

        [Fact]
        public void SessionAuditRecordsGoToTheAuditTable()
        {
            HostingTests.NewDatabase();
            var sessionId = Guid.NewGuid().ToString();
            var personId = Guid.NewGuid();

            AuditLog.LoadAuditSettings(sessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
            Assert.Equal(AuditStatus.Valid, AuditLog.Status);
            AuditLog.Context[sessionId].Chart.ChartAccessed(personId, "Lane, Ada");
            AuditLog.RemoveContext(sessionId);

            Assert.False(AuditLog.Context.ContainsKey(sessionId));
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var details = db.ExecuteSmartValue("SELECT details FROM audit_log WHERE session_id = @session_id AND audit_group = @audit_group AND audit_event = @audit_event",
                    new SmartParam("@session_id", sessionId), new SmartParam("@audit_group", "Chart"), new SmartParam("@audit_event", "ChartAccessed"));
                Assert.Equal(personId + " | Lane, Ada", details.GetString());
            }
        }
    }
}
