using System;
using System.Configuration;
using System.Messaging;
using GalraNo.Data;
using GalraNo.Hosted.Contract.GenericAuditing;
using GalraNo.Hosted.GenericAudit.Client;
using Xunit;

namespace GalraNo.ClientLibraries.Tests
{
    public class AuditClientTests
    {
        public class Patient
        {
            public string Name { get; set; }
        }

        [Fact]
        public void AuditEventReachesTheConfiguredQueue()
        {
            // Mono's System.Messaging reaches its queues through RabbitMQ.
            Environment.SetEnvironmentVariable("MONO_MESSAGING_PROVIDER", "rabbitmq");
            var queuePath = @".\private$\galrano_audit_" + Guid.NewGuid().ToString("N");
            using (var db = new DatabaseClient(null, DatabaseDriver.SqlClient, ConfigurationManager.ConnectionStrings["GalraNoMobile"].ConnectionString))
            {
                db.ExecuteNonQuery("DELETE FROM configuration_options WHERE app_name = 'Mobile' AND key_name = 'AuditQueuePath'");
                db.ExecuteNonQuery("INSERT INTO configuration_options (app_name, instance_name, key_name, option_value) VALUES ('Mobile', 'Global', 'AuditQueuePath', @path)",
                    new SmartParam("@path", queuePath));
            }
            var queue = new MessageQueue(queuePath) { Formatter = new XmlMessageFormatter(new[] { typeof(GenericAuditMessage) }) };

            var record = new AuditObject { Message = "Chart viewed", Data = new Patient { Name = "Ann Lee" } };
            record.SetUserID(42);
            new AuditClient().LogAudit(record);

            var sent = queue.Receive(TimeSpan.FromSeconds(10));
            var message = (GenericAuditMessage)sent.Body;
            Assert.Equal("Chart viewed", sent.Label);
            Assert.Equal(42, message.UserInt);
            Assert.Equal("None", message.UserName);
            Assert.Contains("<Name>Ann Lee</Name>", message.Data);
            Assert.Equal("", message.OldData);

            // A text longer than a label takes is cut in the label and kept whole in the body.
            var longText = new string('x', 200);
            new AuditClient().LogAudit(new AuditObject { Message = longText });
            sent = queue.Receive(TimeSpan.FromSeconds(10));
            Assert.Equal(longText.Substring(0, 124), sent.Label);
            Assert.Equal(longText, ((GenericAuditMessage)sent.Body).Message);
        }
    }
}
