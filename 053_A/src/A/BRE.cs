/*
 * Specializes VOE for ImGearARTRectangle marks and offers UB, which builds a WPF Rectangle shape
 * placed at a mark's bounds on a Canvas, filled with the color DQE.A gives for the color mode and
 * background, with an optional stroke.
 */
using System.Collections.Generic;
using ImageGear.ART;
using ImageGear.Core;
using System.Windows;

namespace A
{
    internal class BRE : VOE<ImGearARTRectangle, object>
    {
        public BRE(ImGearARTRectangle rectangle, KPE context, QC camera)
            : base(rectangle, context, camera)
        { }

        /// <summary>
        /// Gives null for any element list.
        /// </summary>
        protected override object I(IList<System.Windows.UIElement> elements)
        {
            return null;
        }

        /// <summary>
        /// The stroke brush is always set; without borderColor it is transparent, so borderWidth
        /// and borderStyle then have no visible effect.
        /// </summary>
        public static System.Windows.Shapes.Rectangle UB(IImGearRectangle bounds, int colorMode, IImGearRGBQuad bgColor,
            int? borderWidth, IImGearRGBQuad borderColor, ImGearARTPenStyle? borderStyle)
        {
            // create rect
            System.Windows.Shapes.Rectangle retVal = new System.Windows.Shapes.Rectangle();
            System.Windows.Controls.Canvas.SetLeft(retVal, bounds.Left);
            System.Windows.Controls.Canvas.SetTop(retVal, bounds.Top);
            retVal.Width = bounds.Width;
            retVal.Height = bounds.Height;
            // fill
            System.Windows.Media.Color fc2 = DQE.A(colorMode, bgColor);
            retVal.Fill = new System.Windows.Media.SolidColorBrush(fc2);
            // any border
            System.Windows.Media.Color bc2 = System.Windows.Media.Colors.Transparent;
            if (borderColor != null)
                bc2 = DQE.A(colorMode, borderColor);
            // Without a width the shape keeps WPF's default stroke thickness of 1.
            if (borderWidth.HasValue)
                retVal.StrokeThickness = borderWidth.Value;
            if (borderStyle.HasValue)
                VOE<ImGearARTRectangle, object>.FillDashPattern(retVal.StrokeDashArray, borderStyle.Value);
            retVal.Stroke = new System.Windows.Media.SolidColorBrush(bc2);
            return retVal;
        }
        // no border
        public static System.Windows.Shapes.Rectangle UB(IImGearRectangle bounds, int colorMode, IImGearRGBQuad bgColor)
        {
            return UB(bounds, colorMode, bgColor, null, null, null);
        }
    }
}
