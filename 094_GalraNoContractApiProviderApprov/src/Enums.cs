/*
 * Enums for the item-type filter and the item state used by the queue listing contracts.
 */
namespace GalraNo.Contract.Api.ProviderApprovalQueue
{
    public enum QueueItemType
    {
        /// <summary>
        /// All has value 0, so it is the default when no filter is set.
        /// </summary>
        All,
        Document,
        PatientNotes,
        Image,
        IcsImage,
        LabResult,
        Reports,
        HIE,
        None,
        Unknown
    }
    public enum QueueItemStatus
    {
        Pending,
        Abnormal,
        Rejected,
        Normal,
        Expire
    }
}
