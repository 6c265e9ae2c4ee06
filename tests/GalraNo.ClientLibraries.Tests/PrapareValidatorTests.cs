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
                // RestSharp loads System.Web, which on Mono takes over its domain's configuration, so
                // the validator runs in a domain of its own and the other tests keep theirs.
                var domain = AppDomain.CreateDomain("validator", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    domain.SetData("form", edit(form.Replace("{gateway}", gateway)));
                    domain.DoCallBack(ValidateInDomain);
                    return (string)domain.GetData("result");
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
        }

        private static void ValidateInDomain()
        {
            var domain = AppDomain.CurrentDomain;
            domain.SetData("result", PrapareValidator.Validate((string)domain.GetData("form")));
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

        [Fact]
        public void FormWithoutPracticeIdIsToldSoBeforeTheGatewayIsCalled()
        {
            Assert.Equal("PracticeId is required.", Validate(form => form.Replace("\"0001\"", "\"\"")));
        }

        [Fact]
        public void PediatricPatientMayAnswerThatInsuranceDoesNotApply()
        {
            Assert.Equal("Success", Validate(form => form.Replace("1980-05-01", "2015-05-01")
                .Replace("\"Private insurance\",\"MainInsuranceDetails\":\"Private insurance\"", "\"does not apply (for pediatric)\"")
                .Replace("\"RefuseToAnswerIncomeInfo\":\"\"", "\"RefuseToAnswerIncomeInfo\":\"does not apply (for pediatric)\"")));
        }
    }
}
