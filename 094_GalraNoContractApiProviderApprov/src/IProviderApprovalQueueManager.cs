/*
 * Defines the service contract for the provider approval queue. Callers get settings and
 * permissions, then list, search or fetch items for a provider and a QueueItemType filter. They
 * act on a single item through SignoffInformation or on many items through the batch calls. The
 * batch calls return one CustomStatus per item. Comment operations use SignOffComment types from
 * two different namespaces. It extends GalraNo.iFX.Contract.IService.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ProviderApprovalQueue;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface  IProviderApprovalQueueManager : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        ProviderApprovalQueueSettings GetSettings();

        /// <summary>
        /// Returns items grouped into pending, rejected and abnormal lists for one provider and
        /// filter.
        /// </summary>
        [OperationContract]
        QueueItemSummary GetQueueItemSummary(Guid providerId, QueueItemType queueItemType);

        [OperationContract]
        QueueItemListing GetQueueItemById(Guid providerId, QueueItemType queueItemType, Guid itemId);

        [OperationContract]
        void AcceptDocument(SignoffInformation signoffInformation);

        [OperationContract]
        void RejectDocument(SignoffInformation signoffInformation);

        [OperationContract]
        void ReassignDocument(SignoffInformation signoffInformation);

        /// <summary>
        /// Returns the SignOffComment from GalraNo.Contract.ProviderApprovalQueue, not the API
        /// type of the same name taken by AddSignOffComment.
        /// </summary>
        [OperationContract]
        IEnumerable<GalraNo.Contract.ProviderApprovalQueue.SignOffComment> GetSignoffComments(Guid queueItemId);

        /// <summary>
        /// Takes ItemType from GalraNo.Contract.ProviderApprovalQueue, not the QueueItemType filter
        /// used by the listing calls.
        /// </summary>
        [OperationContract]
        int AddSignOffComment(Guid itemId, SignOffComment signOffComment, ItemType itemType);

        [OperationContract]
        IEnumerable<ReassignmentUser> GetReassignmentUsers();

        [OperationContract]
        List<QueueItemListing> SearchItems(string searchText, Guid providerId, QueueItemType queueItemType);

        /// <summary>
        /// Results carry UniqueId, so each outcome can be matched back to its input id.
        /// </summary>
        [OperationContract]
        IEnumerable<CustomStatus> BatchAccept(Guid providerId, List<Guid> itemIds);

        [OperationContract]
        IEnumerable<CustomStatus> BatchReject(Guid providerId, List<Guid> itemIds);

        [OperationContract]
        bool RejectPAQItem(Guid providerId, Guid itemId, string comments);
    }
}
