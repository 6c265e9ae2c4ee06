using System.Windows;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Settings of the annotation mouse tool: the size, in device pixels, of the handles drawn on
    /// the selected marks, and where marks may be drawn and moved to (Image keeps them on the page).
    /// </summary>
    public class ImGearAnnotationSettings : DependencyObject
    {
        public ImGearAnnotationSettings()
        {
            HandleSize = 8;
            InteractionArea = ImGearInteractionArea.Device;
        }

        public int HandleSize { get; set; }

        public ImGearInteractionArea InteractionArea { get; set; }
    }
}
