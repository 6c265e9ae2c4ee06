/*
 * Returns one item's outcome from BatchAccept or BatchReject. On the wire it is named
 * QueueItemStatus, in its own namespace rather than the class name.
 */
using System;
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    [DataContract(Name = "QueueItemStatus", Namespace = "GalraNo.Contract.Api.QueueItemStatus")]
    public class CustomStatus : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember]
        public Guid UniqueId { get; set; }
        [DataMember]
        public string ItemStatus { get; set; }
        [DataMember]
        public string Reason { get; set; }
    }
}
