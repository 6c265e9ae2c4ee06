using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using DocumentFormat.OpenXml.Packaging;

namespace A
{
    /// <summary>
    /// Text-run element that yields a single-character end-of-line run. It has no size to lay out,
    /// so positioning does nothing and resolving it returns the element itself.
    /// </summary>
    internal class AJD : FQC
    {
        public AJD() : base(null)
        {
        }

        public override int UE => 1;

        public override bool WE => true;

        public override CQC GE(OIE context)
        {
            return this;
        }

        public override void LE(double x, double y)
        {
        }

        public override TextRun VE()
        {
            return new TextEndOfLine(1);
        }
    }
}
