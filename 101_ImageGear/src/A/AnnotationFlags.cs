/*
 * Defines three combinable single-bit flags set on an annotation.
 */
namespace A
{
	internal enum AnnotationFlags : int	{
        flgProtect     = 1,
        flgDialogBox   = 2,
        flgReadOnly    = 4
	}
}
