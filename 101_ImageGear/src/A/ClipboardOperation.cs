/*
 * Names two clipboard operations, copy as zero, paste as one.
 */
namespace A
{
	internal enum ClipboardOperation : int
    {
        opCopy = 0,
        opPaste = 1,
	} // ClipboardOperation
} // A
