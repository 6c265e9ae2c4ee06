/*
 * Lets menu commands read and change one ImGearARTPopupText mark: its border width, its border pen
 * style and its orientation. A null border reads as width 0 with no style ticked, and the border
 * is created on demand when a width or style is set. Each setter calls owner.JF(true) after it
 * writes the value, and other commands go to the base MarkMenuHandler.
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;
using ImageGear.Core;

namespace A
{
    internal class EGF : MarkMenuHandler
    {
        ImGearARTPopupText popupText;

        public EGF(LEF owner, ImGearARTPopupText popupText)
            : base(owner)
        {
            this.popupText = popupText;
        }

        /// <summary>
        /// A matching command with a different value returns without touching IsChecked or calling
        /// the base.
        /// </summary>
        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    // For example, a popup with no border and a menu parameter of 0 ticks that
                    // item. Any other width stays unticked.
                    if (popupText.Border != null)
                    {
                        if (popupText.Border.Width == width)
                        {
                            item.IsChecked = true;
                            return;
                        }
                    }
                    else if (width == 0)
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
                    // No pen style is ticked until a border exists.
                    if (popupText.Border != null)
                    {
                        if (popupText.Border.Style == style)
                        {
                            item.IsChecked = true;
                            return;
                        }
                    }
                }
            }
            else if (item.Command == this.owner.WH)
            {
                if (item.CommandParameter is ImGearOrientationModes)
                {
                    ImGearOrientationModes orientation = (ImGearOrientationModes)item.CommandParameter;
                    // Orientation is compared directly, because this mark always has an
                    // orientation value and needs no null check.
                    if (popupText.Orientation == orientation)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else
                base.UpdateMenuItemState(ref item);
        }

        /// <summary>
        /// A negative width returns early, so no border is created and owner.JF is not called.
        /// </summary>
        public override void SetWidth(int width)
        {
            if (width < 0)
                return;

            // A missing border is built from black and 0 before the requested width is set.
            if (popupText.Border == null)
                popupText.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 0);

            popupText.Border.Width = width;
            this.owner.JF(true);
        }

        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            // When a style arrives first, the border is built from black and 1.
            if (popupText.Border == null)
                popupText.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 1);

            popupText.Border.Style = style;
            this.owner.JF(true);
        }

        public override void SetOrientation(ImGearOrientationModes orientation)
        {
            popupText.Orientation = orientation;
            this.owner.JF(true);
        }

        public override ImGearARTMark GetMark()
        {
            return popupText;
        }
    }
}
