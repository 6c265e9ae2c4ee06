using System;

namespace ImageGear.ART.Windows.Controls
{
    /// <summary>
    /// Defines the modes that the <see cref="PageViewAnnotations"/> object may exist in.
    /// </summary>
    [Obsolete("This enumeration will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public enum Mode
    {
        /// <summary>
        /// Allows the markings to be viewed, deleted, moved and resized.
        /// </summary>
        Edit,
        /// <summary>
        /// Causes the markings to be non-interactive and cannot be viewed.
        /// </summary>
        Run,
        /// <summary>
        /// Only allows the markings to viewed, no interaction is allowed with them, they cannot be moved or resized or deleted.
        /// </summary>
        View,
    }

    /// <summary>
    /// Defines the possible reasons for the Page Data to be modified.
    /// </summary>
    [Obsolete("This enumeration will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public enum ModifyReason
    {
        /// <summary>
        /// A text mark has been edited.
        /// </summary>
        TextEdit,
        /// <summary>
        /// An annotation's property changed.
        /// </summary>
        AttributeChange,
        /// <summary>
        /// An annotation was moved.
        /// </summary>
        Move,
        /// <summary>
        /// An annotation was resized.
        /// </summary>
        Resize,
    }
}
