/*
 * Flag set of drag axes for a line end; Both is Horizontal plus Vertical.
 */
using System;
namespace ImageGear.Dicom.Forms
{
    [Flags]
    internal enum IGMprLineResizeMode
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = 3
    }
}
