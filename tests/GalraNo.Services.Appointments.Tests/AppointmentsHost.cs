using System;
using System.Threading;
using GalraNo.Audit.Client;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.SessionManagement;
using GalraNo.Manager.Api.UserSecurity;
using GalraNo.SigEvents;
using Xunit;
using GalraNo.Tests.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Services.Appointments.Tests
{
    /// <summary>
    /// A new database with one practice, its provider (whose resource is R1), another resource,
    /// a patient with an appointment on each resource today, a document pending in the
    /// provider's approval queue and a to-do task for the user; no licence key. Then the hosting the API host starts after its
    /// licence check. The user-bound services are reached from a logged-in user security service
    /// through CreateService, as the managers create each other.
    /// </summary>
    public class AppointmentsHost : IDisposable
    {
        public static readonly Guid LocationId = Guid.NewGuid();
        public static readonly Guid ProviderId = Guid.NewGuid();
        public static readonly Guid PersonId = Guid.NewGuid();
        public static readonly Guid EventId = Guid.NewGuid();
        public static readonly Guid R1 = Guid.NewGuid();
        public static readonly Guid R2 = Guid.NewGuid();
        public static readonly Guid DocumentId = Guid.NewGuid();
        public static readonly Guid TaskId = Guid.NewGuid();
        // A second provider's queue, with a letter and a note, and a third provider to reassign to.
        public static readonly Guid QueueProviderId = Guid.NewGuid();
        public static readonly Guid OtherProviderId = Guid.NewGuid();
        public static readonly Guid LetterId = Guid.NewGuid();
        public static readonly Guid NoteId = Guid.NewGuid();
        public static readonly Guid ScanId = Guid.NewGuid();
        // A signing provider's queue with an RTF operation report filed in the EHR document folder.
        public static readonly Guid SignerId = Guid.NewGuid();
        public static readonly Guid ReportId = Guid.NewGuid();
        // The logged-in user's own provider record, with a report of her own to sign.
        public static readonly Guid SelfId = Guid.NewGuid();
        public static readonly Guid OwnReportId = Guid.NewGuid();
        public static readonly string Today = DateTime.Today.ToString("yyyyMMdd");

        public AppointmentsHost()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            TestDatabase.Insert("user_mstr (user_id, login_id, password, last_name, first_name, mi)", 1, "ada", "pw-1", "Lane", "Ada", "M");
            TestDatabase.Insert("enterprise (enterprise_id, enterprise_name, delete_ind)", "00001", "North Clinics", "N");
            TestDatabase.Insert("practice (practice_id, enterprise_id, practice_name, delete_ind)", "0001", "00001", "Main Street", "N");
            TestDatabase.Insert("security_groups (group_id, enterprise_id, practice_id)", 10, "00001", "0001");
            TestDatabase.Insert("user_group_xref (user_id, group_id)", 1, 10);
            TestDatabase.Insert("location_mstr (location_id, location_name)", LocationId, "Main Street Clinic");
            TestDatabase.Insert("practice_location_xref (practice_id, location_id)", "0001", LocationId);
            TestDatabase.Insert("provider_mstr (provider_id, description, last_name, first_name, degree, delete_ind)", ProviderId, "Dr. Reed", "Reed", "Bob", "MD", "N");
            TestDatabase.Insert("provider_practice_mstr (provider_id, enterprise_id, practice_id, attending_ind, delete_ind, enable_paq_ind)", ProviderId, "00001", "0001", "Y", "N", "Y");
            TestDatabase.Insert("user_provider_xref (user_id, enterprise_id, practice_id, provider_id, relationship_id)", 1, "00001", "0001", ProviderId, 1);
            TestDatabase.Insert("preference_groups (pref_group, enterprise_id, practice_id, pref_key, pref_value)", "Practice", "00001", "0001", "ShowEventsForAllShareTypesOnSchedule", "false");
            TestDatabase.Insert("preference_groups (pref_group, pref_key, pref_value)", "System", "DefaultPAQPaymentPrecedence", "Y");
            Grant(PermissionType.Appointments, PermissionTokenType.Token, (long)PermPos.ViewAppointments);
            Grant(PermissionType.Functional, PermissionTokenType.Module, (long)PermPos.ScheduleModule);
            TestDatabase.Insert("preference_groups (pref_group, enterprise_id, practice_id, pref_key, pref_value)", "Practice", "00001", "0001", "AppointmentResourceOn", "true");
            TestDatabase.Insert("user_pref (enterprise_id, practice_id, user_id, item_name, item_value)", "00001", "0001", 1, "View Appts By Resource", "Y");
            // The position that opens documents filed by FILEMON.
            Grant(PermissionType.Employee, PermissionTokenType.Position, 662);
            TestDatabase.Insert("user_pref (enterprise_id, practice_id, user_id, item_name, item_value)", "00001", "0001", -1, "ApptColorMap001", "Arrived                         |0,255,0");

            TestDatabase.Insert("person (person_id, last_name, first_name, sex, date_of_birth)", PersonId, "Smith", "John", "M", "19700101");
            TestDatabase.Insert("patient (person_id, practice_id, med_rec_nbr)", PersonId, "0001", 42);
            TestDatabase.Insert("resources (resource_id, description, phys_id, practice_id, delete_ind)", R1, "Dr. Reed", ProviderId, "0001", "N");
            TestDatabase.Insert("resources (resource_id, description, phys_id, practice_id, delete_ind)", R2, "Room 2", Guid.NewGuid(), "0001", "N");
            TestDatabase.Insert("events (event_id, event, practice_id)", EventId, "Office visit", "0001");
            Appointment(R1, "0900", "Arrived");
            Appointment(R2, "1000", "Booked");
            TestDatabase.Insert("task_mstr (task_id, enterprise_id, practice_id, task_desc, task_due_date, task_person_id)", TaskId, "00001", "0001", "Call back about labs", DateTime.Today.AddDays(1), PersonId);
            TestDatabase.Insert("user_todo_list (task_id, user_id, task_completed, task_deleted)", TaskId, 1, "N", "N");
            TestDatabase.Insert("patient_documents (document_id, document_desc, person_id, enterprise_id, practice_id, paq_provider_id, signoff_status, app_created_by, create_timestamp)",
                DocumentId, "Referral letter", PersonId, "00001", "0001", ProviderId, "P", "FILEMON", DateTime.Now);

            TestDatabase.Insert("provider_mstr (provider_id, description, last_name, first_name, degree, delete_ind)", QueueProviderId, "Dr. Cole", "Cole", "Amy", "DO", "N");
            TestDatabase.Insert("provider_mstr (provider_id, description, last_name, first_name, degree, delete_ind)", OtherProviderId, "Dr. Diaz", "Diaz", "Luis", "MD", "N");
            TestDatabase.Insert("provider_practice_mstr (provider_id, enterprise_id, practice_id, attending_ind, delete_ind, enable_paq_ind)", OtherProviderId, "00001", "0001", "Y", "N", "Y");
            foreach (var pos in new[] { PermPos.ProviderApprovalQueue, PermPos.PaqAcceptHealthRecordDocs, PermPos.PaqRejectHealthRecordDocs, PermPos.PaqReassignHealthRecordDocs })
            {
                Grant(PermissionType.OrganisationalGroup, PermissionTokenType.NA, (long)pos);
            }
            Grant(PermissionType.Feature, PermissionTokenType.SiteUse, 662);
            var encounterId = Guid.NewGuid();
            TestDatabase.Insert("patient_encounter (enc_id, person_id, enterprise_id, practice_id, clinical_ind, enc_timestamp, location_id, rendering_provider_id)", encounterId, PersonId, "00001", "0001", "Y", DateTime.Today, LocationId, QueueProviderId);
            TestDatabase.Insert("patient_documents (document_id, document_desc, person_id, enterprise_id, practice_id, paq_provider_id, signoff_status, app_created_by, create_timestamp, enc_id)",
                LetterId, "Discharge letter", PersonId, "00001", "0001", QueueProviderId, "P", "FILEMON", DateTime.Now, encounterId);
            TestDatabase.Insert("patient_documents (document_id, document_desc, person_id, enterprise_id, practice_id, paq_provider_id, signoff_status, app_created_by, create_timestamp, enc_id)",
                NoteId, "Consult note", PersonId, "00001", "0001", QueueProviderId, "P", "FILEMON", DateTime.Now, encounterId);
            // Filed by ROSETTA, whose documents the user may not view.
            TestDatabase.Insert("patient_documents (document_id, document_desc, person_id, enterprise_id, practice_id, paq_provider_id, signoff_status, app_created_by, create_timestamp, enc_id)",
                ScanId, "Outside scan", PersonId, "00001", "0001", QueueProviderId, "P", "ROSETTA", DateTime.Now, encounterId);
            TestDatabase.Insert("provider_mstr (provider_id, description, last_name, first_name, degree, delete_ind)", SignerId, "Dr. Hart", "Hart", "Eve", "MD", "N");
            TestDatabase.Insert("patient_documents (document_id, document_desc, person_id, enterprise_id, practice_id, paq_provider_id, signoff_status, app_created_by, create_timestamp, enc_id, file_format)",
                ReportId, "Operation report", PersonId, "00001", "0001", SignerId, "P", "FILEMON", DateTime.Now, encounterId, "RTF");
            TestDatabase.Insert("provider_mstr (provider_id, description, last_name, first_name, middle_name, degree, delete_ind)", SelfId, "Dr. Lane", "Lane", "Ada", "Mae", "MD", "N");
            TestDatabase.Insert("patient_documents (document_id, document_desc, person_id, enterprise_id, practice_id, paq_provider_id, signoff_status, app_created_by, create_timestamp, enc_id, file_format)",
                OwnReportId, "Clinic report", PersonId, "00001", "0001", SelfId, "P", "FILEMON", DateTime.Now, encounterId, "RTF");

            // As the API host does for each session.
            SessionManager.SessionAddedEvent += OnSessionAdded;
            // On a thread of its own: Mono's net.tcp channels leave a finished transaction scope on
            // the thread that opens them, and the connections opened there after it enlist in it.
            var start = new Thread(() => HostHelpers.Start(new LaunchHost(null)));
            start.Start();
            start.Join();
        }

        public void Dispose()
        {
            HostHelpers.Close();
            SessionManager.SessionAddedEvent -= OnSessionAdded;
        }

        public static UserSecurityManager LogIn()
        {
            var security = new UserSecurityManager();
            Assert.True(security.Login("ada", "pw-1", "00001", "0001", LocationId, ProviderId, "America/Chicago"));
            return security;
        }

        private static void Appointment(Guid resourceId, string begin, string status)
        {
            var apptId = Guid.NewGuid();
            TestDatabase.Insert("appointments (appt_id, practice_id, appt_date, begintime, endtime, duration, event_id, location_id, person_id, workflow_status, cancel_ind, delete_ind)",
                apptId, "0001", Today, begin, begin, 30, EventId, LocationId, PersonId, status, "N", "N");
            TestDatabase.Insert("appointment_members (appt_id, appt_date, practice_id, resource_id, delete_ind)", apptId, Today, "0001", resourceId, "N");
        }

        private static void Grant(PermissionType type, PermissionTokenType token, long position)
        {
            TestDatabase.Insert("security_group_permissions (group_id, permission_type, token_type, position)", 10, type.ToString(), token.ToString(), position);
        }

        private static void OnSessionAdded(object sender, SessionEventArgs e)
        {
            AuditLog.LoadAuditSettings(e.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
            SigEventClient.AddContext(e.SessionId);
        }

    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<AppointmentsHost>
    {
    }
}
