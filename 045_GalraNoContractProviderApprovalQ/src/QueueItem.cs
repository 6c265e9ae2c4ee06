/*
 * Describes one row of the provider approval queue as both a column-mapped entity and a data
 * contract. The item type arrives as a one-character code that ToItemType turns into the enum. For
 * D, I, S and L this is the reverse of PaqExtensionMethods.ToChar, and it adds N, R and H. Column
 * names mix spaced captions such as "Item Type" with snake_case names. Patient name, birth date,
 * sex and record number travel on the same row as the item.
 */
using GalraNo.Core;
using GalraNo.iFX.Data.Entity;
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.ProviderApprovalQueue
{
    [DataContract(Name = "QueueItem", Namespace = "GalraNo.Contract.ProviderApprovalQueue")]
    public class QueueItem : IExtensibleDataObject
    {
        /// <summary>
        /// Holds members met during deserialization that this contract does not declare, so they
        /// are written back out unchanged.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Codes are case-sensitive characters, so 'd' is not Document. Any other code throws
        /// ArgumentException quoting the value, unlike CustomRule, which falls back to Unknown.
        /// </summary>
        static ItemType ToItemType(NGValue value)
        {
            switch (value.GetChar())
            {
                case 'D':
                    return ItemType.Document;

                case 'I':
                    return ItemType.Image;

                case 'S':
                    return ItemType.IcsImage;

                case 'L':
                    return ItemType.LabResult;

                case 'N':
                    return ItemType.PatientNote;

                case 'R':
                    return ItemType.Order;

                case 'H':
                    return ItemType.HIE;

                default:
                    throw new ArgumentException(string.Concat("Invalid item type character '", value, "'"));
            }
        }

        [Column("Item Type", CustomConverter = true)]
        [DataMember]
        public ItemType ItemType { get; set; }

        [DataMember]
        [Column("person_id")]
        public Guid PersonId { get; set; }

        [Column("enc_id")]
        [DataMember]
        public Guid EncounterId { get; set; }

        /// <summary>
        /// The encounter time's zone is kept apart in EncounterTimeStampTimeZone; nothing here
        /// combines the two.
        /// </summary>
        [Column("enc_timestamp")]
        [DataMember]
        public DateTime EncounterTimeStamp { get; set; }

        [Column("Unique ID")]
        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        [Column("Item Name")]
        public string ItemName { get; set; }

        [DataMember]
        [Column("Item Desc")]
        public string ItemDescription { get; set; }

        [Column("Item File")]
        [DataMember]
        public string ItemFile { get; set; }

        [DataMember]
        [Column("Format")]
        public string Format { get; set; }

        [DataMember]
        [Column("created_by")]
        public int CreatedBy { get; set; }

        [Column("create_timestamp")]
        [DataMember]
        public DateTime CreateTimeStamp { get; set; }

        [DataMember]
        [Column("modified_by")]
        public int ModifiedBy { get; set; }

        [DataMember]
        [Column("modify_timestamp")]
        public DateTime ModifyTimeStamp { get; set; }

        [DataMember]
        [Column("app_created_by")]
        public string ApplicationCreatedBy { get; set; }

        /// <summary>
        /// Each *_tz column pairs with the timestamp of the same stem as a separate integer, and
        /// this class does no conversion between them.
        /// </summary>
        [DataMember]
        [Column("create_timestamp_tz")]
        public int CreateTimeStampTimeZone { get; set; }

        [DataMember]
        [Column("modify_timestamp_tz")]
        public int ModifyTimeStampTimeZone { get; set; }

        [DataMember]
        [Column("enc_timestamp_tz")]
        public int EncounterTimeStampTimeZone { get; set; }

        [Column("perm_pos")]
        [DataMember]
        public int PermPos { get; set; }

        [Column("Secondary ID")]
        [DataMember]
        public Guid SecondaryId { get; set; }

        [Column("last_name")]
        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        [Column("first_name")]
        public string FirstName { get; set; }

        [DataMember]
        [Column("middle_name")]
        public string MiddleName { get; set; }

        /// <summary>
        /// Birth date is kept as text, so this class does no date parsing or validation.
        /// </summary>
        [DataMember]
        [Column("date_of_birth")]
        public string DateOfBirth { get; set; }

        [DataMember]
        [Column("sex")]
        public string Sex { get; set; }

        [Column("med_rec_nbr")]
        [DataMember]
        public string MedicalRecordNumber { get; set; }

        [Column("status")]
        [DataMember]
        public string Status { get; set; }

    }
}
