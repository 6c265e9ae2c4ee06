using System;
using System.ServiceModel;
using System.Threading;
using GalraNo.Audit.Client;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.Security;
using GalraNo.Tests.Shared;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.Services.ClinicalData.Tests
{
    /// <summary>
    /// A new database, and the hosting the API host starts after its licence check (LaunchHost
    /// with the host's config), run on a thread of its own as the host does.
    /// </summary>
    internal static class ClinicalHost
    {
        internal const string Base = "net.tcp://localhost:877";

        internal static void NewDatabase()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
        }

        /// <summary>
        /// A clinical encounter of a new patient of practice 0001.
        /// </summary>
        internal static Guid NewEncounter(Guid personId)
        {
            Guid encounterId = Guid.NewGuid();
            TestDatabase.Insert("patient_encounter (enc_id, person_id, enterprise_id, practice_id, billable_ind, clinical_ind, enc_timestamp, case_id, casemgt_case_id, parent_enc_id, group_enc_id, rendering_provider_id, location_id, guar_id, cob1_payer_id, cob1_insured_person_id, cob1_person_payer_id, refer_provider_id)",
                encounterId, personId, "00001", "0001", "Y", "Y", DateTime.Today, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, Guid.NewGuid(), Guid.NewGuid(), personId, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty);
            return encounterId;
        }

        /// <summary>
        /// Signs a user with the permission in to the service's session, as the log-in leaves it.
        /// </summary>
        internal static T SignedIn<T>(T service, Permission permission) where T : ServiceBase
        {
            service.Session.User = new User(7, "00001", "0001") { Permissions = new PermissionSet(new[] { permission }) };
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
            {
                throw new Exception(failure.Message, failure);
            }
        }
    }
}
