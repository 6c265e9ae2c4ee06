using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Communications
{
    /// <summary>
    /// The message folders of a user: inbox, sent, drafts, deleted and scheduled items.
    /// </summary>
    public class GaldaRelCommunicationsCollection : List<GaldaRelCommunication>
    {
        private const string Received = "SELECT " + GaldaRelCommunication.Columns + ", r.name AS recipient_name, r.received_when, r.read_when, r.delete_ind AS recipient_delete_ind FROM nx_communications c JOIN nx_comm_recipients r ON r.comm_id = c.comm_id WHERE c.practice_id = @p0 AND r.address_id = @p1 AND r.address_type = 'User' AND c.delivery_date <= @p2";

        /// <summary>
        /// The messages delivered to the user in the practice, without their recipients and
        /// attachments; with the names of all recipients when asked.
        /// </summary>
        public static GaldaRelCommunicationsCollection GetEmrPracticeItemsLightWeight(ClientDatabaseConnection connection, string practiceId, string userId, bool loadRecipientNames = false)
        {
            var items = LoadReceived(connection, practiceId, userId, "r.delete_ind <> 'Y'");
            if (loadRecipientNames)
                items.ForEach(c => c.RecipientName = DeliveryList.Load(connection, c).ToString());
            return items;
        }

        /// <summary>
        /// The messages the user deleted from the inbox.
        /// </summary>
        public static GaldaRelCommunicationsCollection GetDeletedItems(ClientDatabaseConnection connection, string practiceId, string userId)
        {
            return LoadReceived(connection, practiceId, userId, "r.delete_ind = 'Y'");
        }

        /// <summary>
        /// The messages the user sent in the portal practice.
        /// </summary>
        public static GaldaRelCommunicationsCollection GetPracticeUserSentItems(ClientDatabaseConnection connection, string nxPracticeId, string userId)
        {
            return LoadSent(connection, "c.nx_practice_id = @p0 AND c.sender_id = @p1 AND c.delivery_date <= @p2", nxPracticeId, userId, DateTime.UtcNow);
        }

        /// <summary>
        /// The messages of the sender that have no delivery date yet.
        /// </summary>
        public static GaldaRelCommunicationsCollection GetDraftItems(ClientDatabaseConnection connection, string senderId, DeliveryAddressType senderType)
        {
            return LoadSent(connection, "c.sender_id = @p0 AND c.sender_type = @p1 AND c.delivery_date IS NULL", senderId, senderType.ToString());
        }

        /// <summary>
        /// The user's messages in the practice waiting for their delivery date.
        /// </summary>
        public static GaldaRelCommunicationsCollection GetScheduledItems(ClientDatabaseConnection connection, string practiceId, string userId)
        {
            return LoadSent(connection, "c.practice_id = @p0 AND c.sender_id = @p1 AND c.delivery_date > @p2", practiceId, userId, DateTime.UtcNow);
        }

        private static GaldaRelCommunicationsCollection LoadReceived(ClientDatabaseConnection connection, string practiceId, string userId, string condition)
        {
            var items = new GaldaRelCommunicationsCollection();
            items.AddRange(connection.Select(Received + " AND " + condition + " ORDER BY c.delivery_date DESC", practiceId, userId, DateTime.UtcNow)
                .Select(r => new GaldaRelCommunication(r)
                {
                    RecipientName = r["recipient_name"].GetString(),
                    ReceivedWhen = r["received_when"].GetDate(),
                    ReadWhen = r["read_when"].GetDate(),
                    IsDeleted = r["recipient_delete_ind"].GetBoolean()
                }));
            return items;
        }

        private static GaldaRelCommunicationsCollection LoadSent(ClientDatabaseConnection connection, string condition, params object[] values)
        {
            var items = new GaldaRelCommunicationsCollection();
            items.AddRange(connection.Select("SELECT " + GaldaRelCommunication.Columns + " FROM nx_communications c WHERE " + condition + " ORDER BY c.modify_timestamp DESC", values)
                .Select(r => new GaldaRelCommunication(r)));
            items.ForEach(c => c.RecipientName = DeliveryList.Load(connection, c).ToString());
            return items;
        }
    }
}
