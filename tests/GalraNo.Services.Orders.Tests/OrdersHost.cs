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

namespace GalraNo.Services.Orders.Tests
{
    /// <summary>
    /// A new database; managers run in-process in a logged-in session, as the host creates them,
    /// or behind the hosting the API host starts after its licence check, on a thread of their own.
    /// </summary>
    internal static class OrdersHost
    {
        internal static void NewDatabase()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
        }

        /// <summary>
        /// Signs a user with the permission in to the service's session, as the log-in leaves it.
        /// </summary>
        internal static T SignedIn<T>(T service, Permission permission) where T : ServiceBase
        {
            service.Session.User = new User(7, "00001", "0001") { Permissions = new PermissionSet(new[] { permission }) };
            AuditLog.LoadAuditSettings(service.Session.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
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
