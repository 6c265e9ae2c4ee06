/*
 * Lets menu commands read and change the border of one ImGearARTPolygon mark. The border may be
 * null: the menu then ticks only width 0 and no pen style, and the setters create a black border
 * before writing to it. Each change ends with owner.JF(true), and other commands go to the base
 * MarkMenuHandler.
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    internal class XFF : MarkMenuHandler
    {
        ImGearARTPolygon polygon;

        public XFF(LEF owner, ImGearARTPolygon polygon)
            : base(owner)
        {
            this.polygon = polygon;
        }

        /// <summary>
        /// When a command matches but its value differs, the method returns without touching
        /// IsChecked and without calling the base.
        /// </summary>
        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    // Without a border, the width-0 item is the one ticked.
                    if (this.polygon.Border != null)
                    {
                        if (this.polygon.Border.Width == width)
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
                    // No pen style shows as ticked while the polygon has no border.
                    if (this.polygon.Border != null)
                    {
                        if (this.polygon.Border.Style == style)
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
            // A negative width returns before any border is created.
            if (width < 0)
                return;

            // The missing border is built from black and 0, then given the requested width. For
            // example, SetWidth(2) leaves a black border of width 2.
            if (polygon.Border == null)
                polygon.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 0);

            polygon.Border.Width = width;
            this.owner.JF(true);
        }

        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            // A style set first creates the border from black and 1.
            if (polygon.Border == null)
                polygon.Border = new ImGearARTBorder(new ImageGear.Core.ImGearRGBQuad(0, 0, 0), 1);

            polygon.Border.Style = style;
            this.owner.JF(true);
        }

        public override ImGearARTMark GetMark()
        {
            return polygon;
        }
    }
}
