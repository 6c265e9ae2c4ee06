using System;

namespace A
{
	/// <summary>
	/// Flags lets requirements combine. For example, Western | Asian = 3, and IsLicensed and
	/// RequireLicense test each bit separately.
	/// </summary>
	[Flags]
	internal enum OcrRequirement
	{
		None = 0x00000000,					// No OCR at all
		Western = 0x00000001,				// Western OCR
		Asian = 0x00000002					// Asian OCR
	}
}
