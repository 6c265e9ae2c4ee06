/*
 * Lets menu commands read and change one ImGearARTProtractor mark that is fixed when the handler
 * is built. UpdateMenuItemState ticks the menu item whose parameter equals the mark's current
 * width, pen style or precision. The setters write a chosen value straight onto that mark and then
 * call owner.JF(true). Commands other than owner.RH, owner.UH and owner.VH go to the base
 * MarkMenuHandler. GetMark returns the same protractor object, so whoever asks for the mark sees
 * every edit made here.
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    internal class AGF : MarkMenuHandler
    {
        ImGearARTProtractor protractor;

        public AGF(LEF owner, ImGearARTProtractor protractor)
            : base(owner)
        {
            this.protractor = protractor;
        }

        /// <summary>
        /// A recognised command whose value differs from the mark returns without setting IsChecked
        /// and without calling the base, so the item keeps whatever state it already had.
        /// </summary>
        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                // The parameter goes through owner.SF to an int, and a negative result skips the
                // comparison entirely.
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    if (protractor.Width == width)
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
                    if (protractor.Style == style)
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
                    if (this.protractor.Precision == precision)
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

        #region Methods overridden from Protractor Tool

        /// <summary>
        /// A negative width is dropped: the protractor keeps its width and owner.JF is not called.
        /// </summary>
        public override void SetWidth(int width)
        {
            if (width >= 0)
            {
                protractor.Width = width;
                this.owner.JF(true);
            }
        }

        /// <summary>
        /// No range check here; any pen style is written to the mark.
        /// </summary>
        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            protractor.Style = style;
            this.owner.JF(true);
        }

        /// <summary>
        /// Same rule as SetWidth: negative precision changes nothing and does not call owner.JF.
        /// </summary>
        public override void SetNumericOption(int precision)
        {
            if (precision >= 0)
            {
                protractor.Precision = precision;
                this.owner.JF(true);
            }
        }

        public override ImGearARTMark GetMark()
        {
            return protractor;
        }
        #endregion Methods overridden from Protractor Tool
    }
}
