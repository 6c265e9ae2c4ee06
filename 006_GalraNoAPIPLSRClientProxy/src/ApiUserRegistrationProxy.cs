/*
 * Registers and unregisters a local user with a remote PLSR service over WCF, and exposes both
 * operations to COM and to .NET callers. Either constructor fixes the database driver, connection
 * string and service URI. Each operation then opens its own database client, reads the site
 * settings from configuration_options and the user's row from user_mstr, and checks the email
 * address before any remote call. CreateClient builds a TCP channel secured by SSL and a secure
 * conversation bootstrapped by username, and names the server by a DNS identity.
 * SetProxyCredentials supplies the site ID as the username and the hashed license key as the
 * password. Both operations start the text logger on entry, stop it in finally, and rethrow any
 * failure to the caller.
 */
using System;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.Mobile.PLSR.ClientSideWCF;
using GalraNo.Mobile.PLSR.ClientSideWCF.PLSRHostServicesProxy;
using System.ServiceModel.Channels;


namespace GalraNo.API.PLSR.ClientProxy
{
    /// <summary>
    /// The class has a fixed CLSID and no generated class interface, so COM clients reach it only
    /// through IApiUserRegistrationProxy.
    /// </summary>
    [Guid("531490B9-022A-4927-96E0-0F6B90F956A9")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ApiUserRegistrationProxy : IApiUserRegistrationProxy
    {
        /// <summary>
        /// Every later DatabaseClient reuses this driver type and the connection string below, so
        /// all lookups in one instance go to the same database.
        /// </summary>
        private readonly DatabaseDriver _databaseDriver;
        private readonly string _connectionString;
        /// <summary>
        /// Service endpoint. It stays null in the COM path when the URI option is empty, and
        /// CreateClient reads its Host, so it must be set before a client is built.
        /// </summary>
        private Uri _plsrUri;

        // Called from COM when created.
        public ApiUserRegistrationProxy()
        {
            // The COM path has no arguments, so the connection details and the service URI are
            // taken from the process instance's database. Only the values are kept; the client
            // itself is disposed here.
            using (DatabaseClient aDB = new DatabaseClient(InstanceMgr.ProcessInstance))
            {
                _databaseDriver = aDB.DBDriver.DBDriverType;
                _connectionString = aDB.ConnectionString;
                // The service URI is the API/PLSR Client/URI option; when it is missing,
                // RegisterUser reports that before any call is made.
                string plsrUri = aDB.ExecuteSmartValue(
                    "SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
                    new SmartParam("@app_nameParam", "API"),
                    new SmartParam("@instance_nameParam", "PLSR Client"),
                    new SmartParam("@key_nameParam", "URI")).GetString();
                if (!string.IsNullOrEmpty(plsrUri))
                {
                    // A non-empty but malformed value makes the Uri constructor throw
                    // UriFormatException, so COM creation fails instead of keeping a bad URI.
                    _plsrUri = new Uri(plsrUri);
                }
            }
        }

        // Called from .NET code
        public ApiUserRegistrationProxy(DatabaseDriver dbDriver, string connectionString, Uri plsrUri)
        {
            // No database read happens here: the caller supplies all three values, and a null
            // plsrUri is kept as given.
            _databaseDriver = dbDriver;
            _connectionString = connectionString;
            _plsrUri = plsrUri;
        }

        /// <summary>
        /// Looks up the site settings and the user, validates the email, then calls the service. A
        /// status other than RegistrationSucceeded is logged as a warning and the method returns
        /// normally instead of throwing.
        /// </summary>
        public void RegisterUser(int userID)
        {
            try
            {
                // Logging starts before anything else, so every message, failures included,
                // reaches the ApiUserRegistrationProxyLog text writer.
                Logger.StartLogging(new TextLogWriter("ApiUserRegistrationProxyLog", "LogFiles\\ApiUserRegistrationProxyLog.txt"));
                Logger.LevelSettings.EnableAllLevels();
                Logger.Info("RegisterUser called with userID: " + userID);

                using (DatabaseClient aDB = new DatabaseClient(InstanceMgr.ProcessInstance, _databaseDriver, _connectionString))
                {
                    // The value read here is the URI option and serves only as a presence check;
                    // the endpoint itself comes from _plsrUri.
                    string clientID = aDB.ExecuteSmartValue(
                        "SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
                        new SmartParam("@app_nameParam", "API"),
                        new SmartParam("@instance_nameParam", "PLSR Client"),
                        new SmartParam("@key_nameParam", "URI")).GetString();
                    if (string.IsNullOrEmpty(clientID))
                    {
                        Logger.Error("The API/PLSR Client/URI setting is missing or null in the configuration_options table");
                        throw new Exception("The API/PLSR Client/URI setting is missing or null in the configuration_options table");
                    }

                    // SiteID must hold a GUID string. Guid.Parse below throws FormatException for
                    // any other text and ArgumentNullException when the value is null.
                    string SiteID = aDB.ExecuteSmartValue(
                        "SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
                        new SmartParam("@app_nameParam", "API"),
                        new SmartParam("@instance_nameParam", "PLSR Client"),
                        new SmartParam("@key_nameParam", "SiteID")).GetString();

                    string uSQL = "SELECT email_login_id, last_name, first_name, mi, login_id, password FROM user_mstr WHERE user_id = @user_id";
                    using (SmartDataTable sdt = new SmartDataTable(uSQL, aDB, new SmartParam("@user_id", userID)))
                    {
                        // An unknown user id stops here with ArgumentException, before the email
                        // check or any remote call.
                        if (sdt.Count == 0)
                        {
                            throw new ArgumentException("Specified user id was not found, id = '" + userID + "'");
                        }

                        string emailLoginID = sdt[0]["email_login_id"].GetString();
                        string loginID = sdt[0]["login_id"].GetString();
                        string password = sdt[0]["password"].GetString();
                        // The display name is "last, first" plus the middle initial when one is
                        // present; for example Smith, Jane and Q give "Smith, Jane Q".
                        string userName = sdt[0]["last_name"].GetString() + ", " + sdt[0]["first_name"].GetString();
                        if (sdt[0]["mi"].GetString().Length > 0)
                        {
                            userName += " " + sdt[0]["mi"].GetString();
                        }
                        if (!IsValidEmailAddress(emailLoginID))
                        {
                            if (string.IsNullOrEmpty(emailLoginID))
                            {
                                // Only the logged and thrown text changes, so an empty address
                                // reads as "(Blank)" instead of "()".
                                emailLoginID = "Blank";
                            }
                            Logger.Error("The User's email address (" + emailLoginID + ") is not valid, please enter a valid email address");
                            throw new Exception("The User's email address (" + emailLoginID + ") is not valid, please enter a valid email address");
                        }

                        // Each call builds a fresh client that already has its credentials set.
                        PLSRServiceClient hostClient = CreateClient();

                        if (hostClient.RegisterUser(Guid.Parse(SiteID), userID, emailLoginID, userName, loginID, password) == RegistrationStatus.RegistrationSucceeded)
                        {
                            Logger.Info("Registering user id = '" + userID + "' succeeded");
                        }
                        else
                        {
                            Logger.Warning("Email " + emailLoginID + " for User id = '" + userID + "' already Registered and Active on another site.");
                            return;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Rethrowing lets the finally block stop the logger while the caller still sees
                // the failure.
                throw err;
            }
            finally
            {
                // Runs on success, on the early return and on failure, so the logger is stopped on
                // every exit path.
                Logger.StopLogging();
            }
        }

        /// <summary>
        /// Opens a second DatabaseClient of its own, which during RegisterUser is open alongside
        /// the outer one, and reads the SiteID and LicenseKey options into the client's username
        /// credentials.
        /// </summary>
        private void SetProxyCredentials(PLSRServiceClient hostClient)
        {
            // Now add our username and password to the HostClient.ClientCredentials
            using (DatabaseClient aDB = new DatabaseClient(InstanceMgr.ProcessInstance, _databaseDriver, _connectionString))
            {
                hostClient.ClientCredentials.UserName.UserName = aDB.ExecuteSmartValue(
                    "SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
                    new SmartParam("@app_nameParam", "API"),
                    new SmartParam("@instance_nameParam", "PLSR Client"),
                    new SmartParam("@key_nameParam", "SiteID")).GetString();
                // The password is the Base64 form of the SHA-1 digest of the LicenseKey option, so
                // the raw key is not placed in the credentials. SHA-1 gives 20 bytes, which encode
                // to 28 characters.
                hostClient.ClientCredentials.UserName.Password = Hash
                                                                 (aDB.ExecuteSmartValue(
                    "SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
                    new SmartParam("@app_nameParam", "API"),
                    new SmartParam("@instance_nameParam", "PLSR Client"),
                    new SmartParam("@key_nameParam", "LicenseKey")).GetString());
            }
        }

        /// <summary>
        /// Encodes the key as UTF-8, hashes it with SHA-1 and returns Base64. A null key throws
        /// from GetBytes.
        /// </summary>
        private string Hash(string licenseKey)
        {
            byte[] data = UTF8Encoding.UTF8.GetBytes(licenseKey);
            var sha = HashAlgorithm.Create("SHA1");
            byte[] hashedLicKey = sha.ComputeHash(data);
            return Convert.ToBase64String(hashedLicKey);
        }

        public static bool IsValidEmailAddress(string sEmail)
        {
            if (sEmail == null)
            {
                return false;
            }
            return Regex.IsMatch(sEmail, @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        }

        /// <summary>
        /// Runs the same settings lookup, user lookup and email check as RegisterUser but skips the
        /// URI presence check. It then asks the service to drop the user for this site.
        /// </summary>
        public void UnRegisterUser(int userID)
        {
            try
            {
                Logger.StartLogging(new TextLogWriter("ApiUserRegistrationProxyLog", "LogFiles\\ApiUserRegistrationProxyLog.txt"));
                Logger.LevelSettings.EnableAllLevels();
                Logger.Info("UnRegisterUser called with userID: " + userID);

                using (DatabaseClient aDB = new DatabaseClient(InstanceMgr.ProcessInstance, _databaseDriver, _connectionString))
                {
                    string siteID = aDB.ExecuteSmartValue(
                        "SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
                        new SmartParam("@app_nameParam", "API"),
                        new SmartParam("@instance_nameParam", "PLSR Client"),
                        new SmartParam("@key_nameParam", "SiteID")).GetString();

                    string uSQL = "SELECT email_login_id, last_name, first_name, mi, login_id, password FROM user_mstr WHERE user_id = @user_id";
                    using (SmartDataTable sdt = new SmartDataTable(uSQL, aDB, new SmartParam("@user_id", userID)))
                    {
                        if (sdt.Count == 0)
                        {
                            throw new ArgumentException("Specified user id was not found, id = '" + userID + "'");
                        }

                        string emailLoginID = sdt[0]["email_login_id"].GetString();
                        string loginID = sdt[0]["login_id"].GetString();
                        string password = sdt[0]["password"].GetString();
                        string userName = sdt[0]["last_name"].GetString() + ", " + sdt[0]["first_name"].GetString();
                        if (sdt[0]["mi"].GetString().Length > 0)
                        {
                            userName += " " + sdt[0]["mi"].GetString();
                        }
                        if (!IsValidEmailAddress(emailLoginID))
                        {
                            if (string.IsNullOrEmpty(emailLoginID))
                            {
                                emailLoginID = "Blank";
                            }
                            Logger.Error("The User's email address (" + emailLoginID + ") is not valid, please enter a valid email address");
                            throw new Exception("The User's email address (" + emailLoginID + ") is not valid, please enter a valid email address");
                        }

                        PLSRServiceClient hostClient = CreateClient();

                        // Only the site GUID and the user id go to the service, and no status
                        // comes back, so the call counts as done unless it throws.
                        hostClient.UnregisterUser(Guid.Parse(siteID), userID);
                    }
                }
            }
            catch (Exception err)
            {
                // The message is written while the logger is still running; finally stops it
                // afterwards.
                Logger.Error(err.Message);
                throw err;
            }
            finally
            {
                Logger.StopLogging();
            }
        }

        /// <summary>
        /// Builds a binary-encoded TCP binding. The username-over-transport element bootstraps a
        /// secure conversation session, and both security layers include timestamps and use the
        /// default algorithm suite.
        /// </summary>
        private CustomBinding CreateCustomBinding()
        {
            var encode = new BinaryMessageEncodingBindingElement();
            var tcpTransportBindingElement = new TcpTransportBindingElement();
            TransportSecurityBindingElement entryElement = SecurityBindingElement.CreateUserNameOverTransportBindingElement();
            entryElement.DefaultAlgorithmSuite = SecurityAlgorithmSuite.Default;
            entryElement.IncludeTimestamp = true;
            SecurityBindingElement securityBindingElement = SecurityBindingElement.CreateSecureConversationBindingElement(entryElement);
            securityBindingElement.DefaultAlgorithmSuite = SecurityAlgorithmSuite.Default;
            securityBindingElement.IncludeTimestamp = true;
            var sslStreamSecurityBindingElement = new SslStreamSecurityBindingElement();

            // The transport element comes last in the array, as CustomBinding requires. The SSL
            // stream element supplies TLS on the TCP connection.
            BindingElement[] bindingElements = { encode, securityBindingElement, sslStreamSecurityBindingElement, tcpTransportBindingElement };
            CustomBinding binding = new CustomBinding(bindingElements);
            return binding;
        }

        /// <summary>
        /// Combines _plsrUri, a DNS identity, the custom binding and the credentials into a ready
        /// client.
        /// </summary>
        private PLSRServiceClient CreateClient()
        {
            string host = _plsrUri.Host;
            string serviceBusDomain = "www.host.example";

            // Verify the host (must be one of our 2 primary sites w/o the <host>-services nomenclature)...
            if ((host == "plsr.host.example") || (host == "plsrdev.host.example"))
            {
                serviceBusDomain = host;
            }
            var identity = new DnsEndpointIdentity(serviceBusDomain);
            var endPoint = new EndpointAddress(_plsrUri, identity);

            CustomBinding binding = CreateCustomBinding();
            var hostClient = new PLSRServiceClient(binding, endPoint);

            // Credentials are set before the client is returned and opened, because WCF client
            // credentials cannot be changed once the channel is open.
            SetProxyCredentials(hostClient);

            return hostClient;
        }

    }


}
