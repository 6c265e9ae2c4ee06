using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.Contract.Api.PatientPortal;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Security;
using GalraNo.Manager.Api.PatientPortal;
using Xunit;
using GalraNo.Tests.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Services.Portal.Tests
{
    /// <summary>
    /// The portal manager as a logged-in session uses it, with its data access created in-process
    /// through CreateService, on a new database of the SQL Server stand-in with practice 0001
    /// enrolled in the portal.
    /// </summary>
    public class PortalTests
    {
        private const string NxPracticeId = "9f0c6a52-0d0b-4c3e-a0f4-2f1f9b5c0001";

        public PortalTests()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            TestDatabase.Insert("nx_practice (nx_practice_id, practice_id, enterprise_id)", NxPracticeId, "0001", "00001");
        }

        private static PatientPortalManager SignedIn(int userId)
        {
            var manager = new PatientPortalManager();
            manager.Session.User = new User(userId, "00001", "0001") { Permissions = new PermissionSet(new Permission[0]) };
            return manager;
        }

        [Fact]
        public void MessageSentNowReachesTheInboxAndOpeningItSendsTheReadReceipt()
        {
            var sender = SignedIn(7);
            Assert.True(sender.SendMessage(new NewMessage
            {
                UniqueId = Guid.NewGuid(), SenderId = "7", SenderType = "User", SenderDisplayName = "Doe, Ann", Subject = "Lab results", Body = "All normal.",
                ReadReceiptRequested = true, SendNow = true,
                ToList = new List<GaldaRelUser> { new GaldaRelUser { AddressId = "8", Name = "Roe, Bob", Type = "User" } }
            }));
            Assert.Equal("Lab results", sender.GetOutboxItems().Messages.Single().Subject);

            var recipient = SignedIn(8);
            Assert.Equal(1, recipient.GetPatientPortalSummary().InboxUnreadMessageCount);
            var listed = recipient.GetInboxItems().Messages.Single();
            Assert.False(listed.HasBeenRead);
            var detail = recipient.GetMessageDetail(listed.UniqueId.ToString());
            Assert.Equal("All normal.", detail.Body);
            Assert.Equal("8", detail.ToList.Single().AddressId);

            Assert.True(recipient.GetInboxItems().Messages.Single().HasBeenRead);
            Assert.Equal("Read: Lab results", sender.GetInboxItems().Messages.Single().Subject);
        }

        [Fact]
        public void RenewalRequestIsRoutedReadAndAnswered()
        {
            Guid personId = Guid.NewGuid(), approvedMed = Guid.NewGuid(), deniedMed = Guid.NewGuid();
            string requestId = Guid.NewGuid().ToString();
            TestDatabase.Insert("person (person_id, first_name, last_name, address_line_1, address_line_2, city, state, zip)", personId, "Ann", "Lee", "1 Main St", "", "Springfield", "IL", "62701");
            TestDatabase.Insert("patient_medication (person_id, uniq_id, medication_name, sig_desc, rx_refills, delete_ind)", personId, approvedMed, "Lisinopril 10 mg tablet", "1 tab daily", "3", "N");
            TestDatabase.Insert("patient_medication (person_id, uniq_id, medication_name, sig_desc, rx_refills, delete_ind)", personId, deniedMed, "Oxycodone 5 mg tablet", "1 tab q6h", "0", "N");
            TestDatabase.Insert("nx_user_routing_rules (nx_practice_id, user_id, category, rr_category_name)", NxPracticeId, "7", 1, "Renewals");
            TestDatabase.Insert("nx_med_renewal (trans_id, nx_practice_id, person_id, patient_first_name, patient_last_name, rr_category_name, request_reason, request_date, delete_ind)",
                requestId, NxPracticeId, personId.ToString(), "Ann", "Lee", "Renewals", "Out of pills &amp; refills", DateTime.UtcNow, "N");
            TestDatabase.Insert("nx_med_renewal_items (item_id, trans_id, medication_id, provider_first_name, provider_last_name, status, delete_ind)", "item-1", requestId, approvedMed.ToString(), "Jo", "Kim", 0, "N");
            TestDatabase.Insert("nx_med_renewal_items (item_id, trans_id, medication_id, provider_first_name, provider_last_name, status, delete_ind)", "item-2", requestId, deniedMed.ToString(), "Jo", "Kim", 0, "N");

            var manager = SignedIn(7);
            Assert.Empty(SignedIn(8).GetPrescriptionInboxItems().Prescriptions);
            Assert.Equal("Lee", manager.GetPrescriptionInboxItems().Prescriptions.Single().PatientLastName);
            Assert.Equal(1, manager.GetPatientPortalSummary().PresciptionsInboxUnreadCount);

            var detail = manager.GetPrescriptionDetail(requestId);
            Assert.EndsWith("Out of pills & refills", detail.RequestReason);
            Assert.Equal(new[] { "Lisinopril 10 mg tablet", "Oxycodone 5 mg tablet" }, detail.MedicationRequests.Select(m => m.MedicationName).OrderBy(n => n));
            Assert.Equal(0, manager.GetPatientPortalSummary().PresciptionsInboxUnreadCount);

            Assert.True(manager.RespondToRequest(new RequestResponse
            {
                RequestId = new Guid(requestId), ApprovedMedRequestIds = new List<string> { "item-1" },
                ResponseNote = new GaldaRelNote { Text = "Renewed lisinopril only.", CreatedByFirstName = "Ann", CreatedByLastName = "Doe" }
            }));
            Assert.Empty(manager.GetPrescriptionInboxItems().Prescriptions);
            Assert.Equal(new Guid(requestId), manager.GetPrescriptionOutboxItems().Prescriptions.Single().Id);
            var answered = manager.GetPrescriptionDetail(requestId);
            Assert.Equal(new[] { "Approved", "Denied" }, answered.MedicationRequests.OrderBy(m => m.MedicationName).Select(m => m.Status.ToString()));
            Assert.StartsWith("Renewed lisinopril only.", answered.Comments);
        }
    }
}
