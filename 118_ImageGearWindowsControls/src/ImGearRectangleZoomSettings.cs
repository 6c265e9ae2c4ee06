using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Settings of the rectangle-zoom mouse tool: its cursor, where a drag may start, the
    /// rectangle dragged out, and the smallest area (in image pixels) that zooms.
    /// </summary>
    public class ImGearRectangleZoomSettings : DependencyObject
    {
        public ImGearRectangleZoomSettings()
        {
            Cursor = Cursors.Cross;
            InteractionArea = ImGearInteractionArea.Device;
            RectangleElement = new Rectangle();
            RectangleElement.Stroke = Brushes.Black;
            RectangleElement.StrokeThickness = 1;
            RectangleElement.StrokeDashArray = new DoubleCollection(new double[] { 4, 2 });
        }

        public Cursor Cursor { get; set; }

        public ImGearInteractionArea InteractionArea { get; set; }

        public Rectangle RectangleElement { get; set; }

        public int MinimumArea { get; set; }
    }
}
