/*
 * A XEF variant whose constructor calls T(). Its only active handler is L, which passes each (x,
 * y) to B.SetLastPoint; I, J, K and M do nothing.
 */
using System;
using System.Windows.Controls;

using ImageGear.Windows.Controls;
using ImageGear.ART;
using ImageGear.Core;

namespace A
{
    internal sealed class FGF : XEF
    {
        public FGF(KEF owner)
            : base(owner)
        {
            T();
        }

        public override void I(double x, double y)
        {
        }

        public override void J(double x, double y)
        {
        }

        public override void K(double x, double y)
        {
        }

        public override void L(double x, double y)
        {
            this.B.SetLastPoint(x, y);
        }

        internal override void M(Object sender, System.EventArgs e)
        {
        }
    }
}
