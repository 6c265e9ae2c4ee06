/*
 * Basic object kinds, from NULL as 0 to STREAM as 8.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDFBasicType
	{
		NULL,
		INTEGER,
		FIXED,
		BOOLEAN,
		NAME,
		STRING,
		DICTIONARY,
		ARRAY,
		STREAM
	}
}
