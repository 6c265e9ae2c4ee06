using System;
using System.ServiceModel;
using System.Threading;
using GalraNo.Audit.Client;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.Security;
using User = GalraNo.iFX.Server.Security.User;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.Medications.Tests
{
    /// <summary>
    /// A new database with a patient, a log-in's session, and the hosting the API host starts
    /// after its licence check (LaunchHost with the host's config) on a thread of its own.
    /// </summary>
    internal static class MedicationsHost
    {
        internal static readonly Guid ProviderId = Guid.NewGuid();

        internal static void NewDatabase()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            ListCache.Refresh();
            PreferenceCache.Refresh();
        }

        /// <summary>
        /// A ten year old patient of practice 0001 with a clinical encounter today.
        /// </summary>
        internal static Guid NewPatient(out Guid encounterId)
        {
            Guid personId = Guid.NewGuid();
            encounterId = Guid.NewGuid();
            TestDatabase.Insert("person (person_id, person_nbr, last_name, first_name, sex, date_of_birth)", personId, 501, "Smith", "John", "M", DateTime.Today.AddYears(-10).ToString("yyyyMMdd"));
            TestDatabase.Insert("patient_encounter (enc_id, person_id, enterprise_id, practice_id, billable_ind, clinical_ind, enc_timestamp, case_id, casemgt_case_id, parent_enc_id, group_enc_id, rendering_provider_id, location_id, guar_id, cob1_payer_id, cob1_insured_person_id, cob1_person_payer_id, refer_provider_id, lock_ind)",
                encounterId, personId, "00001", "0001", "Y", "Y", DateTime.Today, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, ProviderId, Guid.Empty, personId, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, "N");
            return personId;
        }

        internal static T SignedIn<T>(T service, params long[] operations) where T : ServiceBase
        {
            var permissions = new System.Collections.Generic.List<Permission>();
            foreach (PermissionType type in new[] { PermissionType.View, PermissionType.Add, PermissionType.Update, PermissionType.Print })
                permissions.Add(new Permission(type, PermissionTokenType.Enterprise, (long)PermPos.ChartPatientMedications));
            foreach (long operation in operations)
                permissions.Add(new Permission(PermissionType.Action, PermissionTokenType.Normal, operation));
            service.Session.User = new User(7, "00001", "0001") { Permissions = new PermissionSet(permissions.ToArray()) };
            service.Session.GetContext<GalraNo.Contract.Api.ApiContext>().ProviderId = ProviderId;
            AuditLog.LoadAuditSettings(service.Session.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
            GalraNo.SigEvents.SigEventClient.AddContext(service.Session.SessionId);
            return service;
        }

        internal static void Hosted<T>(string address, Action<T> calls)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    HostHelpers.Start(new LaunchHost(null));
                    try
                    {
                        var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
                        // The client carries a session signed in as the log-in leaves it.
                        var session = new GalraNo.iFX.Contract.ClientSessionBehavior();
                        GalraNo.iFX.Server.SessionManagement.SessionManager.GetSession(session.SessionId).User = new User(7, "00001", "0001");
                        factory.Endpoint.Behaviors.Add(session);
                        try
                        {
                            calls(factory.CreateChannel());
                        }
                        finally
                        {
                            factory.Abort();
                        }
                    }
                    finally
                    {
                        HostHelpers.Close();
                    }
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }
    }
}
