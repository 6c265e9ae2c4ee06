using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Settings of the select mouse tool: its cursor, where a drag may start, the rectangle
    /// dragged out, the smallest area (in image pixels) kept, and the last selection in image
    /// coordinates.
    /// </summary>
    public class ImGearSelectSettings : DependencyObject
    {
        public ImGearSelectSettings()
        {
            Cursor = Cursors.Cross;
            InteractionArea = ImGearInteractionArea.Device;
            RectangleElement = new Rectangle();
            RectangleElement.Stroke = Brushes.Black;
            RectangleElement.StrokeThickness = 1;
            RectangleElement.StrokeDashArray = new DoubleCollection(new double[] { 4, 2 });
            SelectionRectangle = new ImGearRectangle();
        }

        public Cursor Cursor { get; set; }

        public ImGearInteractionArea InteractionArea { get; set; }

        public Rectangle RectangleElement { get; set; }

        public int MinimumArea { get; set; }

        public ImGearRectangle SelectionRectangle { get; set; }
    }
}
