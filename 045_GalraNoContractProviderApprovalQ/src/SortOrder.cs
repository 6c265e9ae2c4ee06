/*
 * Sort direction; Ascending is the default value, zero.
 */
namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum SortOrder
    {
        Ascending,
        Descending,
    }
}
