using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using GalraNo.Audit.Client;
using GalraNo.Contract.Api.Encounters;
using GalraNo.Contract.Api.UserSecurity;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.SessionManagement;
using GalraNo.SigEvents;
using Xunit;

namespace GalraNo.iFX.Tests
{
    /// <summary>
    /// Starts the hosting code that the API host's OnStart runs after its licence check, with the
    /// host's config, and calls a Manager service over WCF on localhost.
    /// </summary>
    public class HostingTests
    {
        private const string Address = "net.tcp://localhost:8801/GalraNo/EncountersManager";
        private const string UserSecurityAddress = "net.tcp://localhost:8800/GalraNo/UserSecurityManager";

        /// <summary>
        /// The next connection creates the database (the config's Data Source, in the working
        /// folder) from the current schema.
        /// </summary>
        internal static void NewDatabase()
        {
            System.IO.File.Delete("galrano.db");
        }

        /// <summary>
        /// Runs the hosts and the calls on a thread of their own, as the API host does: Mono's net.tcp
        /// channels leave a finished transaction scope on the thread that opens them.
        /// </summary>
        private static void Hosted<T>(string address, Action<T> calls)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    bool started = false;
                    HostHelpers.Start(new LaunchHost(() => started = true));
                    try
                    {
                        Assert.True(started);
                        var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
                        calls(factory.CreateChannel());
                        factory.Close();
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

        [Fact]
        public void HostedManagerAnswersOverWcf()
        {
            NewDatabase();
            IEnumerable<TranscriptionEncounter> encounters = null;
            Hosted<IEncountersManager>(Address, manager => encounters = manager.GetProviderEncounters(Guid.NewGuid(), false, DateTime.Today, false, new Guid[0]));
            Assert.Empty(encounters);
        }

        [Fact]
        public void ClientSessionOpensOnFirstCallAndClosesWithTheChannel()
        {
            NewDatabase();
            var added = new List<string>();
            var removed = new List<string>();
            EventHandler<SessionEventArgs> onAdded = (s, e) => added.Add(e.SessionId);
            EventHandler<SessionEventArgs> onRemoved = (s, e) => removed.Add(e.SessionId);
            SessionManager.SessionAddedEvent += onAdded;
            SessionManager.SessionRemovedEvent += onRemoved;
            try
            {
                Hosted<IEncountersManager>(Address, manager =>
                {
                    manager.GetProviderEncounters(Guid.NewGuid(), false, DateTime.Today, false, new Guid[0]);
                    manager.GetProviderEncounters(Guid.NewGuid(), false, DateTime.Today, false, new Guid[0]);
                    Assert.Single(added);
                    Assert.Empty(removed);

                    ((IClientChannel)manager).Close();
                    for (int i = 0; i < 50 && removed.Count == 0; i++)
                    {
                        Thread.Sleep(100);
                    }
                });
                Assert.Equal(added, removed);
            }
            finally
            {
                SessionManager.SessionAddedEvent -= onAdded;
                SessionManager.SessionRemovedEvent -= onRemoved;
            }
        }
    
        [Fact]
        public void SignedInUserStaysWithTheClientSession()
        {
            NewDatabase();
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO user_mstr (user_id, login_id, password, last_name, first_name, mi) VALUES (@user_id, @login_id, @password, @last_name, @first_name, @mi)",
                    new SmartParam("@user_id", 7), new SmartParam("@login_id", "alane"), new SmartParam("@password", "x1"),
                    new SmartParam("@last_name", "Lane"), new SmartParam("@first_name", "Ada"), new SmartParam("@mi", "B"));
            }

            // The session contexts the API host's constructor sets up for each session.
            EventHandler<SessionEventArgs> onAdded = (s, e) =>
            {
                AuditLog.LoadAuditSettings(e.SessionId, Settings.MainDbDriver, Settings.MainDbConnectionString);
                SigEventClient.AddContext(e.SessionId);
            };
            SessionManager.SessionAddedEvent += onAdded;
            try
            {
                Hosted<IUserSecurityManager>(UserSecurityAddress, security =>
                {
                    Assert.True(security.Login("alane", "x1"));
                    Assert.True(security.Ping());
                    security.KeepAlive();
                });
            }
            finally
            {
                SessionManager.SessionAddedEvent -= onAdded;
            }

            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                Assert.Equal(1, db.ExecuteSmartValue("SELECT COUNT(*) FROM audit_log WHERE audit_event = @audit_event", new SmartParam("@audit_event", "SuccessfulLogOn")).GetInt32Safe());
            }
        }
    }
}
