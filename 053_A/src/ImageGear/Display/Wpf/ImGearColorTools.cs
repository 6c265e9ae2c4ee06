using System.Windows.Media;
using ImageGear.Core;
using ImageGear.Presentation.A_170.NETCore.NETWPF.Platform;

namespace ImageGear.Display.Wpf
{
    /// <summary>
    /// A WPF colour of an ImageGear colour and an opacity (GeometryHelper's ToColor).
    /// </summary>
    internal static class ImGearColorTools
    {
        public static Color CreateBrush(int alpha, IImGearRGBQuad rgb)
        {
            return GeometryHelper.ToColor(alpha, rgb);
        }
    }
}
