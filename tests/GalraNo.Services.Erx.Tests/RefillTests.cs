using System;
using System.Linq;
using GalraNo.Contract.Api.ErxRefills;
using GalraNo.Contract.ErxRefills;
using GalraNo.Manager.Api.ErxRefills;
using Xunit;

namespace GalraNo.Services.Erx.Tests
{
    public class RefillTests
    {
        public RefillTests()
        {
            ErxHost.NewDatabase();
        }

        [Fact]
        public void PendingRefillRequestsAreListedForTheProvider()
        {
            Guid requestId = ErxHost.NewRefillRequest();
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());

            Assert.Equal(1, manager.GetPendingRefillsCount(ErxHost.PersonId));
            var refill = manager.GetPendingRefills(ErxHost.PersonId).Single();
            Assert.Equal(requestId, refill.RequestId);
            Assert.Equal("Lisinopril 10 mg tablet", refill.MedicationName);
            Assert.Equal("Main Street Pharmacy", manager.GetDetailedRefillRequest(ErxHost.PersonId, requestId).PharmacyName);

            ErxHost.Hosted<IApiErxRefillManager>("net.tcp://localhost:8880/GalraNo/ApiErxRefillManager", hosted =>
                Assert.NotEqual(Guid.Empty, hosted.GetWorkFlowTaskId(requestId)));
        }

        [Fact]
        public void ApprovedRefillRenewsTheMedicationAndQueuesTheResponse()
        {
            Guid requestId = ErxHost.NewRefillRequest();
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());

            var result = manager.Approve(new ApprovedRefillRequest { PersonId = ErxHost.PersonId, RequestId = requestId, Refills = 3, Note = "ok" });

            Assert.True(result.Succeeded, string.Join("; ", result.Errors ?? new string[0]));
            Assert.Equal(2, ErxHost.Scalar("SELECT count(*) FROM patient_medication WHERE ndc_id = @p0", ErxHost.Ndc).GetInt32Safe());
            string response = ErxHost.Scalar("SELECT message_text FROM surescripts_msg_export WHERE message_type = 'RefillResponse' AND status = 'P'").GetString();
            Assert.Contains("<ApprovedWithChanges>", response);
            Assert.Contains("<RelatesToMessageID>" + requestId + "</RelatesToMessageID>", response);
            Assert.Empty(manager.GetPendingRefills(ErxHost.PersonId));
        }

        [Fact]
        public void DatabaseVersion81EAnswersTheRefillIn81ELayout()
        {
            GalraNo.Tests.Shared.TestDatabase.Insert("version (product_id, version, delete_ind, create_timestamp)", "PKG", "8.1E", "N", DateTime.Now);
            Guid requestId = ErxHost.NewRefillRequest();
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());

            Assert.Equal("Main Street Pharmacy", manager.GetDetailedRefillRequest(ErxHost.PersonId, requestId).PharmacyName);
            var result = manager.Approve(new ApprovedRefillRequest { PersonId = ErxHost.PersonId, RequestId = requestId, Refills = 3, Note = "ok" });

            Assert.True(result.Succeeded, string.Join("; ", result.Errors ?? new string[0]));
            string response = ErxHost.Scalar("SELECT message_text FROM surescripts_msg_export WHERE message_type = 'RefillResponse'").GetString();
            Assert.Contains("version=\"8.1E\"", response);
            Assert.Matches("<MessageID>[0-9a-f]{32}</MessageID>", response);
            Assert.Contains("<RelatesToMessageID>" + requestId.ToString("N") + "</RelatesToMessageID>", response);
            Assert.Contains("<ApprovedWithChanges>", response);
            Assert.Contains("<MedicationDispensed>", response);
            Assert.Contains("<Refills><Qualifier>R</Qualifier><Quantity>3</Quantity></Refills>", response);
        }

        [Fact]
        public void DatabaseVersion81EDeniesARefillOfAMedicationNeverPrescribed()
        {
            GalraNo.Tests.Shared.TestDatabase.Insert("version (product_id, version, delete_ind, create_timestamp)", "PKG", "8.1E", "N", DateTime.Now);
            Guid requestId = ErxHost.NewRefillRequest();
            ErxHost.Scalar("UPDATE rx_refill_request SET ndc_id = @p0 WHERE request_id = @p1", "00093999901", requestId);
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());

            var result = manager.Deny(new DeniedRefillRequest { PersonId = ErxHost.PersonId, RequestId = requestId, Reason = DenyReason.eMED_NOT_PRESCRIBED, Note = "not ours" });

            Assert.True(result.Succeeded, string.Join("; ", result.Errors ?? new string[0]));
            Assert.Contains("<Denied>", ErxHost.Scalar("SELECT message_text FROM surescripts_msg_export WHERE message_type = 'RefillResponse'").GetString());
        }

        [Fact]
        public void DeniedRefillQueuesTheReasonAndClosesTheRequest()
        {
            Guid requestId = ErxHost.NewRefillRequest();
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());

            var result = manager.Deny(new DeniedRefillRequest { PersonId = ErxHost.PersonId, RequestId = requestId, Reason = DenyReason.eREFILL_TOO_SOON, Note = "too soon" });

            Assert.True(result.Succeeded);
            string response = ErxHost.Scalar("SELECT message_text FROM surescripts_msg_export WHERE message_type = 'RefillResponse'").GetString();
            Assert.Contains("<Denied><ReasonCode>AD</ReasonCode><DenialReason>too soon</DenialReason></Denied>", response);
            Assert.Equal("D", ErxHost.Scalar("SELECT status FROM rx_refill_request WHERE request_id = @p0", requestId).GetString());
            Assert.Equal(0, manager.GetPendingRefillsCount(ErxHost.PersonId));
        }
    
        [Fact]
        public void UnmatchedRefillIsDeniedWithoutAPatient()
        {
            Guid requestId = ErxHost.NewRefillRequest(false);
            var manager = ErxHost.SignedIn(new ApiErxRefillManager());
            Assert.Equal(requestId, manager.getUnMatchedRefills().Single().RequestId);

            Assert.True(manager.DenyUnMatchedRefill(new DeniedRefillRequest { RequestId = requestId, Reason = DenyReason.ePERSON_UNKNOWN, Note = "unknown" }).Succeeded);

            Assert.Contains("<ReasonCode>AA</ReasonCode>", ErxHost.Scalar("SELECT message_text FROM surescripts_msg_export").GetString());
            Assert.Equal("D", ErxHost.Scalar("SELECT status FROM rx_refill_request WHERE request_id = @p0", requestId).GetString());
            Assert.Empty(manager.getUnMatchedRefills());
        }
    }
}
