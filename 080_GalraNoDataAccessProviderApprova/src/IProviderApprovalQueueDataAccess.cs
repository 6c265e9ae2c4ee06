using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ProviderApprovalQueue;

namespace GalraNo.DataAccess.ProviderApprovalQueue
{
    /// <summary>
    /// Reads and signs off the items of a provider's approval queue.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IProviderApprovalQueueDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<QueueItem> GetItems(string enterpriseId, string practiceId, Guid providerId, int userId, char signOffStatus);

        [OperationContract]
        IEnumerable<QueueItem> SearchItems(string searchText, string enterpriseId, string practiceId, Guid providerId, int userId, int itemType);

        [OperationContract]
        IEnumerable<CustomRule> GetCustomRules(string practiceId, int userId);

        [OperationContract]
        IEnumerable<QuickComment> GetQuickComments(string practiceId, int userId);

        [OperationContract]
        void AcceptItem(SignoffInformation signoffInformation);

        [OperationContract]
        void RejectItem(SignoffInformation signoffInformation);

        [OperationContract]
        void ReassignItem(SignoffInformation signoffInformation);

        [OperationContract]
        IEnumerable<SignOffComment> GetSignoffComments(Guid queueItemId);

        [OperationContract]
        void AddSignOffComment(Guid itemId, SignOffComment signOffComment, ItemType itemType);

        [OperationContract]
        string GetEmrPref(string prefName, int userId);

        [OperationContract]
        void ArchivePreviousDocument(Guid documentId, byte[] documentData);

        [OperationContract]
        void UpdateDocumentFormat(Guid documentId, string formatString);
    }
}
