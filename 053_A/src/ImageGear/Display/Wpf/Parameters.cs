using System.Windows.Controls;
using A;

namespace ImageGear.Display.Wpf
{
    /// <summary>
    /// The render parameters as the XAML mark visuals and shape hit tests name them: the canvas
    /// marks are drawn on (DrawCanvas) besides what every render parameters hold.
    /// </summary>
    internal class Parameters : KPE
    {
        public Parameters(IP component)
            : base(component)
        {
        }

        public Parameters(IP component, ImageGear.Display.IImGearScrollableView view, ImGearDisplayScaleSettings scaleSettings)
            : base(component, view, scaleSettings)
        {
        }

        public Canvas DrawCanvas
        {
            get { return K; }
        }
    }
}
