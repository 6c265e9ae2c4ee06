using System;
using System.IO;
using System.Linq;
using GalraNo.Contract.Api.ApplicationInfo;
using Xunit;

namespace GalraNo.Manager.Api.Login.Tests
{
    /// <summary>
    /// The application information service over WCF.
    /// </summary>
    [Collection("host")]
    public class ApplicationInfoTests
    {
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
