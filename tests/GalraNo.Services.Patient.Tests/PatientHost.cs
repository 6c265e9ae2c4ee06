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

namespace GalraNo.Services.Patient.Tests
{
    /// <summary>
    /// A new database with one practice, provider, user and patient, and the hosting the API host
    /// starts after its licence check. The user-bound services are reached from a logged-in user
    /// security service through CreateService, as the managers create each other.
    /// </summary>
    public class PatientHost : IDisposable
    {
        public static readonly Guid LocationId = Guid.NewGuid();
        public static readonly Guid ProviderId = Guid.NewGuid();
        public static readonly Guid PersonId = Guid.NewGuid();

        public PatientHost()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            TestDatabase.Insert("user_mstr (user_id, login_id, password, last_name, first_name)", 1, "ada", "pw-1", "Lane", "Ada");
            TestDatabase.Insert("enterprise (enterprise_id, enterprise_name, delete_ind)", "00001", "North Clinics", "N");
            TestDatabase.Insert("practice (practice_id, enterprise_id, practice_name, delete_ind)", "0001", "00001", "Main Street", "N");
            TestDatabase.Insert("security_groups (group_id, enterprise_id, practice_id)", 10, "00001", "0001");
            TestDatabase.Insert("user_group_xref (user_id, group_id)", 1, 10);
            TestDatabase.Insert("location_mstr (location_id, location_name)", LocationId, "Main Street Clinic");
            TestDatabase.Insert("practice_location_xref (practice_id, location_id)", "0001", LocationId);
            TestDatabase.Insert("provider_mstr (provider_id, description, last_name, first_name)", ProviderId, "Dr. Reed", "Reed", "Bob");
            TestDatabase.Insert("preference_groups (pref_group, enterprise_id, practice_id, pref_key, pref_value)", "Practice", "00001", "0001", "DuplicateCheckDemographics", "true");
            TestDatabase.Insert("preference_groups (pref_group, enterprise_id, practice_id, pref_key, pref_value)", "PracticeDefaults", "00001", "0001", "DefaultClinicalEncounters", "true");
            TestDatabase.Insert("local_site_info (site_id)", "001");
            Grant(PermissionType.Add, PermissionTokenType.Module, (long)AreaEntityList.Patients);
            Grant(PermissionType.Update, PermissionTokenType.Module, (long)AreaEntityList.Patients);
            Grant(PermissionType.Execute, PermissionTokenType.BusinesRuler, 25);
            Grant(PermissionType.Execute, PermissionTokenType.BusinesRuler, 891);
            TestDatabase.Insert("person (person_id, person_nbr, last_name, first_name, sex, date_of_birth, city)", PersonId, 501, "Smith", "John", "M", DateTime.Today.AddYears(-10).ToString("yyyyMMdd"), "Springfield");
            TestDatabase.Insert("patient (person_id, practice_id, med_rec_nbr)", PersonId, "0001", 42);

            // As the API host does for each session.
            SessionManager.SessionAddedEvent += OnSessionAdded;
            // On a thread of its own, as the API host does: Mono's net.tcp channels leave a finished
            // transaction scope on the thread that opens them.
            OnOwnThread(() => HostHelpers.Start(new LaunchHost(null)));
        }

        public void Dispose()
        {
            OnOwnThread(HostHelpers.Close);
            SessionManager.SessionAddedEvent -= OnSessionAdded;
        }

        public static UserSecurityManager LogIn()
        {
            var security = new UserSecurityManager();
            Assert.True(security.Login("ada", "pw-1", "00001", "0001", LocationId, ProviderId, "America/Chicago"));
            return security;
        }

        public static void OnOwnThread(ThreadStart action)
        {
            var thread = new Thread(action);
            thread.Start();
            thread.Join();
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
    public class HostCollection : ICollectionFixture<PatientHost>
    {
    }
}
