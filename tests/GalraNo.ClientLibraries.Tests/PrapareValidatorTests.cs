using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GalraNo.WebForm.Validation;
using PrapareGateway;
using Xunit;

namespace GalraNo.ClientLibraries.Tests
{
    public class PrapareValidatorTests
    {
        private static string Validate(Func<string, string> edit)
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var gateway = "http://localhost:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            using (new Gateway(gateway))
            {
                var form = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "prapare-form.json"));
                return PrapareValidator.Validate(edit(form.Replace("{gateway}", gateway)));
            }
        }

        [Fact]
        public void ValidFormPasses()
        {
            Assert.Equal("Success", Validate(form => form));
        }

        [Fact]
        public void AnswerMissingFromItsPickListFails()
        {
            Assert.Equal("Invalid CurrentEmploymentSituation", Validate(form => form.Replace("Full-time work", "Astronaut")));
        }
    }
}
