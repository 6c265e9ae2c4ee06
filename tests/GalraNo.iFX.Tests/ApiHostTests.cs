using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace GalraNo.iFX.Tests
{
    public class ApiHostTests
    {
        /// <summary>
        /// The API host started as a service under mono-service, without an imaging licence: it logs
        /// its start and the licence failure, and hosts no service.
        /// </summary>
        [Fact]
        public void UnlicensedServiceLogsTheFailureAndHostsNothing()
        {
            string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "063_GalraNoServiceApiHost", "bin", "Debug", "net48"));
            string log = Path.Combine(folder, "Logs", "GalraNoApiHost.log");
            string lockFile = Path.Combine(Path.GetTempPath(), "GalraNoApiHost.test.lock");
            File.Delete(log);
            var start = new ProcessStartInfo("mono-service", "-l:" + lockFile + " -d:" + folder + " GalraNo.Service.ApiHost.exe") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process.Start(start).WaitForExit();
            try
            {
                for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("<level>Critical</level>")); i++)
                {
                    Thread.Sleep(200);
                }
                string logged = File.ReadAllText(log);
                Assert.Contains("Starting Service (GalraNoApiHost)", logged);
                Assert.Contains("<level>Critical</level>", logged);
                // Nothing listens on the user security service's port of the host's config.
                Assert.Throws<SocketException>(() => new TcpClient("localhost", 8800));
            }
            finally
            {
                Process.GetProcessById(int.Parse(File.ReadAllText(lockFile).Trim())).Kill();
                File.Delete(lockFile);
            }
        }
    }
}
