/*
 * Short-based statuses: DENIED is -1, GRANTED 0, through PENDING as 4.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFPermReqStatus : short
	{
		DENIED = -1,
		GRANTED,
		UNKNOWN_OBJECT,
		UNKNOWN_OPERATION,
		OPERATION_NA,
		PENDING
	}
}
