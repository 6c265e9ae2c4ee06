using System.Windows;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// Settings of the annotation mouse tool: the size, in device pixels, of the handles drawn on
    /// the selected marks.
    /// </summary>
    public class ImGearAnnotationSettings : DependencyObject
    {
        public ImGearAnnotationSettings()
        {
            HandleSize = 8;
        }

        public int HandleSize { get; set; }
    }
}
