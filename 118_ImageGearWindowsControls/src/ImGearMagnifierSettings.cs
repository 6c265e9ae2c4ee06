using System.Windows;
using System.Windows.Input;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Settings of the magnifier mouse tool: its cursor, the size of the magnifier window in
    /// device pixels and its zoom relative to the page view's.
    /// </summary>
    public class ImGearMagnifierSettings : DependencyObject
    {
        public ImGearMagnifierSettings()
        {
            Cursor = Cursors.Cross;
            Width = 150;
            Height = 150;
            Zoom = 2.0;
        }

        public Cursor Cursor { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public double Zoom { get; set; }
    }
}
