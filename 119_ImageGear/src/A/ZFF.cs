using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    /// <summary>
    /// Context-menu handler for a poly ruler: width, pen style, measuring precision, and the start
    /// and end line lengths.
    /// </summary>
    internal class ZFF : SFF
    {
        ImGearARTPolyRuler polyRuler;

        public ZFF(LEF owner, ImGearARTPolyRuler polyRuler)
            : base(owner)
        {
            this.polyRuler = polyRuler;
        }

        protected override void K(ref MenuItem item)
        {
            if (item.Command == this.A.RH)
            {
                int width = this.A.SF(item.CommandParameter);
                if (width >= 0)
                {
                    if (polyRuler.Width == width)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.UH)
            {
                if (item.CommandParameter is ImGearARTPenStyle)
                {
                    ImGearARTPenStyle style = (ImGearARTPenStyle)item.CommandParameter;
                    if (polyRuler.Style == style)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.VH)
            {
                int precision = this.A.SF(item.CommandParameter);
                if (precision >= 0)
                {
                    if (this.polyRuler.Precision == precision)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.ZH)
            {
                // ZH checks against the start line length and AI against the end line length,
                // matching T and U below.
                int length = this.A.SF(item.CommandParameter);
                if (length >= 0)
                {
                    if (this.polyRuler.StartLineLength == length)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.AI)
            {
                int length = this.A.SF(item.CommandParameter);
                if (length >= 0)
                {
                    if (this.polyRuler.EndLineLength == length)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else
            {
                base.K(ref item);
            }
        }

        #region Methods overridden from Ruler Tool

        public override void L(int width)
        {
            if (width >= 0)
            {
                polyRuler.Width = width;
                this.A.JF(true);
            }
        }

        public override void O(ImGearARTPenStyle style)
        {
            polyRuler.Style = style;
            this.A.JF(true);
        }

        public override void P(int precision)
        {
            // Negative precision is ignored, as in the menu check.
            if (precision >= 0)
            {
                polyRuler.Precision = precision;
                this.A.JF(true);
            }
        }

        /// <summary>
        /// Unlike width and precision, line lengths are applied without a sign check.
        /// </summary>
        public override void T(int length)
        {
            polyRuler.StartLineLength = length;
            this.A.JF(true);
        }

        public override void U(int length)
        {
            polyRuler.EndLineLength = length;
            this.A.JF(true);
        }

        public override ImGearARTMark D()
        {
            return polyRuler;
        }
        #endregion Methods overridden from Ruler Tool
    }
}
