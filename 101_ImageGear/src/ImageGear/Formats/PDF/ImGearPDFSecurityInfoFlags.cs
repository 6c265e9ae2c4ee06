/*
 * Unsigned bits 1 to 0x10 for passwords present and allowed actions.
 */
using System;

namespace ImageGear.Formats.PDF
{
	[Flags]
	public enum ImGearPDFSecurityInfoFlags : uint
	{
		HAS_USER_PW = 1u,
		HAS_OWNER_PW = 2u,
		CAN_PRINT = 4u,
		CAN_EDIT = 8u,
		CAN_COPY = 0x10u
	}
}
