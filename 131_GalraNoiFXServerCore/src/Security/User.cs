namespace GalraNo.iFX.Server.Security
{
    using System.Linq;
    using GalraNo.iFX.Cache;
    using GalraNo.iFX.Contract.Common;
    using GalraNo.iFX.PermissionSets;

    /// <summary>
    /// The signed-in user of a session, in the enterprise and practice selected, with the
    /// permissions loaded for them.
    /// </summary>
    public class User : IUser
    {
        public User(int userId, string enterpriseId, string practiceId)
        {
            UserId = userId;
            EnterpriseId = enterpriseId;
            PracticeId = practiceId;
        }

        public int UserId { get; private set; }

        public string EnterpriseId { get; private set; }

        public string PracticeId { get; private set; }

        /// <summary>
        /// The user's full name from the user list, "Last, First MI".
        /// </summary>
        public string UserName
        {
            get
            {
                var user = ListCache.Lists.Users.SingleOrDefault(u => u.UserId == UserId);
                return user == null ? null : (user.LastName + ", " + user.FirstName + " " + user.MiddleInitial).Trim();
            }
        }

        public PermissionSet Permissions { get; set; }

        /// <summary>
        /// True when the permission was granted; false while no permissions are loaded.
        /// </summary>
        public bool HasPermission(PermissionType type, PermissionTokenType tokenType, long position)
        {
            return Permissions != null && Permissions.Contains(type, tokenType, position);
        }

        public bool HasPermission(PermissionType type, PermissionTokenType tokenType, PermPos position)
        {
            return HasPermission(type, tokenType, (long)position);
        }

        public bool HasPermission(PermissionType type, PermissionTokenType tokenType, Perms position)
        {
            return HasPermission(type, tokenType, (long)position);
        }

        public bool HasPermission(PermissionType type, PermissionTokenType tokenType, AreaEntityList position)
        {
            return HasPermission(type, tokenType, (long)position);
        }

        /// <summary>
        /// True when the operation (a security position) was granted in any form.
        /// </summary>
        public bool OperationAllowed(long operation)
        {
            return Permissions != null && Permissions.Contains(operation);
        }
    }
}
