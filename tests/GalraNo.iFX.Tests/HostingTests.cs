using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Encounters;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.SessionManagement;
using Xunit;

namespace GalraNo.iFX.Tests
{
    /// <summary>
    /// Starts the hosting code that the API host's OnStart runs after its licence check, with the
    /// host's config, and calls a Manager service over WCF on localhost.
    /// </summary>
    public class HostingTests : IDisposable
    {
        private const string Address = "net.tcp://localhost:8701/GalraNo/EncountersManager";
        private bool _started;

        public HostingTests()
        {
            // A new database from the current schema each run.
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
            HostHelpers.Start(new LaunchHost(() => _started = true));
        }

        public void Dispose()
        {
            HostHelpers.Close();
        }

        [Fact]
        public void HostedManagerAnswersOverWcf()
        {
            var factory = new ChannelFactory<IEncountersManager>(new NetTcpBinding(SecurityMode.None), Address);
            var encounters = factory.CreateChannel().GetProviderEncounters(Guid.NewGuid(), false, DateTime.Today, false, new Guid[0]);
            factory.Close();

            Assert.True(_started);
            Assert.Empty(encounters);
        }

        [Fact]
        public void ClientSessionOpensOnFirstCallAndClosesWithTheChannel()
        {
            var added = new List<string>();
            var removed = new List<string>();
            EventHandler<SessionEventArgs> onAdded = (s, e) => added.Add(e.SessionId);
            EventHandler<SessionEventArgs> onRemoved = (s, e) => removed.Add(e.SessionId);
            SessionManager.SessionAddedEvent += onAdded;
            SessionManager.SessionRemovedEvent += onRemoved;
            try
            {
                var factory = new ChannelFactory<IEncountersManager>(new NetTcpBinding(SecurityMode.None), Address);
                var channel = factory.CreateChannel();
                channel.GetProviderEncounters(Guid.NewGuid(), false, DateTime.Today, false, new Guid[0]);
                channel.GetProviderEncounters(Guid.NewGuid(), false, DateTime.Today, false, new Guid[0]);
                Assert.Single(added);
                Assert.Empty(removed);

                ((IClientChannel)channel).Close();
                factory.Close();
                for (int i = 0; i < 50 && removed.Count == 0; i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Equal(added, removed);
            }
            finally
            {
                SessionManager.SessionAddedEvent -= onAdded;
                SessionManager.SessionRemovedEvent -= onRemoved;
            }
        }
    }
}
