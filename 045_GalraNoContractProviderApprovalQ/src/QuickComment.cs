/*
 * Holds a saved quick comment for a user and practice, mapped to columns and serialized as a data
 * contract. Unlike CustomRule, event and item types stay raw strings with no converter. Values
 * outside the EventType and ItemType names therefore pass through unchecked.
 */
using GalraNo.iFX.Data.Entity;
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ProviderApprovalQueue
{
    [DataContract(Name = "QuickComment", Namespace = "GalraNo.Contract.ProviderApprovalQueue")]
    public class QuickComment : IExtensibleDataObject
    {
        /// <summary>
        /// Holds members met during deserialization that this contract does not declare, so they
        /// are written back out unchanged.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        [Column("unique_id")]
        public Guid UniqueId { get; set; }

        [Column("user_id"), DataMember]
        public int UserId { get; set; }

        [DataMember]
        [Column("practice_id")]
        public string PracticeId { get; set; }

        [Column("event_type"), DataMember]
        public string EventType { get; set; }

        [DataMember]
        [Column("item_type")]
        public string ItemType { get; set; }

        [Column("comment_text"), DataMember]
        public string CommentText { get; set; }

        [DataMember]
        [Column("created_by")]
        public int CreatedBy { get; set; }

        [DataMember]
        [Column("modified_by")]
        public int ModifiedBy { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [Column("modify_timestamp"), DataMember]
        public DateTime ModifyTimestamp { get; set; }
    }
}
