/*
 * Lets menu commands read and change one ImGearARTRuler mark: width, pen style, precision and the
 * start and end line lengths. The values are matched through owner.RH, owner.UH, owner.VH,
 * owner.ZH and owner.AI. Every other command goes to the base MarkMenuHandler. Each setter writes
 * the value to the held ruler and then calls owner.JF(true). GetMark returns that same ruler.
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    internal class CGF : MarkMenuHandler
    {
        ImGearARTRuler ruler;

        public CGF(LEF owner, ImGearARTRuler ruler)
            : base(owner)
        {
            this.ruler = ruler;
        }

        /// <summary>
        /// Once a command matches, the base handler is never consulted. A value that differs from
        /// the mark leaves IsChecked untouched.
        /// </summary>
        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                // Numeric parameters go through owner.SF to an int. Only results of zero or more
                // are compared with the ruler.
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    if (ruler.Width == width)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.owner.UH)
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
            else if (item.Command == this.owner.VH)
            {
                int precision = this.owner.SF(item.CommandParameter);
                if (precision >= 0)
                {
                    if (this.ruler.Precision == precision)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.owner.ZH)
            {
                // The start and end lengths are compared the same way. A ruler that holds a
                // negative length therefore never has an item ticked, because negative parameters
                // are skipped.
                int length = this.owner.SF(item.CommandParameter);
                if (length >= 0)
                {
                    if (this.ruler.StartLineLength == length)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.owner.AI)
            {
                int length = this.owner.SF(item.CommandParameter);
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
                base.UpdateMenuItemState(ref item);
        }

        #region Methods overridden from Ruler Tool

        /// <summary>
        /// A negative width is ignored, and in that case owner.JF is not called.
        /// </summary>
        public override void SetWidth(int width)
        {
            if (width >= 0)
            {
                ruler.Width = width;
                this.owner.JF(true);
            }
        }

        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            ruler.Style = style;
            this.owner.JF(true);
        }

        /// <summary>
        /// A negative precision is ignored in the same way as width.
        /// </summary>
        public override void SetNumericOption(int precision)
        {
            if (precision >= 0)
            {
                ruler.Precision = precision;
                this.owner.JF(true);
            }
        }

        /// <summary>
        /// Unlike width and precision, there is no range check here. Any int, including a negative
        /// one, is stored as StartLineLength.
        /// </summary>
        public override void SetSecondNumericOption(int length)
        {
            ruler.StartLineLength = length;
            this.owner.JF(true);
        }

        /// <summary>
        /// EndLineLength takes any int, just as StartLineLength does.
        /// </summary>
        public override void SetThirdNumericOption(int length)
        {
            ruler.EndLineLength = length;
            this.owner.JF(true);
        }

        public override ImGearARTMark GetMark()
        {
            return ruler;
        }
        #endregion Methods overridden from Ruler Tool
    }
}
