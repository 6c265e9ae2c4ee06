using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.Erx;
using GalraNo.Contract.ErxRefills;

namespace GalraNo.DataAccess.Erx
{
    /// <summary>
    /// The e-prescribing tables: the message history (erx_message_history), the outbound queue
    /// (surescripts_msg_export), the inbound refill requests (rx_refill_request) and their to-do
    /// tasks (user_todo_list).
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IErxDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        RequestMessage GetRequestMessage(Guid requestId);

        [OperationContract]
        void AddToErxHistory(string enrollmentType, string messageType, string messageText, Guid messageId, Guid pharmacyId, Guid providerId, Guid personId, Guid orderId);

        /// <summary>
        /// Queues a message for the network; status "P" is pending.
        /// </summary>
        [OperationContract]
        void AddToSureScriptsMsgExport(string messageText, string messageType, Guid messageId, string status);

        [OperationContract]
        void UpdateErxHistory(Guid messageId, string messageType, string messageText);

        [OperationContract]
        void AuditSentMedication(PatientMedication patientMedication, Guid pharmacyId, string pharmacyName, Guid messageId);

        [OperationContract]
        string GetUserProviderRelationship(Guid providerId);

        [OperationContract]
        bool CheckProviderERxSubscription(Guid providerId);

        [OperationContract]
        int GetPendingRefillsCount(Guid personId, Guid providerId);

        [OperationContract]
        IEnumerable<RefillRequest> GetPendingRefills(Guid personId, Guid providerId);

        [OperationContract]
        IList<RefillRequest> getUnMatchedRefills(Guid providerId);

        [OperationContract]
        ErxRefillDetails GetErxRefillDetails(Guid requestId);

        /// <summary>
        /// The newest medication of the person with this NDC in the practice, or Guid.Empty.
        /// </summary>
        [OperationContract]
        Guid GetRefillMedicationUniqueId(Guid personId, string ndcId, string practiceId);

        /// <summary>
        /// Copies the medication as a renewal for the encounter; Guid.Empty when it is not found.
        /// </summary>
        [OperationContract]
        Guid RenewMedication(Guid medicationUniqueId, int refills, Guid encounterId, Guid durAuditId, string quantity, Guid providerId);

        [OperationContract]
        void UpdateErxRefillRequest(Guid requestId, Guid responseMessageId);

        [OperationContract]
        void UpdateErxRefillRequestStatus(Guid requestId, Guid enmailId, string status);

        [OperationContract]
        void UpdateErxUnMatchedRefillRequestStatus(Guid requestId, Guid enmailId, string status);

        [OperationContract]
        Guid GetWorkFlowTaskId(Guid requestId);

        [OperationContract]
        bool IsWorkflowTaskAccepted(Guid taskId);

        [OperationContract]
        void CompleteErxRefillRequestWorkflowTask(Guid taskId);

        [OperationContract]
        void AddPatientEmail(ErxPatientEmail patientEmail);

        [OperationContract]
        string GetMedIdByNdCId(string ndcId);

        [OperationContract]
        string MatchRefillRequest(Guid personId, Guid requestId, string ndcId);
    }
}
