/*
 * Describes one queue item. It covers its identifiers, type, patient and provider details, display
 * timestamp, file and description text, lab priority and status. It is returned alone by
 * GetQueueItemById, in lists by SearchItems, and inside QueueItemSummary. DisplayString is
 * computed on the receiving side because it has no DataMember attribute and is never serialized.
 * For IcsImage and LabResult it returns ItemFile, and for every other type it returns
 * ItemDescription.
 */
using GalraNo.Contract.ProviderApprovalQueue;
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "QueueItemListing", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class QueueItemListing : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        /// <summary>
        /// ItemType comes from GalraNo.Contract.ProviderApprovalQueue. It is distinct from the
        /// QueueItemType enum declared in this namespace.
        /// </summary>
        [DataMember]
        public ItemType ItemType { get; set; }

        [DataMember]
        public string PAQItemType { get; set; }

        [DataMember]
        public string ItemTypeDescription { get; set; }

        [DataMember]
        public bool ViewAllowed { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public Guid PersonId { get; set; }

        [DataMember]
        public PersonDetails PersonDetails { get; set; }

        [DataMember]
        public Guid SignoffProviderId { get; set; }

        [DataMember]
        public ProviderDetails ProviderDetails { get; set; }

        /// <summary>
        /// The zone is given only by the abbreviation string below. The DateTime itself carries no
        /// offset.
        /// </summary>
        [DataMember]
        public DateTime DisplayTimestamp { get; set; }

        [DataMember]
        public string DisplayTimestampTimeZoneAbbreviation { get; set; }
        
        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public string ItemFile { get; set; }

        [DataMember]
        public string ItemDescription { get; set; }

        [DataMember]
        public string Format { get; set; }

        [DataMember]
        public LabPriority LabPriority { get; set; }

        [DataMember]
        public string LabPriorityType { get; set; }

        [DataMember]
        public int PermPos { get; set; }

        [DataMember]
        public string AppCreatedBy { get; set; }
        /// <summary>
        /// The Status enum and the QueueItemStatus string are set separately. Nothing in this class
        /// keeps them in agreement.
        /// </summary>
        [DataMember]
        public QueueItemStatus Status { get; set; }
        /// <summary>
        /// Inside this class, this property's name hides the QueueItemStatus enum type name.
        /// </summary>
        [DataMember]
        public string QueueItemStatus { get; set; }
        /// <summary>
        /// ItemFile is not set for all queue item types. This was throwing a null reference exception when a DI Chart's ItemFile was null.
        /// This will handle that case by returning the ItemDescription.
        /// </summary>
        public string DisplayString => ItemType == ItemType.IcsImage || ItemType == ItemType.LabResult ? ItemFile : ItemDescription;
    }
}
