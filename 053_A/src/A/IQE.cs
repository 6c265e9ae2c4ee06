/*
 * Turns an ellipse mark into a WPF Ellipse shape and appends it to the list that the caller passes
 * in. The shape is positioned on a Canvas from the mark's converted bounds. It is filled with the
 * mark's colour, and a border, when the mark has one, sets the stroke colour, thickness and dash
 * pattern.
 */
using System;
using WA = System.Windows;
using D = System.Drawing;
using G8 = ImageGear.ART;
using G1 = ImageGear.Core;
using WCO = System.Windows.Controls;
using WC = System.Windows.Media;
using WC1 = System.Windows.Shapes;
using WF = System.Windows.Forms;
using WM = System.Windows.Input;
using WS = System.Windows.Shapes;
using System.Collections.Generic;

namespace A
{
    internal class IQE : VOE<ImageGear.ART.ImGearARTEllipse, object>
    {
        public IQE(ImageGear.ART.ImGearARTEllipse mark, KPE owner, QC transform) : base(mark, owner, transform)
        {
        }

        protected override object I(IList<WA::UIElement> list)
        {
            WS.Ellipse _rval = new WS.Ellipse();
            G1.IImGearRectangle _bounds = Converter.K(Mark.Bounds);
            WCO.Canvas.SetLeft(_rval, _bounds.Left);
            WCO.Canvas.SetTop(_rval, _bounds.Top);
            _rval.Width = _bounds.Width;
            _rval.Height = _bounds.Height;

            // A highlighter always uses alpha 0xff (255) for both fill and stroke; any other mark
            // uses its own Opacity.
            int cnt = Mark.IsHighlighter ? 0xff : Mark.Opacity;
            WC.Color _fillColor = DQE.A(cnt, Mark.FillColor);

            _rval.Fill = new WC.SolidColorBrush(_fillColor);

            // Stays transparent when the mark has no border, so no outline is visible.
            WC.Color _strokeColor = WC.Colors.Transparent;

            if (Mark != null)
            {
                if (Mark.Border != null)
                {
                    _strokeColor = DQE.A(cnt, Mark.Border.Color);
                    _rval.StrokeThickness = Converter.K(Mark.Border.Width);
                    SetDashPattern(_rval.StrokeDashArray, Mark.Border.Style);
                }
            }
            _rval.Stroke = new WC.SolidColorBrush(_strokeColor);

            list.Add(_rval);
            // The shape is passed back through the list argument, not through the return value,
            // which is always null.
            return null;
        }

    }
}
