/*
 * Holds a mark and a cancel flag for event handlers; both are settable, so a handler can replace
 * the mark or set Cancel, which starts as false.
 */
using System;
using ImageGear.ART;
using ImageGear.Core;

namespace ImageGear.Windows.Controls
{
    public class ImGearMarkCreatingEventArgs : EventArgs
    {
        ImGearARTMark mark;
        bool cancel;

        public ImGearMarkCreatingEventArgs(ImGearARTMark mark)
        {
            this.mark = mark;
        }


        public ImGearARTMark Mark
        {
            get { return this.mark; }
            set { this.mark = value; }
        }

        public bool Cancel
        {
            get { return this.cancel; }
            set { this.cancel = value; }
        }
    }
}
