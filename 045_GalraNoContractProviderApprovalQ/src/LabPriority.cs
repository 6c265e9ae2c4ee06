/*
 * Ordered lab urgency levels; None and NotDefined share the value zero.
 */
namespace GalraNo.Contract.ProviderApprovalQueue
{
    public enum LabPriority
    {
		NotDefined,
		Normal,
		Abnormal,
		Low,
		High,
		VeryHigh,
		None = NotDefined
    }
}
