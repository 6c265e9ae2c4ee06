/*
 * Lets menu commands read and change one ImGearARTText mark. The values are its border width and
 * pen style, orientation, border shading and pin alignment. The border and the pin can be null.
 * Menu checks treat a null border as width 0, and a null pin as no alignment. The setters that
 * need a border or a pin create one first. Every setter ends with owner.JF(true), and GetMark
 * returns the same text mark.
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;
using ImageGear.Core;

namespace A
{
    internal class DGF : MarkMenuHandler
    {
        ImGearARTText text;

        public DGF(LEF owner, ImGearARTText text)
            : base(owner)
        {
            this.text = text;
        }

        /// <summary>
        /// For most commands, a value that differs from the mark returns without changing
        /// IsChecked. The owner.BI branch is the exception: it always sets the check state, either
        /// true or false.
        /// </summary>
        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    // A text mark without a border shows the item for width 0 as ticked.
                    if (text.Border != null)
                    {
                        if (text.Border.Width == width)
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
                    // The null test comes before Style is read, so a borderless mark ticks no pen
                    // style.
                    if (text.Border != null && text.Border.Style == style)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.owner.WH)
            {
                if (item.CommandParameter is ImGearOrientationModes)
                {
                    ImGearOrientationModes orientation = (ImGearOrientationModes)item.CommandParameter;
                    if (text.Orientation == orientation)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.owner.BI)
            {
                // The owner.BI item is a toggle. PrepareMenuItem runs first, then the tick mirrors
                // BorderShading directly and the method returns.
                PrepareMenuItem(ref item);
                item.IsChecked = text.BorderShading;
                return;
            }
            else if (item.Command == this.owner.CI)
            {
                if (item.CommandParameter is ImGearARTPinAlignment)
                {
                    ImGearARTPinAlignment alignment = (ImGearARTPinAlignment)item.CommandParameter;
                    // No pin alignment item is ticked while the mark has no pin.
                    if (text.Pin != null)
                    {
                        if (text.Pin.Alignment == alignment)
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

            // A missing border is built from black and 0, then given the requested width.
            if (text.Border == null)
                text.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 0);

            text.Border.Width = width;
            this.owner.JF(true);
        }

        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            // A missing border is built from black and 1 here, before the style is applied.
            if (text.Border == null)
                text.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 1);

            text.Border.Style = style;
            this.owner.JF(true);
        }

        public override void SetOrientation(ImGearOrientationModes orientation)
        {
            text.Orientation = orientation;
            this.owner.JF(true);
        }

        public override void SetSecondToggleOption(bool shading)
        {
            text.BorderShading = shading;
            this.owner.JF(true);
        }

        /// <summary>
        /// Setting an alignment on a mark with no pin first creates a pin from a fixed
        /// ImGearRGBQuad. The alignment is then always assigned to a non-null pin.
        /// </summary>
        public override void SetPinAlignment(ImGearARTPinAlignment alignment)
        {
            if (text.Pin == null)
                text.Pin = new ImGearARTPin(new ImageGear.Core.ImGearRGBQuad(200, 200, 0));

            text.Pin.Alignment = alignment;
            this.owner.JF(true);
        }

        public override ImGearARTMark GetMark()
        {
            return text;
        }
    }
}
