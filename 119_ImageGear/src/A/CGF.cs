using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    /// <summary>
    /// Context-menu handler for a ruler: width, pen style, precision and the start and end line
    /// lengths.
    /// </summary>
    internal class CGF : SFF
    {
        ImGearARTRuler ruler;

        public CGF(LEF owner, ImGearARTRuler ruler)
            : base(owner)
        {
            this.ruler = ruler;
        }

        protected override void K(ref MenuItem item)
        {
            if (item.Command == this.A.RH)
            {
                int width = this.A.SF(item.CommandParameter);
                if (width >= 0)
                {
                    if (ruler.Width == width)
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
                    if (ruler.Style == style)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.VH)
            {
                // VH handles precision; the ZH and AI branches below compare the start and end
                // line lengths.
                int precision = this.A.SF(item.CommandParameter);
                if (precision >= 0)
                {
                    if (this.ruler.Precision == precision)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.ZH)
            {
                int length = this.A.SF(item.CommandParameter);
                if (length >= 0)
                {
                    if (this.ruler.StartLineLength == length)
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
                    if (this.ruler.EndLineLength == length)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else
                base.K(ref item);
        }

        #region Methods overridden from Ruler Tool

        public override void L(int width)
        {
            // Negative widths are ignored.
            if (width >= 0)
            {
                ruler.Width = width;
                this.A.JF(true);
            }
        }

        public override void O(ImGearARTPenStyle style)
        {
            ruler.Style = style;
            this.A.JF(true);
        }

        public override void P(int precision)
        {
            // Negative precision is ignored.
            if (precision >= 0)
            {
                ruler.Precision = precision;
                this.A.JF(true);
            }
        }

        /// <summary>
        /// Line lengths are set as given, with no range check.
        /// </summary>
        public override void T(int length)
        {
            ruler.StartLineLength = length;
            this.A.JF(true);
        }

        public override void U(int length)
        {
            ruler.EndLineLength = length;
            this.A.JF(true);
        }

        public override ImGearARTMark D()
        {
            return ruler;
        }
        #endregion Methods overridden from Ruler Tool
    }
}
