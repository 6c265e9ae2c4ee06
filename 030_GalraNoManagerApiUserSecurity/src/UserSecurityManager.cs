namespace GalraNo.Manager.Api.UserSecurity
{
    #region Using Directives - - - - - - - - - - - - - - - - - - - - - - - - - - -

    using GalraNo.DataAccess.Api.UserSecurity;
    using GalraNo.Engine.Api.UserTimeZone;
    using GalraNo.iFX.Contract;
    using GalraNo.iFX.Server.Core;
    using GalraNo.iFX.Server.Security;
    using GalraNo.Contract.Api;
    using System;
    using System.Globalization;
    using System.Linq;
    using GalraNo.Contract.Api.UserSecurity;
    using GalraNo.Core.Logging;
    using ListCache = GalraNo.iFX.Cache.ListCache;

    using GalraNo.Contract.Api.UserTimeZone;

    using GalraNo.Audit.Client;
    using GalraNo.SigEvents;
    using System.ServiceModel;

    #endregion

    /// <summary>
    /// GalraNo.Manager.Api.UserSecurity class.
    /// </summary>
    [IntranetServiceBehavior]
    public sealed class UserSecurityManager : ServiceBase, GalraNo.Contract.Api.UserSecurity.IUserSecurityManager
    {
        #region Fields - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        private static int _attemptNumber;

        #endregion
        
        #region Public Methods - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// Dispose the context.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false), IntranetOperationBehavior(false)]
        public override void Dispose()
        {
            if (!base.Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Attempt to login the user.
        /// </summary>
        /// <param name="loginId">Login Id.</param>
        /// <param name="encryptedPassword">Encrypted password.</param>
        /// <param name="enterpriseId">Enterprise Id.</param>
        /// <param name="practiceId">Practice Id.</param>
        /// <returns><c>true</c> when the user was successfully authenticated; otherwise false.</returns>
        [OperationBehavior(TransactionScopeRequired = false), IntranetOperationBehavior(false)]
        public bool Login(string loginId, string encryptedPassword, string enterpriseId, string practiceId, Guid locationId, Guid providerId, string timeZone)
        {
            return LoginUserPractice(loginId, encryptedPassword, enterpriseId, practiceId, locationId, providerId, timeZone);
        }

        /// <summary>
        /// Login user.
        /// </summary>
        /// <param name="loginId">Login Id.</param>
        /// <param name="encryptedPassword">Encrypted password.</param>
        /// <returns><c>true</c> when user successfully authenticated; otherwise false.</returns>
        [OperationBehavior(TransactionScopeRequired = false), IntranetOperationBehavior(false)]
        public bool Login(string loginId, string encryptedPassword)
        {
            return LoginUser(loginId, encryptedPassword);
        }

        /// <summary>
        /// Select the enterprise and practice.
        /// </summary>
        /// <param name="enterpriseId">Enterprise Id.</param>
        /// <param name="practiceId">Practice Id.</param>
        /// <returns>Boolean result.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown when the user has not been successfully authenticated or does not have permissions to the specified practice.</exception>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool SelectSettings(string enterpriseId, string practiceId, Guid locationId, Guid providerId, string timeZone)
        {
            // If the user was not successfully authenticated, then the session's user will not be populated.
            if (base.Session.User == null)
            {
                throw new InvalidOperationException("An enterprise and practice cannot be selected. The user has not been successfully authenticated.");
            }

            bool valid;

            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                valid = dataAccess.ValidateSelectPractice(base.Session.User.UserId, practiceId);
            }

            if (valid)
            {
                base.Session.User = new User(base.Session.User.UserId, enterpriseId, practiceId);
                this.Session.GetContext<ApiContext>().LocationId = locationId;
                this.Session.GetContext<ApiContext>().ProviderId = providerId;
                base.Session.ProductId = GalraNo.iFX.Contract.SourceApplication.Gold;

                LoadTimeZone(timeZone);

                LoadPermissions();
            }
            else
            {
                // Permissions are selected with a session by session context. Since a dispose is never 
                // called on a session, this should not require a log off for the next specified
                // practice.
                throw new InvalidOperationException("The user does not have access to the selected practice.");
            }

            return valid;
        }

        /// <summary>
        /// Log the current user session out.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void Logout()
        {
            #region Logs
            Logger.Info("iFX - " + string.Format(CultureInfo.CurrentUICulture, "LoggerUserLogout: User {0}, Enterprise {1}, Practice {2}, UserId {3}",
                ListCache.Lists.Users.Where(u => u.UserId == base.Session.User.UserId).Select(u => (u.LastName + ", " + u.FirstName + " " + u.MiddleInitial).Trim()).SingleOrDefault(),
                base.Session.User.EnterpriseId,
                base.Session.User.PracticeId,
                base.Session.User.UserId));
            #endregion
            AuditLog.Context[Session.SessionId].ApplicationAccess.UserLogOff();
            SigEventClient.Context[Session.SessionId].ApplicationAccess.ValidLogoutEHR();
            base.Session.User = null;
        }

        /// <summary>
        /// Update the user password.
        /// </summary>
        /// <param name="originalEncryptedPassword">Original encrypted password.</param>
        /// <param name="updatedEncryptedPassword">Updated encrypted password.</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void UpdatePassword(string originalEncryptedPassword, string updatedEncryptedPassword)
        {
            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                dataAccess.UpdatePassword(base.Session.User.UserId, originalEncryptedPassword, updatedEncryptedPassword);
            }
        }

        /// <summary>
        /// Keeps the connection between the Ifx and the Api alive
        /// If the connection closes then the user must log in again
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void KeepAlive()
        {
            // do nothing
        }

        /// <summary>
        /// Validate the Pin against Security
        /// </summary>
        /// <param name="encryptedPin">Encrypted Pin.</param>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool ValidatePin(string encryptedPin)
        {
            bool result;

            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                result = dataAccess.ValidatePin(base.Session.User.UserId, encryptedPin);
            }

            return result;
        }

        /// <summary>
        /// Keeps the connection between the Ifx and the Api alive
        /// If the connection closes then the user must log in again
        /// </summary>
        /// <returns>Boolean result.</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool Ping()
        {
            bool result;

            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                result = dataAccess.Ping(base.Session.User.UserId);
            }

            return result;
        }

        /// <summary>
        /// Refreshes the application list cache
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false), IntranetOperationBehavior(false)]
        public void RefreshListCache()
        {
            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                dataAccess.RefreshListCache();
            }
        }

        #endregion - - - - - - - - - - - - - - - - - - - - - - - - - - - - Methods

        #region Private Methods - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// Attempt to login the user.
        /// </summary>
        /// <param name="loginId">Login Id.</param>
        /// <param name="encryptedPassword">Encrypted password.</param>
        /// <returns><c>true</c> when the user was successfully authenticated; otherwise false.</returns>
        private bool LoginUser(string loginId, string encryptedPassword)
        {
            if (base.Session.User != null)
            {
                this.Logout();
            }

            int userId = -1;
            bool isSuccessful = false;

            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                userId = dataAccess.AuthenticateUser(loginId, encryptedPassword);

                if (userId != -1)
                {
                    isSuccessful = true;
                    base.Session.User = new User(userId, string.Empty, string.Empty);
                    this.WriteSuccessfulLoginEventToLogs();
                    _attemptNumber = 0;
                }
                else
                {
                    this.WriteFailedLoginEventToLogs(loginId, encryptedPassword, "00000", "0000", Convert.ToString(SourceApplication.Gold));
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// Attempt to login the user.
        /// </summary>
        /// <param name="loginId">Login Id.</param>
        /// <param name="encryptedPassword">Encrypted password.</param>
        /// <param name="enterpriseId">Enterprise Id.</param>
        /// <param name="practiceId">Practice Id.</param>
        /// <returns><c>true</c> when the user was successfully authenticated; otherwise false.</returns>
        /// <exception cref="ArgumentNullException">Thrown when practice or enterprise Ids are empty or null.</exception>
        private bool LoginUserPractice(string loginId, string encryptedPassword, string enterpriseId, string practiceId, Guid locationId, Guid providerId, string timeZone)
        {
            if (string.IsNullOrEmpty(practiceId))
            {
                throw new ArgumentNullException("PracticeId", "The parameter is required.");
            }

            if (string.IsNullOrEmpty(enterpriseId))
            {
                throw new ArgumentNullException("EnterpriseId", "The parameter is required.");
            }

            if (base.Session.User != null)
            {
                this.Logout();
            }

            bool isSuccessful = false;
            int userId = -1;

            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                userId = dataAccess.AuthenticateUserPractice(loginId, encryptedPassword, practiceId);
            }

            if (userId != -1)
            {
                isSuccessful = true;
                base.Session.User = new User(userId, enterpriseId, practiceId);
                this.Session.GetContext<ApiContext>().LocationId = locationId;
                this.Session.GetContext<ApiContext>().ProviderId = providerId;
                base.Session.ProductId = GalraNo.iFX.Contract.SourceApplication.Gold;

                LoadTimeZone(timeZone);

                LoadPermissions();
                this.WriteSuccessfulLoginEventToLogs();
                _attemptNumber = 0;
            }
            else
            {
                this.WriteFailedLoginEventToLogs(loginId, encryptedPassword, enterpriseId, practiceId, string.Empty);
            }

            return isSuccessful;
        }

        private void WriteSuccessfulLoginEventToLogs()
        {
            var userFullName = ListCache.Lists.Users.Where(u => u.UserId == base.Session.User.UserId).Select(u => (u.LastName + ", " + u.FirstName + " " + u.MiddleInitial).Trim()).SingleOrDefault();
            Logger.Info("iFX - " + string.Format(CultureInfo.CurrentUICulture, "LoggerUserLogin: User {0}, Enterprise {1}, Practice {2}, UserId {3}",
                userFullName,
                base.Session.User.EnterpriseId,
                base.Session.User.PracticeId,
                base.Session.User.UserId));
            AuditLog.Context[Session.SessionId].ApplicationAccess.SuccessfulLogOn(SourceApplication.Gold.ToString(),
                string.IsNullOrEmpty(base.Session.User.EnterpriseId) ? "00000" : base.Session.User.EnterpriseId,
                string.IsNullOrEmpty(base.Session.User.PracticeId) ? "0000" : base.Session.User.PracticeId,
                base.Session.User.UserId, ++_attemptNumber, userFullName
                );
            SigEventClient.Context[Session.SessionId].ApplicationAccess.ValidLogin(
                base.Session.User.EnterpriseId,
                base.Session.User.PracticeId,
                base.Session.User.UserId,
                userFullName,
                string.Empty,
                string.Empty);      
        }

        private void WriteFailedLoginEventToLogs(string loginId, string encryptedPassword, string enterpriseId, string practiceId, string productId)
        {
            AuditLog.Context[Session.SessionId].ApplicationAccess.LogOnAttemptInvalidLoginIdOrPassword(productId,
                      enterpriseId,
                      practiceId,
                      ++_attemptNumber,
                      loginId,
                      string.Empty);
        }

        /// <summary>
        /// Puts the time-zone settings for the selected time zone into the session.
        /// </summary>
        private void LoadTimeZone(string timeZone)
        {
            TimeZoneSettings timeZoneSettings;
            using (var engine = base.CreateService<ITimeZoneSettingsEngine>())
            {
                timeZoneSettings = engine.GetTimeZoneSettings(timeZone);
            }
            this.Session.GetContext<ApiContext>().TimeZoneSettings = timeZoneSettings;
            base.Session.TimeZonesEnabled = timeZoneSettings.TimeZonesEnabled;
            base.Session.TimeZoneReferenceId = timeZoneSettings.TimeZoneReferenceId;
            base.Session.TimeZone = timeZone;
        }

        /// <summary>
        /// Load the user permissions.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown when no user is selected.</exception>
        private void LoadPermissions()
        {
            // When the user is updating their password from a successful log in to their first
            // business unit, the user object will be null as there is no indication as to what
            // the business context will be prior to token login. The iFX will make a log out call.
            if (base.Session.User == null)
            {
                throw new InvalidOperationException("Permissions cannnot be loaded. The user has not been successfully authenticated.");
            }

            using (var dataAccess = base.CreateService<IUserSecurityDataAccess>())
            {
                var permissions = dataAccess.LoadPermissions(base.Session.User.UserId, base.Session.User.PracticeId).ToArray();
                base.Session.User.Permissions = new iFX.PermissionSets.PermissionSet(permissions);
            }
        }

        #endregion - - - - - - - - - - - - - - - - - - - - - - - - Private Methods

    }
}
