/*
 * Five status codes, from Fixed as 0 to Unfixable as 4.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFPreflightStatusCode
	{
		Fixed,
		Warning,
		Fixable,
		Failed,
		Unfixable
	}
}
