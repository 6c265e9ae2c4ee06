using System.Collections.Generic;
using System.Linq;
using GalraNo.Data;
using GalraNo.GaldaRel.Contracts;
using GalraNo.GaldaRel.Core;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel
{
    /// <summary>
    /// The types of principal a portal item is assigned to.
    /// </summary>
    public enum EmrPrincipalTypes
    {
        User,
        Group,
        SecurityGroup
    }

    /// <summary>
    /// A user of the EMR, as the portal names the one acting.
    /// </summary>
    public class EmrUser
    {
        public string Id { get; set; }

        public string EnterpriseId { get; set; }

        public string PracticeId { get; set; }

        public string Name { get; set; }

        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// The EMR users a message may be addressed to (user_mstr), by name.
    /// </summary>
    public class EmrUsersCollection : List<EmrUser>
    {
        public static EmrUsersCollection LoadAll(ClientDatabaseConnection connection, string practiceId)
        {
            return Find(connection, practiceId, "%");
        }

        /// <summary>
        /// The users whose last or first name is like the pattern.
        /// </summary>
        public static EmrUsersCollection Find(ClientDatabaseConnection connection, string practiceId, string pattern)
        {
            var users = new EmrUsersCollection();
            users.AddRange(connection.Select("SELECT user_id, last_name, first_name FROM user_mstr WHERE last_name LIKE @p0 OR first_name LIKE @p0 ORDER BY last_name, first_name", pattern + "%")
                .Select(r => new EmrUser { Id = r["user_id"].GetString(), Name = r["last_name"].GetString() + ", " + r["first_name"].GetString(), PracticeId = practiceId }));
            return users;
        }
    }

    /// <summary>
    /// A group of users of a practice a message may be addressed to: a task group or a security
    /// group.
    /// </summary>
    public class EmrUserGroup
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsDeleted { get; set; }

        internal static IEnumerable<EmrUserGroup> Load(ClientDatabaseConnection connection, string practiceId, string groupType, string pattern)
        {
            return connection.Select("SELECT group_id, group_name, delete_ind FROM nx_user_groups WHERE practice_id = @p0 AND group_type = @p1 AND group_name LIKE @p2 ORDER BY group_name", practiceId, groupType, pattern + "%")
                .Select(r => new EmrUserGroup { Id = r["group_id"].GetString(), Name = r["group_name"].GetString(), IsDeleted = r["delete_ind"].GetBoolean() });
        }
    }

    public class EmrUserGroupsCollection : List<EmrUserGroup>
    {
        public static EmrUserGroupsCollection LoadAll(ClientDatabaseConnection connection, string practiceId)
        {
            return Search(connection, practiceId, "%");
        }

        public static EmrUserGroupsCollection Search(ClientDatabaseConnection connection, string practiceId, string pattern)
        {
            var groups = new EmrUserGroupsCollection();
            groups.AddRange(EmrUserGroup.Load(connection, practiceId, "T", pattern));
            return groups;
        }
    }

    public class EmrSecurityGroupsCollection : List<EmrUserGroup>
    {
        public static EmrSecurityGroupsCollection LoadAll(ClientDatabaseConnection connection, string practiceId)
        {
            return Search(connection, practiceId, "%");
        }

        public static EmrSecurityGroupsCollection Search(ClientDatabaseConnection connection, string practiceId, string pattern)
        {
            var groups = new EmrSecurityGroupsCollection();
            groups.AddRange(EmrUserGroup.Load(connection, practiceId, "S", pattern));
            return groups;
        }
    }

    /// <summary>
    /// Who the portal library works for: the user, enterprise and practice.
    /// </summary>
    public class EmrSession
    {
        public NGWebEntity User { get; set; }

        public Enterprise CurrentEnterprise { get; set; }

        public Contracts.Practice CurrentPractice { get; set; }
    }
}
