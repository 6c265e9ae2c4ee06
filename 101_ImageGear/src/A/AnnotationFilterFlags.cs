/*
 * Defines three combinable bit flags for filtering annotations.
 */
namespace A
{
	internal enum AnnotationFilterFlags : int {
		eDefaultFilter = 0x00000001,
        eVisible = 0x00000040,
        ePrintable = 0x00000080
	}
}
