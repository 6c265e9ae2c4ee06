using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// The colour watermark: a design of DesignWidth by DesignHeight that is scaled over what is
    /// stamped. Black (TransparentColor) is left out when it is stamped.
    /// </summary>
    internal class EEB : Canvas
    {
        public EEB()
            : this(Brushes.Red)
        {
        }

        protected EEB(Brush stroke)
        {
            Width = DesignWidth;
            Height = DesignHeight;
            Children.Add(new Line { X1 = 0, Y1 = 0, X2 = DesignWidth, Y2 = DesignHeight, Stroke = stroke, StrokeThickness = 12 });
            Children.Add(new Line { X1 = 0, Y1 = DesignHeight, X2 = DesignWidth, Y2 = 0, Stroke = stroke, StrokeThickness = 12 });
        }

        public double DesignWidth
        {
            get { return 400; }
        }

        public double DesignHeight
        {
            get { return 300; }
        }

        public ImGearRGBQuad TransparentColor
        {
            get { return new ImGearRGBQuad(0, 0, 0); }
        }
    }

    /// <summary>The grey watermark: the colour design drawn in white, stamped at BrightColor.</summary>
    internal class FEB : EEB
    {
        public FEB()
            : base(Brushes.White)
        {
        }

        public ImGearRGBQuad BrightColor
        {
            get { return new ImGearRGBQuad(255, 255, 255); }
        }
    }
}
