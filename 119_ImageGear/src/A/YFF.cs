using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    /// <summary>
    /// Context-menu handler for a polyline mark: width, pen style, start and end heads, and closed
    /// state.
    /// </summary>
    internal class YFF : SFF
    {
        ImGearARTPolyline polyline;

        public YFF(LEF owner, ImGearARTPolyline polyline)
            : base(owner)
        {
            this.polyline = polyline;
        }

        protected override void K(ref MenuItem item)
        {
            if (item.Command == this.A.RH)
            {
                int width = this.A.SF(item.CommandParameter);
                if (width >= 0)
                {
                    // A negative parameter never matches, since the check runs only for width 0 or
                    // more.
                    if (polyline.Width == width)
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
                    if (polyline.Style == style)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.SH)
            {
                if (item.CommandParameter is ImGearARTLineHeadType)
                {
                    ImGearARTLineHeadType headType = (ImGearARTLineHeadType)item.CommandParameter;
                    if (polyline.StartHeadType == headType)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.TH)
            {
                if (item.CommandParameter is ImGearARTLineHeadType)
                {
                    ImGearARTLineHeadType headType = (ImGearARTLineHeadType)item.CommandParameter;
                    if (polyline.EndHeadType == headType)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.A.YH)
            {
                // The closed item's check state mirrors IsClosed and is set directly, bypassing
                // the base handler.
                Y(ref item);
                item.IsChecked = polyline.IsClosed;
                return;
            }
            else
            {
                base.K(ref item);
            }
        }

        public override void L(int width)
        {
            // Negative widths are dropped; the mark is left as it was.
            if (width >= 0)
            {
                polyline.Width = width;
                this.A.JF(true);
            }
        }

        /// <summary>
        /// M sets the start head and N sets the end head, matching the SH and TH menu checks.
        /// </summary>
        public override void M(ImGearARTLineHeadType headType)
        {
            polyline.StartHeadType = headType;
            this.A.JF(true);
        }

        public override void N(ImGearARTLineHeadType headType)
        {
            polyline.EndHeadType = headType;
            this.A.JF(true);
        }

        public override void O(ImGearARTPenStyle style)
        {
            polyline.Style = style;
            this.A.JF(true);
        }

        public override void S(bool closed)
        {
            polyline.IsClosed = closed;
            this.A.JF(true);
        }

        public override ImGearARTMark D()
        {
            return polyline;
        }
    }
}
