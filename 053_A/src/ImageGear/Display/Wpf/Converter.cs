using System.Collections.Generic;
using System.Windows;
using ImageGear.Core;
using ImageGear.Presentation.A_170.NETCore.NETWPF.Platform;

namespace ImageGear.Display.Wpf
{
    /// <summary>
    /// Turns ImageGear points into WPF points (GeometryHelper's ToPoint and ToPoints).
    /// </summary>
    internal static class Converter
    {
        public static Point Point(IImGearPoint point)
        {
            return GeometryHelper.VectorMath.ToPoint(point);
        }

        public static Point[] Points(IList<ImGearPoint> points)
        {
            return GeometryHelper.ToPoints(points);
        }
    }
}
