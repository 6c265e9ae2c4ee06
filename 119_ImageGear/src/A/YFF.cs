/*
 * Lets menu commands read and change one ImGearARTPolyline mark. The values are width, pen style,
 * start and end head types, and whether the line is closed. They are matched through owner.RH,
 * owner.UH, owner.SH, owner.TH and owner.YH. Each setter writes to the same held polyline and then
 * calls owner.JF(true). GetMark returns that polyline.
 */
using System.Windows.Controls;

using ImageGear.ART;
using ImageGear.Windows.Controls;

namespace A
{
    internal class YFF : MarkMenuHandler
    {
        ImGearARTPolyline polyline;

        public YFF(LEF owner, ImGearARTPolyline polyline)
            : base(owner)
        {
            this.polyline = polyline;
        }

        /// <summary>
        /// For every branch except owner.YH, an unequal value returns without touching IsChecked or
        /// calling the base.
        /// </summary>
        protected override void UpdateMenuItemState(ref MenuItem item)
        {
            if (item.Command == this.owner.RH)
            {
                int width = this.owner.SF(item.CommandParameter);
                if (width >= 0)
                {
                    if (polyline.Width == width)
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
                    if (polyline.Style == style)
                    {
                        item.IsChecked = true;
                        return;
                    }
                }
            }
            else if (item.Command == this.owner.SH)
            {
                // The start and end head items are matched separately. The same
                // ImGearARTLineHeadType parameter can therefore be ticked in one list and not in
                // the other.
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
            else if (item.Command == this.owner.TH)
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
            else if (item.Command == this.owner.YH)
            {
                // The owner.YH item is a toggle. After PrepareMenuItem, its tick always mirrors
                // IsClosed, whether true or false.
                PrepareMenuItem(ref item);
                item.IsChecked = polyline.IsClosed;
                return;
            }
            else
            {
                base.UpdateMenuItemState(ref item);
            }
        }

        /// <summary>
        /// A negative width is ignored and does not call owner.JF.
        /// </summary>
        public override void SetWidth(int width)
        {
            if (width >= 0)
            {
                polyline.Width = width;
                this.owner.JF(true);
            }
        }

        /// <summary>
        /// Head types and pen style are written without any check.
        /// </summary>
        public override void SetStartHeadType(ImGearARTLineHeadType headType)
        {
            polyline.StartHeadType = headType;
            this.owner.JF(true);
        }

        public override void SetEndHeadType(ImGearARTLineHeadType headType)
        {
            polyline.EndHeadType = headType;
            this.owner.JF(true);
        }

        public override void SetPenStyle(ImGearARTPenStyle style)
        {
            polyline.Style = style;
            this.owner.JF(true);
        }

        /// <summary>
        /// The bool is stored as IsClosed as it is. The next menu update reflects it through the
        /// owner.YH branch.
        /// </summary>
        public override void SetToggleOption(bool closed)
        {
            polyline.IsClosed = closed;
            this.owner.JF(true);
        }

        public override ImGearARTMark GetMark()
        {
            return polyline;
        }
    }
}
