/*
 * Tests whether a document point falls inside an ellipse mark. The point is mapped through the
 * transform, and the ellipse's box is widened by half the border width on each side. The point is
 * then checked against the normalized ellipse equation.
 */
using System;

using WA = System.Windows;
using G8 = ImageGear.ART;
using G1 = ImageGear.Core;
using WCO = System.Windows.Controls;
using WC = System.Windows.Media;
using WC1 = System.Windows.Shapes;

namespace A
{
    internal class JQE
    {
        public JQE(G1.ImGearDoublePoint point, G8.ImGearARTEllipse ellipse, ZC context, QC transform)
        {
            this.point = point;
            this.ellipse = ellipse;
            this.context = context;
            this.transform = transform;
        }
        
        public G8.ImGearARTMarkHitTest E()
        {
            WA.Point _pt = DQE.D(this.transform.L(this.point));
            int left = ellipse.X;
            int top = ellipse.Y;
            int right = ellipse.X + ellipse.Width;
            int bottom = ellipse.Y + ellipse.Height;
            if (ellipse.Border != null)
            {
                // Integer halving: a border width of 5 widens each side by 2.
                left -= ellipse.Border.Width / 2;
                top -= ellipse.Border.Width / 2;
                right += ellipse.Border.Width / 2;
                bottom += ellipse.Border.Width / 2;
            }
            int cx = (left + right) / 2;
            int cy = (top + bottom) / 2;
            int radius1 = (right - left) / 2;
            int radius2 = (bottom - top) / 2;
            // Example: X=0, Y=0, Width=100, Height=50 and no border give cx=50, cy=25, r1=50,
            // r2=25. The point (100,25) gives 1, which is Inside, and (101,25) gives 1.0404, which
            // is Outside.
            double _result = Math.Pow((_pt.X - cx) / radius1, 2) + Math.Pow((_pt.Y - cy) / radius2, 2);
            if (_result <= 1)
                return G8.ImGearARTMarkHitTest.Inside;
            return G8.ImGearARTMarkHitTest.Outside;
        }

        private G1.ImGearDoublePoint point;
        private G8.ImGearARTEllipse ellipse;
        private ZC context;
        private QC transform;
    }
}
