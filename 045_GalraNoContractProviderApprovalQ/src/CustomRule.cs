/*
 * Holds one user's custom rule row, mapping each column to a data-contract member so the same
 * object can be filled from columns and serialized. Its three static converters turn stored label
 * text into the ItemType, EventType and ActionType enums. Those three properties are the only
 * columns here flagged with CustomConverter. Unrecognised item and action labels fall back to
 * Unknown, while an unrecognised event label throws.
 */
using GalraNo.iFX.Data.Entity;
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ProviderApprovalQueue
{
    [DataContract(Name = "CustomRule", Namespace = "GalraNo.Contract.ProviderApprovalQueue")]
    public class CustomRule : IExtensibleDataObject
    {
        /// <summary>
        /// Holds members met during deserialization that this contract does not declare, so they
        /// are written back out unchanged.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Matching is exact and case-sensitive, so "labs" gives Unknown rather than LabResult;
        /// both "EHR Images" and "EMR Images" give Image. A null value throws
        /// NullReferenceException at ToString.
        /// </summary>
        static ItemType ToItemType(object value)
        {
            switch (value.ToString())
            {
                case "Documents":
                    return ItemType.Document;
                case "EHR Images":
                case "EMR Images":
                    return ItemType.Image;
                case "ICS Images":
                    return ItemType.IcsImage;
                case "Labs":
                    return ItemType.LabResult;
                case "Orders":
                    return ItemType.Order;
                case "Template Notes":
                    return ItemType.PatientNote;
                case "HIE":
                    return ItemType.HIE;
                default:
                    return ItemType.Unknown;
            }
        }

        /// <summary>
        /// Unlike the other two converters there is no fallback: any text outside the three names,
        /// such as "Accepted", throws ArgumentException quoting the bad value.
        /// </summary>
        static EventType ToEventType(object value)
        {
            switch (value.ToString())
            {
                case "Accept":
                    return EventType.Accept;
                case "Reject":
                    return EventType.Reject;
                case "Reassign":
                    return EventType.Reassign;
                default:
                    throw new ArgumentException(String.Concat("Invalid event type: '", value, "'"));
            }
        }

        /// <summary>
        /// Labels use spaces and title case, so "Send To Patient Portal" becomes
        /// SendToPatientPortal. Anything else, including the same words in another case, becomes
        /// Unknown, which None shares.
        /// </summary>
        static ActionType ToActionType(object value)
        {
            switch (value.ToString())
            {
                case "Create ToDo Task":
                    return ActionType.CreateToDoTask;
                case "Launch Template":
                    return ActionType.LaunchTemplate;
                case "Launch Document":
                    return ActionType.LaunchDocument;
                case "Launch Image":
                    return ActionType.LaunchImage;
                case "Lock Encounter":
                    return ActionType.LockEncounter;
                case "Send To GaldaRel":
                    return ActionType.SendToGaldaRel;
                case "Send To Patient Portal":
                    return ActionType.SendToPatientPortal;
                default:
                    return ActionType.Unknown;
            }
        }

        [Column("unique_id")]
        [DataMember]
        public Guid UniqueId { get; set; }

        [Column("user_id"), DataMember]
        public int UserId { get; set; }

        [Column("practice_id"), DataMember]
        public string PracticeId { get; set; }

        [Column("event_type", CustomConverter = true), DataMember]
        public EventType EventType { get; set; }

        [Column("item_type", CustomConverter = true), DataMember]
        public ItemType ItemType { get; set; }

        [DataMember]
        [Column("item_desc")]
        public string ItemDesc { get; set; }

        [Column("action_type", CustomConverter = true), DataMember]
        public ActionType ActionType { get; set; }

        [Column("encounter_type"), DataMember]
        public string EncounterType { get; set; }

        [Column("created_by"), DataMember]
        public int CreatedBy { get; set; }

        [DataMember]
        [Column("modified_by")]
        public int ModifiedBy { get; set; }

        [DataMember]
        [Column("create_timestamp")]
        public DateTime CreateTimestamp { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimestamp { get; set; }
    }
}
