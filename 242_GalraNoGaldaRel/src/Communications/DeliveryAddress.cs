using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Communications
{
    /// <summary>
    /// A recipient of a message (nx_comm_recipients), with when it reached and was read by them.
    /// </summary>
    public class DeliveryAddress
    {
        public string Id { get; set; }

        public string AddressId { get; set; }

        public string Name { get; set; }

        public DeliveryAddressType AddressType { get; set; }

        public string CommunicationsId { get; set; }

        public GaldaRelCommunication Parent { get; set; }

        public DateTime? ReceivedWhen { get; set; }

        public DateTime? ReadWhen { get; set; }

        public bool IsDeleted { get; set; }
    }

    public class DeliveryList : List<DeliveryAddress>
    {
        internal static DeliveryList Load(ClientDatabaseConnection connection, GaldaRelCommunication parent)
        {
            var list = new DeliveryList();
            list.AddRange(connection.Select("SELECT recipient_id, address_id, address_type, name, received_when, read_when, delete_ind FROM nx_comm_recipients WHERE comm_id = @p0 ORDER BY name", parent.Id)
                .Select(r => new DeliveryAddress
                {
                    Id = r["recipient_id"].GetString(),
                    AddressId = r["address_id"].GetString(),
                    AddressType = (DeliveryAddressType)Enum.Parse(typeof(DeliveryAddressType), r["address_type"].GetString()),
                    Name = r["name"].GetString(),
                    ReceivedWhen = r["received_when"].GetDate(),
                    ReadWhen = r["read_when"].GetDate(),
                    IsDeleted = r["delete_ind"].GetBoolean(),
                    CommunicationsId = parent.Id,
                    Parent = parent
                }));
            return list;
        }

        /// <summary>
        /// The recipients' names, as the To line shows them.
        /// </summary>
        public override string ToString()
        {
            return string.Join("; ", this.Where(a => !a.IsDeleted).Select(a => a.Name));
        }
    }

    /// <summary>
    /// A chart item attached to a message (nx_comm_attachments).
    /// </summary>
    public class GaldaRelCommAttachment
    {
        public string Id { get; set; }

        public GaldaRelCommAttachmentType AttachmentType { get; set; }

        public string AttachmentId { get; set; }

        public string AttachmentName { get; set; }

        public string ProviderId { get; set; }

        public string LocationId { get; set; }

        public string CommId { get; set; }

        public GaldaRelCommunication Parent { get; set; }

        public bool IsDeleted { get; set; }
    }

    public class GaldaRelCommAttachmentsCollection : List<GaldaRelCommAttachment>
    {
        internal static GaldaRelCommAttachmentsCollection Load(ClientDatabaseConnection connection, GaldaRelCommunication parent)
        {
            var list = new GaldaRelCommAttachmentsCollection();
            list.AddRange(connection.Select("SELECT attachment_row_id, attachment_type, attachment_id, attachment_name, provider_id, location_id, delete_ind FROM nx_comm_attachments WHERE comm_id = @p0", parent.Id)
                .Select(r => new GaldaRelCommAttachment
                {
                    Id = r["attachment_row_id"].GetString(),
                    AttachmentType = (GaldaRelCommAttachmentType)r["attachment_type"].GetInt32Safe(),
                    AttachmentId = r["attachment_id"].GetString(),
                    AttachmentName = r["attachment_name"].GetString(),
                    ProviderId = r["provider_id"].GetString(),
                    LocationId = r["location_id"].GetString(),
                    IsDeleted = r["delete_ind"].GetBoolean(),
                    CommId = parent.Id,
                    Parent = parent
                }));
            return list;
        }
    }
}
