using System;
using System.Linq;
using GalraNo.Data;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Communications
{
    /// <summary>
    /// A secure message of the portal (nx_communications) with its recipients and attachments. It
    /// is a draft while it has no delivery date, scheduled until that date and delivered from it.
    /// Times are UTC.
    /// </summary>
    public class GaldaRelCommunication
    {
        internal const string Columns = "c.comm_id, c.practice_id, c.nx_practice_id, c.sender_id, c.sender_type, c.sender_name, c.subject, c.body, c.high_priority_ind, c.read_receipt_ind, c.unread_notify_ind, c.unread_notify_interval, c.delivery_date, c.sent_when, c.enc_id, c.parent_comm_id, c.delete_ind";

        public GaldaRelCommunication()
        {
        }

        /// <summary>
        /// A message by its id, with its recipients and attachments; read when a recipient has
        /// opened it.
        /// </summary>
        public GaldaRelCommunication(ClientDatabaseConnection connection, string id)
        {
            var row = connection.Select("SELECT " + Columns + " FROM nx_communications c WHERE c.comm_id = @p0", id).FirstOrDefault();
            if (row == null)
                throw new ObjectNotFoundException("Message " + id + " not found.");
            Read(row);
            ToList = DeliveryList.Load(connection, this);
            Attachments = GaldaRelCommAttachmentsCollection.Load(connection, this);
            ReadWhen = ToList.Where(a => !a.IsDeleted && a.ReadWhen.HasValue).Select(a => a.ReadWhen).Min();
            ReceivedWhen = SentWhen;
            RecipientName = ToList.ToString();
        }

        internal GaldaRelCommunication(SmartRow row)
        {
            Read(row);
        }

        public string Id { get; set; }

        public string PracticeID { get; set; }

        public string NXPraciceID { get; set; }

        public string ParentId { get; set; }

        public string SenderID { get; set; }

        public DeliveryAddressType SenderType { get; set; }

        public string SenderName { get; set; }

        public string SenderDisplayName
        {
            get { return SenderName; }
        }

        public string RecipientName { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public bool HighPriority { get; set; }

        public bool ReadReceiptRequested { get; set; }

        public bool UnreadNotificationRequested { get; set; }

        public int UnreadNotificationInterval { get; set; }

        public DateTime? DeliveryDate { get; set; }

        public DateTime? SentWhen { get; set; }

        public DateTime? ReceivedWhen { get; set; }

        public DateTime? ReadWhen { get; set; }

        public bool HasBeenRead
        {
            get { return ReadWhen.HasValue; }
        }

        public string EncounterId { get; set; }

        public bool IsDeleted { get; set; }

        public DeliveryList ToList { get; set; }

        public GaldaRelCommAttachmentsCollection Attachments { get; set; }

        private void Read(SmartRow row)
        {
            Id = row["comm_id"].GetString();
            PracticeID = row["practice_id"].GetString();
            NXPraciceID = row["nx_practice_id"].GetString();
            SenderID = row["sender_id"].GetString();
            SenderType = (DeliveryAddressType)Enum.Parse(typeof(DeliveryAddressType), row["sender_type"].GetString());
            SenderName = row["sender_name"].GetString();
            Subject = row["subject"].GetString();
            Body = row["body"].GetString();
            HighPriority = row["high_priority_ind"].GetBoolean();
            ReadReceiptRequested = row["read_receipt_ind"].GetBoolean();
            UnreadNotificationRequested = row["unread_notify_ind"].GetBoolean();
            UnreadNotificationInterval = row["unread_notify_interval"].GetInt32Safe();
            DeliveryDate = row["delivery_date"].GetDate();
            SentWhen = row["sent_when"].GetDate();
            EncounterId = row["enc_id"].GetString();
            ParentId = row["parent_comm_id"].GetString();
            IsDeleted = row["delete_ind"].GetBoolean();
        }

        /// <summary>
        /// A reply to the sender, quoting this message.
        /// </summary>
        public GaldaRelCommunication ComposeReply()
        {
            GaldaRelCommunication reply = Compose("RE: ");
            reply.ToList.Add(new DeliveryAddress { AddressId = SenderID, AddressType = SenderType, Name = SenderName, Parent = reply });
            return reply;
        }

        /// <summary>
        /// This message with its attachments, to be addressed anew.
        /// </summary>
        public GaldaRelCommunication ComposeForward()
        {
            GaldaRelCommunication forward = Compose("FW: ");
            if (Attachments != null)
            {
                forward.Attachments.AddRange(Attachments.Where(a => !a.IsDeleted).Select(a => new GaldaRelCommAttachment
                {
                    AttachmentType = a.AttachmentType, AttachmentId = a.AttachmentId, AttachmentName = a.AttachmentName,
                    ProviderId = a.ProviderId, LocationId = a.LocationId, Parent = forward
                }));
            }
            return forward;
        }

        private GaldaRelCommunication Compose(string prefix)
        {
            return new GaldaRelCommunication
            {
                ParentId = Id,
                PracticeID = PracticeID,
                NXPraciceID = NXPraciceID,
                Subject = prefix + Subject,
                Body = Environment.NewLine + Environment.NewLine + "----- Original Message -----" + Environment.NewLine + Body,
                ToList = new DeliveryList(),
                Attachments = new GaldaRelCommAttachmentsCollection()
            };
        }

        /// <summary>
        /// Fills what sending needs from the environment: the sender's name, when the message
        /// gives none.
        /// </summary>
        public void AddScheduledItemEnvData(ClientDatabaseConnection connection)
        {
            if (string.IsNullOrEmpty(SenderName) && SenderType == DeliveryAddressType.User)
            {
                var user = connection.Select("SELECT last_name, first_name FROM user_mstr WHERE user_id = @p0", SenderID).FirstOrDefault();
                if (user != null)
                    SenderName = user["last_name"].GetString() + ", " + user["first_name"].GetString();
            }
        }

        /// <summary>
        /// Writes the message, its recipients and attachments. A message whose delivery date has
        /// come is sent now.
        /// </summary>
        public bool Save(ClientDatabaseConnection connection, EmrUser user)
        {
            if (string.IsNullOrEmpty(Id))
                Id = Guid.NewGuid().ToString();
            if (DeliveryDate.HasValue && DeliveryDate.Value <= DateTime.UtcNow && !SentWhen.HasValue)
                SentWhen = DateTime.UtcNow;
            return connection.Save(() =>
            {
                connection.Execute("DELETE FROM nx_communications WHERE comm_id = @p0", Id);
                connection.Execute("INSERT INTO nx_communications (comm_id, practice_id, nx_practice_id, sender_id, sender_type, sender_name, subject, body, high_priority_ind, read_receipt_ind, unread_notify_ind, unread_notify_interval, delivery_date, sent_when, enc_id, parent_comm_id, delete_ind, modified_by, modify_timestamp) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18)",
                    Id, PracticeID, NXPraciceID, SenderID, SenderType.ToString(), SenderName, Subject, Body, HighPriority.Ind(), ReadReceiptRequested.Ind(), UnreadNotificationRequested.Ind(),
                    UnreadNotificationInterval, DeliveryDate, SentWhen, EncounterId, ParentId, IsDeleted.Ind(), user.Id, DateTime.UtcNow);
                foreach (DeliveryAddress address in ToList ?? new DeliveryList())
                {
                    if (string.IsNullOrEmpty(address.Id))
                        address.Id = Guid.NewGuid().ToString();
                    if (SentWhen.HasValue && !address.ReceivedWhen.HasValue)
                        address.ReceivedWhen = SentWhen;
                    connection.Execute("DELETE FROM nx_comm_recipients WHERE recipient_id = @p0", address.Id);
                    if (!address.IsDeleted || SentWhen.HasValue)
                        connection.Execute("INSERT INTO nx_comm_recipients (recipient_id, comm_id, address_id, address_type, name, received_when, read_when, delete_ind) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                            address.Id, Id, address.AddressId, address.AddressType.ToString(), address.Name, address.ReceivedWhen, address.ReadWhen, address.IsDeleted.Ind());
                }
                foreach (GaldaRelCommAttachment attachment in Attachments ?? new GaldaRelCommAttachmentsCollection())
                {
                    if (string.IsNullOrEmpty(attachment.Id))
                        attachment.Id = Guid.NewGuid().ToString();
                    connection.Execute("DELETE FROM nx_comm_attachments WHERE attachment_row_id = @p0", attachment.Id);
                    if (!attachment.IsDeleted)
                        connection.Execute("INSERT INTO nx_comm_attachments (attachment_row_id, comm_id, attachment_type, attachment_id, attachment_name, provider_id, location_id, delete_ind) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'N')",
                            attachment.Id, Id, (int)attachment.AttachmentType, attachment.AttachmentId, attachment.AttachmentName, attachment.ProviderId, attachment.LocationId);
                }
            });
        }

        /// <summary>
        /// Marks the message read by the user and, when the sender asked for one, sends a read
        /// receipt.
        /// </summary>
        public void NotifyOpened(ClientDatabaseConnection connection, EmrUser user, DeliveryAddressType addressType)
        {
            ReadWhen = DateTime.UtcNow;
            connection.Execute("UPDATE nx_comm_recipients SET read_when = @p0 WHERE comm_id = @p1 AND address_id = @p2 AND address_type = @p3 AND read_when IS NULL",
                ReadWhen, Id, user.Id, addressType.ToString());
            if (ReadReceiptRequested)
            {
                var receipt = new GaldaRelCommunication
                {
                    PracticeID = PracticeID,
                    NXPraciceID = NXPraciceID,
                    ParentId = Id,
                    SenderID = user.Id,
                    SenderType = addressType,
                    Subject = "Read: " + Subject,
                    Body = "Your message was read on " + ReadWhen.Value.ToString("u") + ".",
                    DeliveryDate = ReadWhen,
                    ToList = new DeliveryList(),
                    Attachments = new GaldaRelCommAttachmentsCollection()
                };
                receipt.ToList.Add(new DeliveryAddress { AddressId = SenderID, AddressType = SenderType, Name = SenderName });
                receipt.AddScheduledItemEnvData(connection);
                receipt.Save(connection, user);
            }
        }

        /// <summary>
        /// Files the message in the chart of the patient it is addressed to, in its encounter.
        /// </summary>
        public void AddToChart(ClientDatabaseConnection connection, EmrUser user, AddToChartType chartType)
        {
            DeliveryAddress patient = (ToList ?? new DeliveryList()).FirstOrDefault(a => a.AddressType == DeliveryAddressType.Patient && !a.IsDeleted);
            if (patient != null)
                PatientChartManager.AddDocument(connection, user, patient.AddressId, PracticeID, EncounterId, "Portal message (" + chartType + "): " + Subject);
        }
    }
}
