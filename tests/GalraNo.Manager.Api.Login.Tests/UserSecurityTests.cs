using System;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Organization;
using GalraNo.Contract.Api.PersonLookup;
using GalraNo.Contract.Api.UserSecurity;
using GalraNo.iFX.Contract;
using Xunit;

namespace GalraNo.Manager.Api.Login.Tests
{
    /// <summary>
    /// The user security service over WCF, one channel (one session) a test. A fault ends the
    /// session, so it comes last.
    /// </summary>
    [Collection("host")]
    public class UserSecurityTests
    {
        private static IUserSecurityManager Open()
        {
            return LoginHost.Channel<IUserSecurityManager>(8711, "UserSecurityManager");
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndAPracticeOutsideTheUsersGroups()
        {
            var security = Open();
            Assert.False(security.Login("ada", "wrong"));
            Assert.False(security.Login("ada", "pw-1", "00001", "0002", LoginHost.LocationId, Guid.Empty, "America/Chicago"));
            Assert.True(security.Login("ada", "pw-1", "00001", "0001", LoginHost.LocationId, Guid.Empty, "America/Chicago"));
            Assert.True(security.Ping());
            security.KeepAlive();
            ((IClientChannel)security).Close();
        }

        [Fact]
        public void SelectSettingsAcceptsOnlyThePracticesOfTheUser()
        {
            var security = Open();
            Assert.True(security.Login("ada", "pw-1"));
            Assert.True(security.SelectSettings("00001", "0001", LoginHost.LocationId, Guid.Empty, "America/Chicago"));
            Assert.Throws<FaultException>(() => security.SelectSettings("00001", "0002", Guid.Empty, Guid.Empty, "America/Chicago"));
        }

        [Fact]
        public void PasswordChangesOnlyWithTheOriginalAndPinIsChecked()
        {
            var security = Open();
            Assert.True(security.Login("bob", "pw-2"));
            Assert.True(security.ValidatePin("pin-2"));
            Assert.False(security.ValidatePin("pin-1"));
            security.UpdatePassword("pw-2", "pw-3");
            Assert.False(security.Login("bob", "pw-2"));
            Assert.True(security.Login("bob", "pw-3"));
            Assert.Throws<FaultException>(() => security.UpdatePassword("pw-2", "pw-4"));
        }

        [Fact]
        public void LoginCarriesToAnotherServiceInTheClientsSessionOnly()
        {
            var session = new ClientSessionBehavior();
            var lookup = LoginHost.Channel<IPersonLookupManager>(8714, "PersonLookupManager", session);
            Assert.True(LoginHost.Channel<IUserSecurityManager>(8711, "UserSecurityManager", session).Login("ada", "pw-1", "00001", "0001", LoginHost.LocationId, Guid.Empty, "America/Chicago"));
            Assert.Equal(new[] { "Smith", "Smithers" }, lookup.Find(new LookupFilter { LastName = "Smith", PageSize = 10 }).Select(p => p.LastName));

            var other = LoginHost.Channel<IPersonLookupManager>(8714, "PersonLookupManager", new ClientSessionBehavior());
            Assert.Throws<FaultException>(() => other.Find(new LookupFilter { LastName = "Smith", PageSize = 10 }));
            // Refused before it runs: the reply's lazy query would read the missing user.
            Assert.Throws<FaultException>(() => LoginHost.Channel<IOrganizationManager>(8713, "OrganizationManager").GetEnterprises());
        }

        [Fact]
        public void LogoutEndsTheSessionsUser()
        {
            var security = Open();
            Assert.True(security.Login("ada", "pw-1"));
            security.Logout();
            Assert.Throws<FaultException>(() => security.Ping());
        }
    }
}
