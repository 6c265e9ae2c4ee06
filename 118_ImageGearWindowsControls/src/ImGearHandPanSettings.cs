using System.Windows;
using System.Windows.Input;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Settings of the hand-pan mouse tool: its cursor and where a drag may start.
    /// </summary>
    public class ImGearHandPanSettings : DependencyObject
    {
        public ImGearHandPanSettings()
        {
            Cursor = Cursors.Hand;
            InteractionArea = ImGearInteractionArea.Device;
        }

        public Cursor Cursor { get; set; }

        public ImGearInteractionArea InteractionArea { get; set; }
    }
}
