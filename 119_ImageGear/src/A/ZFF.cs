/*
 * Lets menu commands read and change one ImGearARTPolyRuler mark: width, pen style, precision and
 * the start and end line lengths. The values are matched through owner.RH, owner.UH, owner.VH,
 * owner.ZH and owner.AI. Unmatched commands fall back to the base MarkMenuHandler. Each setter
 * writes to the held mark and calls owner.JF(true), and GetMark returns the same object.
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    internal class ZFF : MarkMenuHandler
    {
        ImGearARTPolyRuler polyRuler;

        public ZFF(LEF owner, ImGearARTPolyRuler polyRuler)
            : base(owner)
        {
            this.polyRuler = polyRuler;
        }

        /// <summary>
        /// Once a command matches, the base is never called. A value that differs from the mark
        /// leaves IsChecked as it was.
        /// </summary>
        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                // Each numeric parameter goes through owner.SF. Results below zero skip the
                // comparison, so nothing is ticked for them.
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    if (polyRuler.Width == width)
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
                    if (polyRuler.Style == style)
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
                    if (this.polyRuler.Precision == precision)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.owner.ZH)
            {
                // A stored negative StartLineLength can never be ticked, because negative
                // parameters are skipped before the comparison.
                int length = this.owner.SF(item.CommandParameter);
                if (length >= 0)
                {
                    if (this.polyRuler.StartLineLength == length)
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
                    if (this.polyRuler.EndLineLength == length)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else
            {
                base.UpdateMenuItemState(ref item);
            }
        }

        #region Methods overridden from Ruler Tool

        /// <summary>
        /// A negative width returns without writing anything or calling owner.JF.
        /// </summary>
        public override void SetWidth(int width)
        {
            if (width >= 0)
            {
                polyRuler.Width = width;
                this.owner.JF(true);
            }
        }

        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            polyRuler.Style = style;
            this.owner.JF(true);
        }

        /// <summary>
        /// Precision follows the same rule: values below zero are ignored.
        /// </summary>
        public override void SetNumericOption(int precision)
        {
            if (precision >= 0)
            {
                polyRuler.Precision = precision;
                this.owner.JF(true);
            }
        }

        /// <summary>
        /// There is no range check here. Any int, including a negative one, becomes StartLineLength
        /// and triggers owner.JF.
        /// </summary>
        public override void SetSecondNumericOption(int length)
        {
            polyRuler.StartLineLength = length;
            this.owner.JF(true);
        }

        /// <summary>
        /// EndLineLength takes any int, just as StartLineLength does.
        /// </summary>
        public override void SetThirdNumericOption(int length)
        {
            polyRuler.EndLineLength = length;
            this.owner.JF(true);
        }

        public override ImGearARTMark GetMark()
        {
            return polyRuler;
        }
        #endregion Methods overridden from Ruler Tool
    }
}
