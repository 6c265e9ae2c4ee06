/*
 * Defines five field state bit flags that can be combined.
 */
namespace A
{
	internal enum FieldStateFlags: int
	{
        eHide = 1,
        eInvisible = 2,
        eLocked = 4,
        eNoView = 8,
        eReadOnly = 16
	} // FieldStateFlags
} // A
