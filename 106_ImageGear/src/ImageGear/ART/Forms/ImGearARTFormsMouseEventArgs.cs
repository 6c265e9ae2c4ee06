using System;
using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
    /// <summary>A mouse event on the annotated view, with the mark it concerns (null when none).</summary>
    public class ImGearARTFormsMouseEventArgs : EventArgs
    {
        private ImGearARTMark mark;
        private MouseEventArgs eventData;

        public ImGearARTFormsMouseEventArgs(ImGearARTMark mark, MouseEventArgs eventData)
        {
            this.mark = mark;
            this.eventData = eventData;
        }

        public ImGearARTMark Mark
        {
            get { return mark; }
        }

        /// <summary>The view's own mouse event.</summary>
        public MouseEventArgs EventData
        {
            get { return eventData; }
        }
    }
}
