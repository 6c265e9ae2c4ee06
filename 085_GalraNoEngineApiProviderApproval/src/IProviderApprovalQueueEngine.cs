/*
 * Declares the WCF service contract for querying a provider approval queue. It lists pending,
 * rejected and abnormal items, either per queue item type with a limit argument or for one
 * provider, and also offers a summary, a text search and access information.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Api.ProviderApprovalQueue;

using GalraNo.iFX.Contract;

namespace GalraNo.Engine.Api.ProviderApprovalQueue
{
    /// <summary>
    /// The contract namespace goes into the service's metadata and messages, so changing it breaks
    /// compatibility with existing clients.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface IProviderApprovalQueueEngine : IService
    {
        /// <summary>
        /// Only members marked OperationContract are exposed as service operations.
        /// </summary>
        [OperationContract]
        IEnumerable<QueueItemListing> GetPendingItemsLimit(QueueItemType queueItemType, int limit);

        [OperationContract]
        IEnumerable<QueueItemListing> GetRejectedItemsLimit(QueueItemType queueItemType, int limit);

        [OperationContract]
        IEnumerable<QueueItemListing> GetAbnormalItemsLimit(QueueItemType queueItemType, int limit);

        [OperationContract]
        AccessInformation GetAccessInformation();

        [OperationContract]
        QueueItemSummary GetItems(Guid providerId, QueueItemType queueItemType);

        [OperationContract]
        IEnumerable<QueueItemListing> GetPendingItems(Guid providerId, QueueItemType queueItemType);

        [OperationContract]
        IEnumerable<QueueItemListing> GetRejectedItems(Guid providerId, QueueItemType queueItemType);

        /// <summary>
        /// Unlike its neighbours, this operation takes no queue item type.
        /// </summary>
        [OperationContract]
        IEnumerable<QueueItemListing> GetRejectedItemsByProviderId(Guid providerId);

        [OperationContract]
        IEnumerable<QueueItemListing> GetAbnormalItems(Guid providerId, QueueItemType queueItemType);

        /// <summary>
        /// Returns a concrete List, where the other listing operations return IEnumerable.
        /// </summary>
        [OperationContract]
        List<QueueItemListing> SearchItems(string searchText, Guid providerId, QueueItemType queueItemType);

    }
}
