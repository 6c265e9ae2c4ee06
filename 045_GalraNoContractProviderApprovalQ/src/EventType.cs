/*
 * The three decisions a rule can react to; CustomRule parses them strictly.
 */
namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum EventType
    {
        Accept,
        Reject,
        Reassign
    }
}
