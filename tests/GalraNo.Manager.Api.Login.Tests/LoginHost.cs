using System;
using System.ServiceModel;
using GalraNo.Audit.Client;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Contract;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.SessionManagement;
using GalraNo.SigEvents;
using Xunit;
using GalraNo.Tests.Shared;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Manager.Api.Login.Tests
{
    /// <summary>
    /// A new database with one enterprise, practice, location, patient and two users, and the
    /// hosting the API host starts after its licence check: its session wiring, then LaunchHost
    /// with the host's config.
    /// </summary>
    public class LoginHost : IDisposable
    {
        public static readonly Guid LocationId = Guid.NewGuid();

        public LoginHost()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            TestDatabase.Insert("user_mstr (user_id, login_id, password, pin, last_name, first_name)", 1, "ada", "pw-1", "pin-1", "Lane", "Ada");
            TestDatabase.Insert("user_mstr (user_id, login_id, password, pin, last_name, first_name)", 2, "bob", "pw-2", "pin-2", "Reed", "Bob");
            TestDatabase.Insert("enterprise (enterprise_id, enterprise_name, delete_ind)", "00001", "North Clinics", "N");
            TestDatabase.Insert("practice (practice_id, enterprise_id, practice_name, delete_ind)", "0001", "00001", "Main Street", "N");
            TestDatabase.Insert("practice (practice_id, enterprise_id, practice_name, delete_ind)", "0002", "00001", "Hill Road", "N");
            TestDatabase.Insert("security_groups (group_id, enterprise_id, practice_id)", 10, "00001", "0001");
            TestDatabase.Insert("user_group_xref (user_id, group_id)", 1, 10);
            TestDatabase.Insert("user_group_xref (user_id, group_id)", 2, 10);
            TestDatabase.Insert("location_mstr (location_id, location_name)", LocationId, "Main Street Clinic");
            TestDatabase.Insert("practice_location_xref (practice_id, location_id)", "0001", LocationId);
            TestDatabase.Insert("timezone_xref (zone_name, windows_zone_name)", "America/Chicago", "Central Standard Time");
            TestDatabase.Insert("version (product_id, version, delete_ind, create_timestamp)", "PKG", "5.8.1", "N", DateTime.Now);
            TestDatabase.Insert("configuration_options (app_name, instance_name, key_name, option_value)", "API", "PLSR Client", "LicenseKey", "KEY-0001");
            var personId = Guid.NewGuid();
            TestDatabase.Insert("person (person_id, last_name, first_name, date_of_birth, city)", personId, "Smith", "John", "19700101", "Springfield");
            TestDatabase.Insert("patient (person_id, practice_id, med_rec_nbr)", personId, "0001", 42);
            TestDatabase.Insert("person (person_id, last_name, first_name)", Guid.NewGuid(), "Smithers", "Jane");

            // As the API host does for each session.
            SessionManager.SessionAddedEvent += OnSessionAdded;
            HostHelpers.Start(new LaunchHost(null));
        }

        public void Dispose()
        {
            HostHelpers.Close();
            SessionManager.SessionAddedEvent -= OnSessionAdded;
        }

        public static T Channel<T>(int port, string name, ClientSessionBehavior session = null)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/GalraNo/" + name);
            if (session != null)
            {
                factory.Endpoint.Behaviors.Add(session);
            }
            return factory.CreateChannel();
        }

        private static void OnSessionAdded(object sender, SessionEventArgs e)
        {
            AuditLog.LoadAuditSettings(e.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
            SigEventClient.AddContext(e.SessionId);
        }

    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<LoginHost>
    {
    }
}
