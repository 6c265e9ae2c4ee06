/*
 * Groups queue listings by state into pending, rejected and abnormal lists. No list exists for the
 * Normal or Expire states. A list that is not sent deserializes as null, not empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "QueueItemSummary", Namespace = "GalraNo.Contract.Api.ProviderApprovalQueue")]
    public class QueueItemSummary : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Treat a null list the same as an empty one when you enumerate it.
        /// </summary>
        [DataMember]
        public IEnumerable<QueueItemListing> PendingQueueListings { get; set; }

        [DataMember]
        public IEnumerable<QueueItemListing> RejectedQueueListings { get; set; }

        [DataMember]
        public IEnumerable<QueueItemListing> AbnormalQueueListings { get; set; }
    }
}
