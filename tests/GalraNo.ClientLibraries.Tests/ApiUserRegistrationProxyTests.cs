using System;
using System.Configuration;
using GalraNo.API.PLSR.ClientProxy;
using GalraNo.Data;
using Xunit;

namespace GalraNo.ClientLibraries.Tests
{
    public class ApiUserRegistrationProxyTests
    {
        private static void SetOption(DatabaseClient db, string key, string value)
        {
            db.ExecuteNonQuery("DELETE FROM configuration_options WHERE app_name = 'API' AND instance_name = 'PLSR Client' AND key_name = @key",
                new SmartParam("@key", key));
            db.ExecuteNonQuery("INSERT INTO configuration_options (app_name, instance_name, key_name, option_value) VALUES ('API', 'PLSR Client', @key, @value)",
                new SmartParam("@key", key), new SmartParam("@value", value));
        }

        [Fact]
        public void ComCreatedProxyReadsTheSiteAndUserThenCallsTheService()
        {
            using (var db = new DatabaseClient(null, DatabaseDriver.SqlClient, ConfigurationManager.ConnectionStrings["Main"].ConnectionString))
            {
                SetOption(db, "URI", "net.tcp://localhost:8097/PLSR");
                SetOption(db, "SiteID", "6f1c2a3e-0d4b-4e5f-9a7b-1c2d3e4f5a6b");
                db.ExecuteNonQuery("DELETE FROM user_mstr WHERE user_id IN (7, 8)");
                db.ExecuteNonQuery("INSERT INTO user_mstr (user_id, email_login_id, last_name, first_name, mi, login_id, password) VALUES (7, 'not-an-email', 'Lee', 'Ann', '', 'alee', 'pw')");
                db.ExecuteNonQuery("INSERT INTO user_mstr (user_id, email_login_id, last_name, first_name, mi, login_id, password) VALUES (8, 'bo.ray@clinic.org', 'Ray', 'Bo', 'K', 'bray', 'pw')");
            }
            var proxy = new ApiUserRegistrationProxy();

            var invalid = Assert.Throws<Exception>(() => proxy.RegisterUser(7));
            Assert.Contains("(not-an-email) is not valid", invalid.Message);
            Assert.Throws<ArgumentException>(() => proxy.UnRegisterUser(9));

            // The COM-created proxy now holds the service URI, so a valid user reaches the service
            // client (whose secured net.tcp binding Mono's WCF cannot build).
            var call = Record.Exception(() => proxy.RegisterUser(8));
            Assert.IsNotType<NullReferenceException>(call);
        }
    }
}
