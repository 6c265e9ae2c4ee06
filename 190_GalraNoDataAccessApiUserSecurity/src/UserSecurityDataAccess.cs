using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.Api.UserSecurity
{
    /// <summary>
    /// A user reaches a practice through the security groups he belongs to (user_group_xref,
    /// security_groups), the same way the organization lists are built.
    /// </summary>
    [InProcServiceBehavior]
    public class UserSecurityDataAccess : InProcServiceBase, IUserSecurityDataAccess
    {
        private const string PracticeAccessSql = "SELECT COUNT(*) FROM user_group_xref x, security_groups g WHERE x.group_id = g.group_id AND x.user_id = @user_id AND g.practice_id = @practice_id";

        [OperationBehavior(TransactionScopeRequired = false)]
        public int AuthenticateUser(string loginId, string encryptedPassword)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                var userId = db.ExecuteSmartValue("SELECT user_id FROM user_mstr WHERE login_id = @login_id AND password = @password",
                    new SmartParam("@login_id", loginId), new SmartParam("@password", encryptedPassword));

                return userId.IsNull ? -1 : userId.GetInt32();
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public int AuthenticateUserPractice(string loginId, string encryptedPassword, string practiceId)
        {
            var userId = AuthenticateUser(loginId, encryptedPassword);
            return userId != -1 && ValidateSelectPractice(userId, practiceId) ? userId : -1;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool ValidateSelectPractice(int userId, string practiceId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return db.ExecuteSmartValue(PracticeAccessSql, new SmartParam("@user_id", userId), new SmartParam("@practice_id", practiceId)).GetInt32Safe() > 0;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public IEnumerable<Permission> LoadPermissions(int userId, string practiceId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var permissions = new SmartDataTable("SELECT p.permission_type, p.token_type, p.position FROM security_group_permissions p, user_group_xref x, security_groups g " +
                "WHERE p.group_id = g.group_id AND x.group_id = g.group_id AND x.user_id = @user_id AND g.practice_id = @practice_id", db,
                new SmartParam("@user_id", userId), new SmartParam("@practice_id", practiceId)))
            {
                // Materialized before the table is disposed.
                return permissions.Select(p => new Permission(
                    (PermissionType)Enum.Parse(typeof(PermissionType), p["permission_type"].GetString()),
                    (PermissionTokenType)Enum.Parse(typeof(PermissionTokenType), p["token_type"].GetString()),
                    Convert.ToInt64(p["position"].Value))).ToArray();
            }
        }

        /// <summary>
        /// The password changes only where the original one matches.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when the original password is wrong.</exception>
        [OperationBehavior(TransactionScopeRequired = false)]
        public void UpdatePassword(int userId, string originalEncryptedPassword, string updatedEncryptedPassword)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                if (db.ExecuteNonQuery("UPDATE user_mstr SET password = @new_password WHERE user_id = @user_id AND password = @password",
                    new SmartParam("@new_password", updatedEncryptedPassword), new SmartParam("@user_id", userId), new SmartParam("@password", originalEncryptedPassword)) == 0)
                {
                    throw new InvalidOperationException("The password was not changed. The original password is not valid.");
                }
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool ValidatePin(int userId, string encryptedPin)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return db.ExecuteSmartValue("SELECT COUNT(*) FROM user_mstr WHERE user_id = @user_id AND pin = @pin",
                    new SmartParam("@user_id", userId), new SmartParam("@pin", encryptedPin)).GetInt32Safe() > 0;
            }
        }

        /// <summary>
        /// True while the database answers and still holds the user.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool Ping(int userId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                return db.ExecuteSmartValue("SELECT COUNT(*) FROM user_mstr WHERE user_id = @user_id", new SmartParam("@user_id", userId)).GetInt32Safe() > 0;
            }
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public void RefreshListCache()
        {
            ListCache.Refresh();
        }
    }
}
