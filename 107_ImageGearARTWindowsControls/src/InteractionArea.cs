using System;

namespace ImageGear.ART.Windows.Controls
{
    /// <summary>
    /// Specifies whether the <see cref="PageViewAnnotations"/> is interacting with devices or images.
    /// </summary>
    [Obsolete("This enumeration will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public enum InteractionArea
    {
        /// <summary>
        /// The device area.
        /// </summary>
        Device,

        /// <summary>
        /// The image area
        /// </summary>
        Image,
    }
}
