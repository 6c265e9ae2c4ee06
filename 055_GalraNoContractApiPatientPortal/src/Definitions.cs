using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.PatientPortal
{
    /// <summary>
    /// This interface is the contract for iMessage/GaldaRel ("NPI-MD") operations.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IPatientPortalManager : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// This method gets all the information needed at logon time: unread count for inbox or presciptions, whether GaldaRel is enabled.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        Summary GetPatientPortalSummary();

        /// <summary>
        /// This method gets all the noromal mailbox folders for the current patient: inbox, outbox, drafts, and deleted messages.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        MessagesSummary GetInboxItems();
        
        [OperationContract]
        MessagesSummary GetOutboxItems();
        
        [OperationContract]
        MessagesSummary GetDraftItems();
        
        [OperationContract]
        MessagesSummary GetDeletedItems();

        [OperationContract]
        MessagesSummary GetScheduledItems();

        /// <summary>
        /// This is the interface method which retrieves the details for the specific galdarel message
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        [OperationContract]
        MessageDetail GetMessageDetail(string messageId);

        /// <summary>
        /// This method gets all the prescription-related mailbox folders for the current patient: inbox, outbox, and deleted messages.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        PrescriptionsSummary GetPrescriptionInboxItems();
        
        [OperationContract]
        PrescriptionsSummary GetPrescriptionOutboxItems();
        
        [OperationContract]
        PrescriptionsSummary GetPrescriptionDeletedItems();

        /// <summary>
        /// This is the interface method which retrieves the details for the specific galdarel prescription
        /// </summary>
        /// <param name="prescriptionId"></param>
        /// <returns></returns>
        [OperationContract]
        PrescriptionDetail GetPrescriptionDetail(string prescriptionId);

        /// <summary>
        /// This method adds a single note (by PSL requirement) from Patient Portal to GaldaRel.
        /// </summary>
        /// <param name="pNote"></param>
        /// <returns></returns>
        [OperationContract]
        bool AddPrescriptionNote(GaldaRelNote pNote);

        [OperationContract]
        bool RespondToRequest(RequestResponse requestResponse);

        [OperationContract]
        bool SendMessage(NewMessage msgItem);

        /// <summary>
        /// This is the interface method which fetches the attachments for a given patient ID and attachment type.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="attachmentType"></param>
        /// <returns></returns>
        [OperationContract]
        List<Attachment> GetAttachments(string patientId, PPCommAttachmentType attachmentType);

        [OperationContract]
        List<GaldaRelUser> GetSenderList();

        [OperationContract]
        List<DefaultResponse> GetDefaultResponses();

        [OperationContract]
        SearchUsersResult GetUsers(string searchText);
    }

    [DataContract(Name = "PPCommAttachmentType", Namespace = "GalraNo.Contract.Api.PatientPortal")]
    public enum PPCommAttachmentType
    {
        [EnumMember]
        GaldaRelTemplate = 0,

        [EnumMember]
        IMHForm = 1,

        [EnumMember]
        FileAttachment = 2,

        [EnumMember]
        Document = 3,

        [EnumMember]
        EMRImage = 4,

        [EnumMember]
        EMRCrystalReport = 5,

        [EnumMember]
        PatientEmail = 6,

        [EnumMember]
        ICSImages = 7,

        [EnumMember]
        PatientEducation = 8,

        // The attachment lists the portal data access (061) offers by these names.
        [EnumMember]
        None = 9,

        [EnumMember]
        PatientDoc = 10,

        [EnumMember]
        Image = 11,

        [EnumMember]
        ICSImage = 12,

        [EnumMember]
        Report = 13,

        [EnumMember]
        PatentEducation = 14
    }

    public enum MedicationRenewalStatus : int
    { 
        Pending = 0,
        Approved = 1,
        Denied = 2
    }
}
