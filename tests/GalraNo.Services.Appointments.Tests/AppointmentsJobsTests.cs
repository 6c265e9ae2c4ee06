using System;
using System.Linq;
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.Contract.Appointments;
using GalraNo.Contract.Tablet.ProviderDashboard;
using GalraNo.Tests.Shared;
using Xunit;
using IApiAppointmentsManager = GalraNo.Contract.Api.Appointments.IAppointmentsManager;
using ITabletApprovalQueueManager = GalraNo.Contract.Tablet.ProviderApprovalQueue.IProviderApprovalQueueManager;

namespace GalraNo.Services.Appointments.Tests
{
    [Collection("host")]
    public class AppointmentsJobsTests
    {
        [Fact]
        public void UnlicensedScheduleShowsOnlyTheCurrentProvidersResource()
        {
            var appointments = AppointmentsHost.LogIn().CreateService<IApiAppointmentsManager>();
            var settings = appointments.GetSettings();
            Assert.True(settings.ViewByResources);
            Assert.True(settings.OnlyForCurrentProvider);

            var summary = appointments.GetAppointmentSummary(DateTime.Today, false, new[] { AppointmentsHost.R1, AppointmentsHost.R2 });
            Assert.True(summary.ViewAllowed);
            var appointment = Assert.Single(summary.Appointments);
            Assert.Equal(AppointmentsHost.R1, appointment.ResourceId);
            Assert.Equal(DateTime.Today.AddHours(9), appointment.ApptDate);
            Assert.Equal("0,255,0", appointment.DisplayColorString);
        }

        [Fact]
        public void AddedAppointmentIsBookedListedAndDeletedFreeingItsSlot()
        {
            var security = AppointmentsHost.LogIn();
            var engine = security.CreateService<GalraNo.Engine.Appointments.IAppointmentsEngine>();
            var appt = new Appointment { ApptDate = DateTime.Today.AddHours(14), Duration = 45, EventId = AppointmentsHost.EventId, PersonId = AppointmentsHost.PersonId, LocationId = AppointmentsHost.LocationId, Status = "Booked" };
            var added = engine.Add(appt, new[] { AppointmentsHost.R2 });
            Assert.Equal("1445", added.EndTime);

            var listed = security.CreateService<IApiAppointmentsManager>().GetPatientAppointments(DateTime.Today, DateTime.Today, AppointmentsHost.PersonId);
            var booked = listed.Single(a => a.BeginTime == "1400");
            Assert.Equal(AppointmentsHost.R2, booked.ResourceId);
            Assert.Equal(DateTime.Today.AddHours(14), booked.ApptDate);

            var unknown = Guid.NewGuid();
            var ex = Assert.Throws<ArgumentException>(() => engine.Add(appt, new[] { unknown }));
            Assert.Contains(unknown.ToString(), ex.Message);

            Assert.True(engine.Delete(added.UniqueId).Succeeded);
            Assert.DoesNotContain(security.CreateService<IApiAppointmentsManager>().GetPatientAppointments(DateTime.Today, DateTime.Today, AppointmentsHost.PersonId), a => a.BeginTime == "1400");
        }

        [Fact]
        public void NextAppointmentIsTheOneLaterTodayAndLastTheOneBefore()
        {
            // On a resource of its own: a visit yesterday morning and one in the last minute of today.
            var resource = Guid.NewGuid();
            TestDatabase.Insert("resources (resource_id, description, phys_id, practice_id, delete_ind)", resource, "Room 3", Guid.NewGuid(), "0001", "N");
            foreach (var slot in new[] { DateTime.Today.AddDays(-1).AddHours(9), DateTime.Today.AddMinutes(23 * 60 + 59) })
            {
                var apptId = Guid.NewGuid();
                TestDatabase.Insert("appointments (appt_id, practice_id, appt_date, begintime, endtime, duration, event_id, location_id, person_id, workflow_status, cancel_ind, delete_ind)",
                    apptId, "0001", slot.ToString("yyyyMMdd"), slot.ToString("HHmm"), slot.ToString("HHmm"), 30, AppointmentsHost.EventId, AppointmentsHost.LocationId, AppointmentsHost.PersonId, "Booked", "N", "N");
                TestDatabase.Insert("appointment_members (appt_id, appt_date, practice_id, resource_id, delete_ind)", apptId, slot.ToString("yyyyMMdd"), "0001", resource, "N");
            }

            var engine = AppointmentsHost.LogIn().CreateService<GalraNo.Engine.Api.Appointments.IAppointmentsEngine>();
            var nextAndLast = engine.GetNextAndLastAppointmentsByResource(false, AppointmentsHost.PersonId, false, new[] { resource });
            Assert.Equal(new[] { DateTime.Today.AddDays(-1).AddHours(9), DateTime.Today.AddMinutes(23 * 60 + 59) }, nextAndLast.Select(a => a.ApptDate).OrderBy(d => d));
        }

        [Fact]
        public void TabletQueueListsThePendingDocumentWithItsViewPermission()
        {
            var queue = AppointmentsHost.LogIn().CreateService<ITabletApprovalQueueManager>();
            var summary = queue.GetQueueItemSummary(AppointmentsHost.ProviderId, QueueItemType.All);
            var item = Assert.Single(summary.PendingQueueListings);
            Assert.Equal(AppointmentsHost.DocumentId, item.UniqueId);
            Assert.Equal("Referral letter", item.ItemDescription);
            Assert.True(item.ViewAllowed);
            Assert.Empty(summary.RejectedQueueListings);
        }

        [Fact]
        public void DashboardListsTheTaskAndTheProvidersAppointments()
        {
            var dashboard = AppointmentsHost.LogIn().CreateService<IProviderDashboardManager>().GetSummary(DateTime.Today, true);
            var task = Assert.Single(dashboard.ActionItems);
            Assert.Equal(ActionItemType.ClinicalTask, task.ActionItemType);
            Assert.Equal("Call back about labs", task.Description);
            Assert.Equal(AppointmentsHost.PersonId, task.AssociatedPersonId);
            Assert.Equal(AppointmentsHost.R1, Assert.Single(dashboard.Appointments).ResourceId);
        }
    }
}
