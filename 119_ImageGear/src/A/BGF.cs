/*
 * Lets menu commands read and change the border of one ImGearARTRectangle mark. The border may be
 * null. UpdateMenuItemState then treats the rectangle as having width 0 and no pen style. SetWidth
 * and SetPenStyle create a black border on demand before they assign a value, and each call ends
 * with owner.JF(true).
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    internal class BGF : MarkMenuHandler
    {
        ImGearARTRectangle rectangle;

        public BGF(LEF owner, ImGearARTRectangle rectangle)
            : base(owner)
        {
            this.rectangle = rectangle;
        }

        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    // With no border, only the item whose value is 0 is ticked, so a borderless
                    // rectangle reads as width 0 in the menu.
                    if (rectangle.Border != null)
                    {
                        if (rectangle.Border.Width == width)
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
                    // While the rectangle has no border, no pen style item is ticked.
                    if (rectangle.Border != null)
                    {
                        if (rectangle.Border.Style == style)
                        {
                            item.IsChecked = true;
                            return;
                        }
                    }
                }
            }
            else
                base.UpdateMenuItemState(ref item);
        }

        public override void SetWidth(int width)
        {
            if (width < 0)
                return;

            // A missing border is built from black and 0, and its Width is set on the next line.
            // For example, SetWidth(3) on a borderless rectangle ends with a black border of width
            // 3.
            if (rectangle.Border == null)
                rectangle.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 0);

            rectangle.Border.Width = width;
            this.owner.JF(true);
        }

        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            // Here the new border is built from black and 1 before the style is assigned. Calling
            // this first therefore gives a different starting border than SetWidth would.
            if (rectangle.Border == null)
                rectangle.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 1);

            rectangle.Border.Style = style;
            this.owner.JF(true);
        }

        public override ImGearARTMark GetMark()
        {
            return rectangle;
        }
    }
}
