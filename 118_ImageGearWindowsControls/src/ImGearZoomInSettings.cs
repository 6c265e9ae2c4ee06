using System.Windows;
using System.Windows.Input;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Settings of the zoom-in mouse tool: its cursor, where a click counts and the factor a click
    /// multiplies the zoom by.
    /// </summary>
    public class ImGearZoomInSettings : DependencyObject
    {
        public ImGearZoomInSettings()
        {
            Cursor = Cursors.Cross;
            InteractionArea = ImGearInteractionArea.Device;
            ZoomFactor = 2.0;
        }

        public Cursor Cursor { get; set; }

        public ImGearInteractionArea InteractionArea { get; set; }

        public double ZoomFactor { get; set; }
    }
}
