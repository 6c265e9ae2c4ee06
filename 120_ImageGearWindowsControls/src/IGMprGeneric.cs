using System;
using System.Windows;
using ImageGear.Display;
using ImageGear.Formats.DICOM;
using ImageGear.Core;


namespace ImageGear.Windows.Controls
{
    #region IGMprLineResizeMode Enum #
    /// <summary>
    /// Specifies a type for the mode by which a line is resized.
    /// </summary>
    [Flags]
    internal enum IGMprLineResizeMode
    {
        /// <summary>
        /// Specifies that no resizing takes place.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Specifies horizontal resizing.
        /// </summary>
        Horizontal = 0x0001,

        /// <summary>
        /// Specifies vertical resizing.
        /// </summary>
        Vertical = 0x0002,

        /// <summary>
        /// Specifies both horizontal and vertical resizing.
        /// </summary>
        Both = 0x0003
    }
    #endregion IGMprLineResizeMode Enum

    /// <summary>
    /// Plane of an MPR view. The axial controller uses it to pick which reference line or linked
    /// display a request refers to.
    /// </summary>
    internal enum IGMprViewType
    {
        /// <summary>
        /// The axial controller's own plane, for which it keeps no line.
        /// </summary>
        Axial,
        Coronal,
        Sagittal,
        Oblique
    }
}
