using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Communications;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Medications
{
    /// <summary>
    /// Renewal requests: one by id, or those of a portal practice routed to a user, that is
    /// assigned to the user or, unassigned, in a category the user's routing rules hold.
    /// </summary>
    public class MedRenewalTransCollection : List<MedicationRenewalTransaction>
    {
        private MedRenewalTransCollection()
        {
        }

        /// <summary>
        /// Every request routed to the user, deleted and handled ones too.
        /// </summary>
        public MedRenewalTransCollection(ClientDatabaseConnection connection, string userId, string nxPracticeId, UserRoutingRulesCollection rules)
        {
            Load(connection, "1 = 1", userId, nxPracticeId, rules);
        }

        /// <summary>
        /// The user's open requests (not deleted, not handled); the read ones only when asked;
        /// newest first when asked, else oldest first.
        /// </summary>
        public MedRenewalTransCollection(ClientDatabaseConnection connection, string userId, string nxPracticeId, UserRoutingRulesCollection rules, bool includeRead, bool newestFirst = false)
        {
            Load(connection, "r.delete_ind = 'N' AND r.handled_when IS NULL" + (includeRead ? "" : " AND r.read_when IS NULL"), userId, nxPracticeId, rules);
            if (newestFirst)
                Reverse();
        }

        public MedRenewalTransCollection(ClientDatabaseConnection connection, string id)
            : this(connection, id, false)
        {
        }

        /// <summary>
        /// The request of the id; a deleted one only when asked.
        /// </summary>
        public MedRenewalTransCollection(ClientDatabaseConnection connection, string id, bool includeDeleted)
        {
            AddRange(connection.Select("SELECT " + MedicationRenewalTransaction.Columns + " FROM nx_med_renewal r WHERE r.trans_id = @p0" + (includeDeleted ? "" : " AND r.delete_ind = 'N'"), id)
                .Select(r => new MedicationRenewalTransaction(r)));
        }

        /// <summary>
        /// The handled requests routed to the rules' user.
        /// </summary>
        public static MedRenewalTransCollection LoadOutbox(ClientDatabaseConnection connection, string nxPracticeId, UserRoutingRulesCollection rules)
        {
            var items = new MedRenewalTransCollection();
            items.Load(connection, "r.delete_ind = 'N' AND r.handled_when IS NOT NULL", rules.UserId, nxPracticeId, rules);
            return items;
        }

        private void Load(ClientDatabaseConnection connection, string condition, string userId, string nxPracticeId, UserRoutingRulesCollection rules)
        {
            var values = new List<object> { nxPracticeId, userId };
            values.AddRange(rules);
            string categories = rules.Count == 0 ? "1 = 0" : "r.rr_category_name IN (" + string.Join(", ", rules.Select((c, i) => "@p" + (i + 2))) + ")";
            AddRange(connection.Select("SELECT " + MedicationRenewalTransaction.Columns + " FROM nx_med_renewal r WHERE r.nx_practice_id = @p0 AND (r.assigned_to = @p1 OR (r.assigned_to IS NULL AND " + categories + ")) AND " + condition + " ORDER BY r.request_date",
                values.ToArray()).Select(r => new MedicationRenewalTransaction(r)));
        }
    }
}
