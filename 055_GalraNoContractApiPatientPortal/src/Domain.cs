using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace GalraNo.Contract.Api.PatientPortal
{
    [DataContract(Name = "Attachment", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class Attachment : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// This is the unique ID of the attachment instance that was attached to this message
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// This is the unique ID of the attachment in whatever source it originates from (e.g. NextForms Image ID, GaldaRel Note ID, or hasflex reference)
        /// </summary>
        [DataMember]
        public string AttachmentId { get; set; }

        [DataMember]
        public string AttachmentName { get; set; }

        [DataMember]
        public PPCommAttachmentType AttachmentType { get; set; }

        /// <summary>
        /// This is the Encounter ID and timestamp of the encounter context for this attachment.
        /// It is used (whenever possible) to establish linking between the attachment and a user
        /// record in the patient's chart.
        /// </summary>
        [DataMember]
        public string EncounterId { get; set; } 

        [DataMember]
        public DateTime EncounterTimestamp { get; set; }

        /// <summary>
        /// This is the patient ID associated with the original source of this attachment (not a GUID - the patient MRN)
        /// This is used to look up patient session for security checking before retrieving attachments
        /// </summary>
        [DataMember]
        public string PatientId { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }
    }

    [DataContract(Name = "DefaultResponse", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class DefaultResponse : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string DefaultName { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public string Id { get; set; }
    }

    [DataContract(Name = "MedicationRequest", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class MedicationRequest : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string MedicationName { get; set; }

        [DataMember]
        public string Dose { get; set; }

        [DataMember]
        public string StartDate { get; set; }

        [DataMember]
        public string PrescribingProvider { get; set; }

        [DataMember]
        public string Refills { get; set; }

        /// <summary>
        /// The renewal status of this medication - approved or denied
        /// </summary>
        [DataMember]
        public MedicationRenewalStatus Status { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public DateTime? StopDate { get; set; } 
    }

    [DataContract(Name = "MessageDetail", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class MessageDetail : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public string EncounterId { get; set; }

        [DataMember]
        public string PracticeId { get; set; }

        [DataMember]
        public string SenderId { get; set; }

        [DataMember]
        public string SenderDisplayName { get; set; }

        /// <summary>
        /// When requesting a patient list, you can indicate which type of sender you want:
        /// 'Patient', 'Provider', 'Group', or 'Location'. The default (if you don't specify this field)
        /// is Provider.
        /// </summary>
        [DataMember]
        public string SenderType { get; set; }

        [DataMember]
        public string RecipientName { get; set; }

        /// <summary>
        /// The ToList is the array of one or more sender IDs for the intended recipient(s) of the message.
        /// A valid ToList must have 1 or more messages (minimum count > 1), as the intended recipient(s).
        /// </summary>
        [DataMember]
        public List<GaldaRelUser> ToList { get; set; }

        [DataMember]
        public string ToListDisplay { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }

        [DataMember]
        public bool HighPriority { get; set; }

        [DataMember]
        public bool HasBeenRead { get; set; }

        /// <summary>
        /// Standard messaging attributes
        /// </summary>
        [DataMember]
        public bool ReadReceiptRequested { get; set; }

        /// <summary>
        /// Standard messaging 
        /// </summary>
        [DataMember]
        public bool UnreadNotificationRequested { get; set; }

        /// <summary>
        /// Notification interval (in days) when sending a message requesting unread notification.
        /// For example, if you send a message with UnreadNotificationInterval=3, it will notify the sender
        /// [3, 6, 9] days from the time of original message sending, provided it is still unread.
        /// </summary>
        [DataMember]
        public int UnreadNotificationInterval { get; set; }

        [DataMember]
        public DateTime? ReceivedWhen { get; set; }

        [DataMember]
        public DateTime? SentWhen { get; set; }

        [DataMember]
        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// This is a collection of attachment instances that are copies of originally-uploaded attachments.
        /// Each attachment instance has a unique ID, and might have multiple instances which reference the same
        /// original attachment (e.g. IMH form sent to multiple recipients).
        /// </summary>
        [DataMember]
        public List<Attachment> Attachments { get; set; }

        /// <summary>
        /// Task category of the message - used by NextInbox to dynamically look up the correct
        /// taskgroup for the message.
        /// </summary>
        [DataMember]
        public string TaskCategoryId { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// This is a convenience property which exposes the patient ID of the message sender
        /// </summary>
        [DataMember]
        public string PatientId { get; set; }
    }

    [DataContract(Name = "MessageListing", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class MessageListing : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public string SenderId { get; set; }

        [DataMember]
        public string SenderDisplayName { get; set; }

        [DataMember]
        public string RecipientName { get; set; }

        [DataMember]
        public List<GaldaRelUser> ToList { get; set; }

        [DataMember]
        public string Subject { get; set; }
        
        [DataMember]
        public bool HighPriority { get; set; }

        [DataMember]
        public bool HasBeenRead { get; set; }

        [DataMember]
        public DateTime? ReceivedWhen { get; set; }

        [DataMember]
        public DateTime? SentWhen { get; set; }

        [DataMember]
        public DateTime? DeliveryDate { get; set; }
    }
    
    [DataContract(Name = "MessagesSummary", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class MessagesSummary : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// If you are returning a list of messages for a Patient Portal summary display (Inbox, Outbox, etc) then
        /// the IEnumerable of MessageListing is the list.
        /// </summary>
        [DataMember]
        public IEnumerable<MessageListing> Messages { get; set; }
    }

    [DataContract(Name = "NewMessage", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class NewMessage : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public string ProviderId { get; set; }

        [DataMember]
        public string LocationId { get; set; }

        [DataMember]
        public string SenderId { get; set; }

        [DataMember]
        public string SenderDisplayName { get; set; }

        /// <summary>
        /// Valid SenderTypes:
        /// "Patient"
        /// "Provider"
        /// </summary>
        [DataMember]
        public string SenderType { get; set; }

        [DataMember]
        public List<GaldaRelUser> ToList { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Body { get; set; }

        /// <summary>
        /// If you want to communicate a message as high priority, set this flag to true.
        /// Otherwise leave it in the default (false) state
        /// </summary>
        [DataMember]
        public bool HighPriority { get; set; }

        /// <summary>
        /// For incoming messages, flag this property (if necessary) to indicate the message has been read
        /// </summary>
        [DataMember]
        public bool HasBeenRead { get; set; }

        /// <summary>
        /// This is the flag which shows the message as completed, when rendering messages in a Patient Portal DetailsView
        /// </summary>
        [DataMember]
        public bool Completed { get; set; }

        /// <summary>
        /// Standard messaging attributes
        /// </summary>
        [DataMember]
        public bool ReadReceiptRequested { get; set; }

        [DataMember]
        public bool UnreadNotificationRequested { get; set; }

        /// <summary>
        /// Notification interval (in days) when sending a message requesting unread notification.
        /// For example, if you send a message with UnreadNotificationInterval=3, it will notify the sender
        /// [3, 6, 9] days from the time of original message sending, provided it is still unread.
        /// </summary>
        [DataMember]
        public int UnreadNotificationInterval { get; set; }
        
        /// <summary>
        /// Insurance messaging attributes
        /// </summary>
        [DataMember]
        public bool AddToChart { get; set; }

        [DataMember]
        public bool IsReply { get; set; }

        [DataMember]
        public bool IsForward { get; set; }

        [DataMember]
        public bool IsDraft { get; set; }

        [DataMember]
        public bool IsScheduled { get; set; }

        [DataMember]
        public bool SendNow { get; set; }

        /// <summary>
        /// The ParentId is passed by GaldaRel only for merging GaldaRelNote Id as child
        /// </summary>
        [DataMember]
        public string ParentId { get; set; }

        /// <summary>
        /// This is the GUID of the "other" patient - for example, if I was sending a message to another patient referencing my current patient.
        /// </summary>
        [DataMember]
        public Guid PatientId { get; set; }

        /// <summary>
        /// This is a collection of attachments uploaded with this message.
        /// </summary>
        [DataMember]
        public List<Attachment> Attachments { get; set; }
    }

    [DataContract(Name = "GaldaRelNote", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class GaldaRelNote : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string RequestId { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string CreatedByFirstName { get; set; }

        [DataMember]
        public string CreatedByLastName { get; set; }
    }

    [DataContract(Name = "PrescriptionDetail", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class PrescriptionDetail : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string PatientId { get; set; }

        [DataMember]
        public string PatientName { get; set; }

        [DataMember]
        public string PatientDOB { get; set; }

        [DataMember]
        public string PatientAddress { get; set; }

        [DataMember]
        public string PatientCityStateZip { get; set; }

        [DataMember]
        public string PatientHomePhone { get; set; }

        [DataMember]
        public string PatientWorkPhone { get; set; }

        [DataMember]
        public string PharmacyId { get; set; }

        [DataMember]
        public string PharmacyName { get; set; }

        [DataMember]
        public string PharmacyAddress { get; set; }

        [DataMember]
        public string PharmacyCityStateZip { get; set; }

        [DataMember]
        public string PharmacyPhone { get; set; }

        [DataMember]
        public string PharmacyAlternatePhone { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string RecipientName { get; set; }

        [DataMember]
        public string RequestReason { get; set; }

        [DataMember]
        public string RenewalResponse { get; set; }

        [DataMember]
        public DateTime? RequestDate { get; set; }

        [DataMember]
        public DateTime? ResponseDate { get; set; }

        [DataMember]
        public DateTime? ReadWhen { get; set; }

        [DataMember]
        public DateTime? HandledWhen { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public List<MedicationRequest> MedicationRequests { get; set; }

        /// <summary>
        /// Task category of the message - used by NextInbox to dynamically look up the correct
        /// taskgroup for the message.
        /// </summary>
        [DataMember]
        public string TaskCategoryId { get; set; }

        [DataMember]
        public string TaskDescription { get; set; }
        
        [DataMember]
        public bool IsDeleted { get; set; }
    }

    [DataContract(Name = "PrescriptionListing", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class PrescriptionListing : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string PatientId { get; set; }

        [DataMember]
        public string PatientFirstName { get; set; }

        [DataMember]
        public string PatientLastName { get; set; }

        [DataMember]
        public string PatientDOB { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string RecipientName { get; set; }

        [DataMember]
        public string RequestReason { get; set; }

        [DataMember]
        public string RequestDate { get; set; }

        [DataMember]
        public DateTime? ResponseDate { get; set; }

        [DataMember]
        public DateTime? ReadWhen { get; set; }

        [DataMember]
        public DateTime? HandledWhen { get; set; }
    }

    /// <summary>
    /// This is the contract container which holds all prescription instances for the current patient for a given folder (Inbox, Outbox, Deleted, etc.)
    /// </summary>
    [DataContract(Name = "PrescriptionsSummary", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class PrescriptionsSummary : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public IEnumerable<PrescriptionListing> Prescriptions { get; set; }
    }

    /// <summary>
    /// This contract object is the generic container for holding users, texts, tasks, and security groups
    /// throughout the iMessage-based iFX manager operations.
    /// </summary>
    [DataContract(Name = "GaldaRelUser", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class GaldaRelUser : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string AddressId { get; set; }

        /// <summary>
        /// This is the display name for the identified user
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// This is the iMessage recipient type (User, Text, Task, Group)
        /// </summary>
        [DataMember]
        public string Type { get; set; }
        
        [DataMember]
        public bool IsDeleted { get; set; }
    }

    [DataContract(Name = "RequestResponse", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class RequestResponse : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public Guid RequestId { get; set; }

        [DataMember]
        public Guid PatientId { get; set; }

        [DataMember]
        public string RequestReason { get; set; }

        [DataMember]
        public string RenewalResponse { get; set; }

        [DataMember]
        public DateTime? RequestDate { get; set; }

        [DataMember]
        public DateTime? ResponseDate { get; set; }

        [DataMember]
        public DateTime? ReadWhen { get; set; }

        [DataMember]
        public DateTime? HandledWhen { get; set; }

        [DataMember]
        public List<string> ApprovedMedRequestIds { get; set; }

        [DataMember]
        public GaldaRelNote ResponseNote { get; set; }

        /// <summary>
        /// Insurance messaging attributes
        /// </summary>
        [DataMember]
        public bool AddToChart { get; set; }

        [DataMember]
        public Guid EncounterId { get; set; }

        [DataMember]
        public bool IsForwarded { get; set; }

        [DataMember]
        public string AssignedToId { get; set; }

        [DataMember]
        public string AssignedToName { get; set; }

        [DataMember]
        public string AssignedToType { get; set; }
    }

    /// <summary>
    /// This is the collection container for the result of our provider+taskgroup search method.
    /// </summary>
    [DataContract(Name = "SearchUsersResult", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class SearchUsersResult : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public List<GaldaRelUser> Users { get; set; }

        [DataMember]
        public List<GaldaRelUser> TaskGroups { get; set; }

        [DataMember]
        public List<GaldaRelUser> SecurityGroups { get; set; }
    }

    /// <summary>
    /// This container is for launch time, enabling Patient Portal to know what services are enabled/disabled at launch,
    /// and so it can show badge counts under its outer menu buttons (inbox + prescriptions).
    /// </summary>
    [DataContract(Name = "Summary", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public class Summary : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public int InboxUnreadMessageCount { get; set; }

        [DataMember]
        public int PresciptionsInboxUnreadCount { get; set; }

        [DataMember]
        public bool IsGaldaRelEnabled { get; set; }
    }
}
