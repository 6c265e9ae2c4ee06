using System;
using System.ServiceModel;
using GalraNo.Contract.Api.UserSecurity;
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
        public void LogoutEndsTheSessionsUser()
        {
            var security = Open();
            Assert.True(security.Login("ada", "pw-1"));
            security.Logout();
            Assert.Throws<FaultException>(() => security.Ping());
        }
    }
}
