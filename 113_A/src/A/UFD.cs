/*
 * Builds one closed six-point outline for a preset shape and sets the text rectangle T. S defines
 * one named formula. R defines eight more, reads the vertex coordinates back through V and W, and
 * reads the text margins through Formula.E. It returns a list holding only the new path and does
 * not include any paths from the base class.
 */
namespace A
{
    using DocumentFormat.OpenXml.Drawing;
    using System.Collections.Generic;

    internal class UFD : ZQC
    {
        public UFD(OED entityContext, System.Windows.Media.Transform shapeTransform, AdjustValueList avList, SCD shapeSize) : base(entityContext, shapeTransform, avList, shapeSize)
        {
        }

        protected override void S()
        {
            base.Formula.D(WLD.B(0x18bc), WLD.B(0x13a7));
        }

        protected override ICollection<OHD> R(ICollection<KRC> zoneList)
        {
            base.Formula.D(WLD.B(0x18c3), WLD.B(0x18d0));
            base.Formula.D(WLD.B(0x7c9), WLD.B(0x18ed));
            base.Formula.D(WLD.B(0xd4b), WLD.B(0x190e));
            base.Formula.D(WLD.B(0xd55), WLD.B(0x192b));
            base.Formula.D(WLD.B(0x1343), WLD.B(0x193e));
            base.Formula.D(WLD.B(0x1951), WLD.B(0x1956));
            base.Formula.D(WLD.B(0x11f6), WLD.B(0x196b));
            base.Formula.D(WLD.B(0x1212), WLD.B(0x1980));
            double leftX = base.V(WLD.B(0xdde));
            double tipX = base.V(WLD.B(0xd9f));
            double topY = base.W(WLD.B(0xde1));
            double bottomY = base.W(WLD.B(0xde4));
            double notchX = base.V(WLD.B(0xd4b));
            double insetX = base.V(WLD.B(0xd55));
            double middleY = base.W(WLD.B(0x12b3));
            // Right and Bottom are stored as the shape's Width or Height minus a formula value.
            // For example, a Width of 200 and a value of 150 give Right = 50.
            this.T.Left = base.Formula.E(WLD.B(0x11f6));
            this.T.Top = base.Formula.E(WLD.B(0xde1));
            this.T.Right = this.Width - base.Formula.E(WLD.B(0x1212));
            this.T.Bottom = this.Height - base.Formula.E(WLD.B(0xde4));
            WED path = WED.GE(Shape.BindingElement, WLD.B(0x1995));
            path.IsClosed = true;
            path.UE();
            // The vertices run in this order: top-left, top inset, the point at tipX on middle
            // height, bottom inset, bottom-left, then inward to notchX on middle height, before
            // the path closes back to the start.
            path.XC(leftX, topY, true);
            path.XE(insetX, topY, true);
            path.XE(tipX, middleY, true);
            path.XE(insetX, bottomY, true);
            path.XE(leftX, bottomY, true);
            path.XE(notchX, middleY, true);
            bool reversePath = path.WE(ShapeTransform);
            path.VE();
            path.UC();
            OHD item = new OHD(path, true, PathFillModeValues.Norm);
            List<OHD> list = new List<OHD>(1);
            list.Add(item);
            return list;
        }
    }
}
