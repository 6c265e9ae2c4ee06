/*
 * Declares a WCF service contract for patient portal messaging. Its operations read message
 * folders, single messages and lookup lists, and send new messages. Clients can call only the
 * methods marked OperationContract, and an implementing class supplies all behaviour.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Security.Claims;
using GalraNo.Contract.Api.PatientPortal;

namespace GalraNo.DataAccess.Api.PatientPortal
{
    /// <summary>
    /// The Namespace value becomes the XML namespace of this contract's SOAP messages and metadata,
    /// so changing it breaks clients generated against the current value.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface ICommunicationsDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        Summary GetPatientPortalSummary();

        /// <summary>
        /// The five folder queries take the same practice and user strings and return the same
        /// MessagesSummary type.
        /// </summary>
        [OperationContract]
        MessagesSummary GetInboxItems(string practiceId, string userId);

        [OperationContract]
        MessagesSummary GetOutboxItems(string practiceId, string userId);

        [OperationContract]
        MessagesSummary GetDraftItems(string practiceId, string userId);

        [OperationContract]
        MessagesSummary GetDeletedItems(string practiceId, string userId);

        [OperationContract]
        MessagesSummary GetScheduledItems(string practiceId, string userId);

        [OperationContract]
        MessageDetail GetMessageDetail(string messageId);

        /// <summary>
        /// Only a bool comes back, so a caller learns whether sending succeeded but gets no
        /// identifier for the new message.
        /// </summary>
        [OperationContract]
        bool SendMessage(NewMessage msgItem);

        [OperationContract]
        List<Attachment> GetAttachments(string practiceId, string patientId, PPCommAttachmentType attachmentType);

        [OperationContract]
        List<GaldaRelUser> GetSenderList(string practiceId, string userId);

        [OperationContract]
        List<DefaultResponse> GetDefaultResponses();

        [OperationContract]
        SearchUsersResult GetUsers(string searchText);
    }
}
