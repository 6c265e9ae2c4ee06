/*
 * Declares a WCF service contract for reading a provider's approval queue, where each query takes
 * a provider id and queue item type and returns a summary, a list of items in one state, or one
 * item.
 */
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.iFX.Contract;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.Engine.Tablet.ProviderApprovalQueue
{
    /// <summary>
    /// The contract namespace becomes part of WCF message and metadata names, so changing it breaks
    /// existing clients.
    /// </summary>
    [ServiceContract( Namespace = "http://www.vendor.example" )]
    public interface IProviderApprovalQueueEngine : IService
    {
        [OperationContract]
        QueueItemSummary GetItems( Guid providerId, QueueItemType queueItemType );
        [OperationContract]
        IEnumerable<QueueItemListing> GetPendingItems( Guid providerId, QueueItemType queueItemType );
        [OperationContract]
        IEnumerable<QueueItemListing> GetRejectedItems( Guid providerId, QueueItemType queueItemType );
        [OperationContract]
        IEnumerable<QueueItemListing> GetAbnormalItems( Guid providerId, QueueItemType queueItemType );
        [OperationContract]
        AccessInformation GetAccessInformation();
        [OperationContract]
        QueueItemListing GetItem( Guid providerId, QueueItemType queueItemType, Guid itemId );
    }
}
