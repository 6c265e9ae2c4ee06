/*
 * Placeholder with no element behind it: UE is 1, WE is true, GE returns the instance itself, LE
 * does nothing and VE yields a one-character hidden run that takes up a position without drawing.
 */
using System.Windows.Media.TextFormatting;

namespace A
{
    internal class LDD : FQC
    {
        public LDD() : base(null)
        {
        }

        #region FQC Members

        public override int UE
        {
            get 
            {
                return 1;
            }
        }

        public override bool WE
        {
            get
            {
                return true;
            }
        }

        public override CQC GE(OIE source)
        {
            return this;
        }

        public override void LE(double first, double second)
        {
        }

        public override TextRun VE()
        {
            return new TextHidden(1);
        }

        #endregion FQC Members
    }
}
