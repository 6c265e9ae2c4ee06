/*
 * Event data carrying one MPR view type, raised by ImGearMprSettings when that view's line color
 * changes.
 */
using ImageGear.Dicom.Forms;
using System;
namespace A
{
    internal class MprViewTypeEventArgs : EventArgs
    {
        private IGMprViewType viewType;

        /// <summary>
        /// Returns the view type given to the constructor.
        /// </summary>
        internal IGMprViewType Line
        {
            get
            {
                return this.viewType;
            }
            set
            {
                this.viewType = value;
            }
        }

        internal MprViewTypeEventArgs(IGMprViewType viewType)
        {
            this.Line = viewType;
        }
    }
}
