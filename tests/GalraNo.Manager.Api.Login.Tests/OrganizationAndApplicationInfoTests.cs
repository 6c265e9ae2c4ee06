using System;
using System.IO;
using System.Linq;
using GalraNo.Contract.Api.ApplicationInfo;
using GalraNo.Contract.Api.Organization;
using Xunit;

namespace GalraNo.Manager.Api.Login.Tests
{
    /// <summary>
    /// The organization service in-process from a logged-in session, and the application
    /// information service over WCF.
    /// </summary>
    [Collection("host")]
    public class OrganizationAndApplicationInfoTests
    {
        [Fact]
        public void OrganizationListsWhatTheUsersGroupsReachAfterTheCacheIsRefreshed()
        {
            var security = SessionServicesTests.LogIn();
            var organization = security.CreateService<IOrganizationManager>();
            Assert.Equal(new[] { "North Clinics" }, organization.GetEnterprises().Select(e => e.Name));
            Assert.Equal(new[] { "0001" }, organization.GetPractices("00001").Select(p => p.PracticeId));
            Assert.Null(organization.GetPractice("0002"));
            Assert.Equal(new[] { LoginHost.LocationId }, organization.GetLocations("0001").Select(l => l.LocationId));

            LoginHost.Insert("security_groups (group_id, enterprise_id, practice_id)", 11, "00001", "0002");
            LoginHost.Insert("user_group_xref (user_id, group_id)", 1, 11);
            Assert.Null(organization.GetPractice("0002"));
            security.RefreshListCache();
            Assert.Equal("Hill Road", organization.GetPractice("0002").Name);
        }

        [Fact]
        public void ApplicationInfoReportsDatabaseVersionUnlicensedKeyAndLogs()
        {
            var logs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            Directory.CreateDirectory(logs);
            File.WriteAllText(Path.Combine(logs, "api.log"), "started");
            var info = LoginHost.Channel<IApplicationInfoManager>(8712, "ApplicationInfoManager");

            Assert.True(info.GetDatabaseStatus());
            var application = info.GetApplicationInfo();
            Assert.Equal("5.8.1", application.ComponentVersions.Single(c => c.Name == "DB").Version);
            Assert.Equal("KEY-0001", application.LicenseKey);
            Assert.False(application.LicenseKeyValid);
            Assert.Contains("api.log", info.Logs().Select(l => l.Name));
            Assert.NotEmpty(info.Log(new LogRequest { LogName = "api.log" }).Content);
        }
    }
}
