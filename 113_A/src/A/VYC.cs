using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using Documents = System.Windows.Documents;
using vml = DocumentFormat.OpenXml.Vml;

namespace A
{
    internal class VYC : OQC
    {
        public VYC(ESC shape, System.Windows.Media.Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD settings) : base(shape, transform, adjustValues, settings)
        {
        }

        /// <summary>
        /// The top and bottom guides both come from the two adjustment values.
        /// </summary>
        protected override void S()
        {
            Formula.D("t", "#0,#1");
            Formula.D("b", "#0,#1");
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> guides)
        {
            Formula.D("dx", "val #1");
            Formula.D("dy", "val #0");
            Formula.D("adx", "abs #1");
            Formula.D("a3", "sum #1 0 #0");
            Formula.D("x0", "#0");
            Formula.D("x3", "wd2+adx");
            Formula.D("y0", "#1");
            Formula.D("y1", "sum #0 0 #1");
            Formula.D(WLD.B(4061), WLD.B(24185));
            Formula.D("x1", WLD.B(24212));
            // Horizontal guides are read through V and vertical guides through W.
            double left = V("t");
            double tipX = V("r");
            double arrowTop = W("dy");
            double arrowBottom = W("a3");
            double x0 = V("x0");
            double y0 = W("y0");
            double y1 = W("y1");
            double tipY = W("y3");
            // The text box is inset by the shaft's left edge and top, and by the distance from the
            // right and bottom edges to x1 and y1.
            T.Left = Formula.E("t");
            T.Top = Formula.E("y0");
            T.Right = base.Width - Formula.E("x1");
            T.Bottom = base.Height - Formula.E("y1");
            YUC path = YUC.AG(base.Shape.BindingElement, "http://schemas.openxmlformats.org/officeDocument/2006/drawingml/2006/main");
            path.IsClosed = true;
            path.IH();
            // Seven points make a closed outline. The shaft runs from left to x0, rises to the top
            // of the arrow, goes to the tip, comes back down to the bottom of the arrow, and
            // closes along the lower edge of the shaft.
            path.CE(left, y0, true);
            path.LH(x0, y0, true);
            path.LH(x0, arrowTop, true);
            path.LH(tipX, tipY, true);
            path.LH(x0, arrowBottom, true);
            path.LH(x0, y1, true);
            path.LH(left, y1, true);
            // The shape transform is applied before JH and ZD. Applied afterwards, it would not
            // reach the rendered path.
            path.KH(base.ShapeTransform);
            path.JH();
            path.ZD();
            VKD item = new VKD(path, true, DocumentFormat.OpenXml.Drawing.PathFillModeValues.Norm);
            return new List<VKD>(1)
            {
                item
            };
        }
    }
}
