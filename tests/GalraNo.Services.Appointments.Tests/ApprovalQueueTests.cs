using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraNo.iFX.Core;
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.Contract.ProviderApprovalQueue;
using Xunit;
using SignoffInformation = GalraNo.Contract.Api.ProviderApprovalQueue.SignoffInformation;

namespace GalraNo.Services.Appointments.Tests
{
    [Collection("host")]
    public class ApprovalQueueTests
    {
        [Fact]
        public void QueueListsSearchesRejectsWithACommentAndReassigns()
        {
            var queue = AppointmentsHost.LogIn().CreateService<IProviderApprovalQueueManager>();
            var pending = queue.GetQueueItemSummary(AppointmentsHost.QueueProviderId, QueueItemType.All).PendingQueueListings;
            Assert.Equal(3, pending.Count());
            Assert.Equal(new[] { AppointmentsHost.ScanId }, pending.Where(item => !item.ViewAllowed).Select(item => item.UniqueId));
            Assert.Equal(AppointmentsHost.NoteId, Assert.Single(queue.SearchItems("Consult", AppointmentsHost.QueueProviderId, QueueItemType.All)).UniqueId);

            // A rejection needs a comment, and an item the user may view.
            Assert.False(queue.RejectPAQItem(AppointmentsHost.QueueProviderId, AppointmentsHost.LetterId, null));
            Assert.False(queue.RejectPAQItem(AppointmentsHost.QueueProviderId, AppointmentsHost.ScanId, "Not ours"));
            Assert.True(queue.RejectPAQItem(AppointmentsHost.QueueProviderId, AppointmentsHost.LetterId, "Wrong patient"));
            Assert.Equal("Wrong patient", Assert.Single(queue.GetSignoffComments(AppointmentsHost.LetterId)).NoteText);

            Assert.Equal("Diaz, Luis MD", queue.GetReassignmentUsers().Single(u => u.ProviderId == AppointmentsHost.OtherProviderId).DisplayName);
            queue.ReassignDocument(new SignoffInformation { ItemId = AppointmentsHost.NoteId, ItemType = ItemType.MedicalDocument, ProviderId = AppointmentsHost.QueueProviderId, PersonId = AppointmentsHost.PersonId, ReassignedProviderId = AppointmentsHost.OtherProviderId });

            var summary = queue.GetQueueItemSummary(AppointmentsHost.QueueProviderId, QueueItemType.All);
            Assert.Equal(AppointmentsHost.ScanId, Assert.Single(summary.PendingQueueListings).UniqueId);
            Assert.Equal(AppointmentsHost.LetterId, Assert.Single(summary.RejectedQueueListings).UniqueId);
            Assert.Equal(AppointmentsHost.NoteId, Assert.Single(queue.GetQueueItemSummary(AppointmentsHost.OtherProviderId, QueueItemType.All).PendingQueueListings).UniqueId);
        }

        [Fact]
        public void BatchAcceptStampsTheESignatureOnTheDocumentAndAcceptsIt()
        {
            Directory.CreateDirectory(Settings.EhrDocumentFolder);
            string file = Path.Combine(Settings.EhrDocumentFolder, AppointmentsHost.ReportId.ToString());
            File.WriteAllText(file, "{\\rtf1\\ansi Operation went well.\\par }");
            var queue = AppointmentsHost.LogIn().CreateService<IProviderApprovalQueueManager>();

            var statuses = queue.BatchAccept(AppointmentsHost.SignerId, new List<Guid> { AppointmentsHost.ReportId, Guid.NewGuid() }).ToList();

            Assert.Equal("Success", statuses[0].ItemStatus);
            Assert.Equal("Item not found", statuses[1].Reason);
            string signed = File.ReadAllText(file);
            Assert.StartsWith("{\\rtf1\\ansi Operation went well.", signed);
            Assert.Contains("\"SIGNATURE\"", signed);
            Assert.Contains("Electronically Signed By: ", signed);
            Assert.Contains("on behalf of", signed);
            Assert.Empty(queue.GetQueueItemSummary(AppointmentsHost.SignerId, QueueItemType.All).PendingQueueListings);

            // A provider signing her own report signs in her own name alone, though her user
            // record holds only her middle initial.
            string own = Path.Combine(Settings.EhrDocumentFolder, AppointmentsHost.OwnReportId.ToString());
            File.WriteAllText(own, "{\\rtf1\\ansi Seen today.\\par }");
            Assert.Equal("Success", Assert.Single(queue.BatchAccept(AppointmentsHost.SelfId, new List<Guid> { AppointmentsHost.OwnReportId })).ItemStatus);
            signed = File.ReadAllText(own);
            Assert.Contains("Electronically Signed By: Lane, Ada M ", signed);
            Assert.DoesNotContain("on behalf of", signed);
        }
    }
}
