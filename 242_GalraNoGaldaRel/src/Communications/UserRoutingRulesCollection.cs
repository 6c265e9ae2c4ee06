using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Communications
{
    /// <summary>
    /// The request categories of a portal practice routed to a user (nx_user_routing_rules).
    /// </summary>
    public class UserRoutingRulesCollection : List<string>
    {
        public UserRoutingRulesCollection(ClientDatabaseConnection connection, string userId, string nxPracticeId, MessageCategories category)
        {
            UserId = userId;
            NXPracticeId = nxPracticeId;
            AddRange(connection.Select("SELECT rr_category_name FROM nx_user_routing_rules WHERE user_id = @p0 AND nx_practice_id = @p1 AND category = @p2", userId, nxPracticeId, (int)category)
                .Select(r => r["rr_category_name"].GetString()));
        }

        public string UserId { get; private set; }

        public string NXPracticeId { get; private set; }
    }

    /// <summary>
    /// A node of the portal's routing: a profile a user may send as.
    /// </summary>
    public class GaldaRelRoutingNode
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The online profiles (nx_online_profiles) users of a portal practice send messages as.
    /// </summary>
    public class OnlineProfileData
    {
        public GaldaRelRoutingNode[] FetchOnlineProfileByUserPractice(string userId, string nxPracticeId)
        {
            using (var client = new GalraNo.Data.DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, GalraNo.iFX.Core.Settings.MainDbDriver, GalraNo.iFX.Core.Settings.MainDbConnectionString))
            {
                return new ClientDatabaseConnection(client).Select("SELECT profile_id, name FROM nx_online_profiles WHERE user_id = @p0 AND nx_practice_id = @p1 ORDER BY name", userId, nxPracticeId)
                    .Select(r => new GaldaRelRoutingNode { Id = r["profile_id"].GetString(), Name = r["name"].GetString() }).ToArray();
            }
        }
    }
}
