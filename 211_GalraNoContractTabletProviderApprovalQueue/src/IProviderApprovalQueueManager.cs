using System;
using System.ServiceModel;
using GalraNo.Contract.Api.ProviderApprovalQueue;
using GalraNo.iFX.Contract;

namespace GalraNo.Contract.Tablet.ProviderApprovalQueue
{
    /// <summary>
    /// The tablet's view of a provider's approval queue.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example")]
    public interface IProviderApprovalQueueManager : IService
    {
        /// <summary>
        /// The pending, rejected and abnormal items, each marked with whether the user may view it.
        /// </summary>
        [OperationContract]
        QueueItemSummary GetQueueItemSummary(Guid providerId, QueueItemType queueItemType);

        [OperationContract]
        bool GetDocumentPermission(int docPermPos, string appName);
    }
}
