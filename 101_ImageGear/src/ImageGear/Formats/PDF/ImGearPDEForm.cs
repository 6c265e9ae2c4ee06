using System;

namespace ImageGear.Formats.PDF
{
    /// <summary>A form XObject in page content, such as the transparency group a soft mask is taken from.</summary>
    public sealed class ImGearPDEForm : ImGearPDEElement
    {
        internal ImGearPDEForm(IntPtr form)
        {
            C = form;
        }
    }
}
