/*
 * Outcome of a sign-off; PaqExtensionMethods codes these as A, R and P.
 */
namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum SignoffStatus
    {
        Accepted,
        Rejected,
        Reassigned
    }
}
