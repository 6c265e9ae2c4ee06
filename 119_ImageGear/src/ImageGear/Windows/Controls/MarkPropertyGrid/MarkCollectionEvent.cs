/*
 * Event arguments that carry one annotation mark, which can be replaced after construction through
 * the Mark setter.
 */
using System;
using ImageGear.ART;

namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    internal class MarkCollectionEvent : EventArgs
    {
        private ImGearARTMark mark;

        internal MarkCollectionEvent(ImGearARTMark mark)
        {
            Mark = mark;
        }

        internal ImGearARTMark Mark
        {
            get { return mark; }
            set { mark = value; }
        }
    }
}
