using System;

using ImageGear.ART;

namespace A
{
    /// <summary>
    /// The mark a create operation has added to the page.
    /// </summary>
    internal class TEF : EventArgs
    {
        private readonly ImGearARTMark mark;

        public TEF(ImGearARTMark mark)
        {
            this.mark = mark;
        }

        public ImGearARTMark Mark
        {
            get { return mark; }
        }
    }
}
