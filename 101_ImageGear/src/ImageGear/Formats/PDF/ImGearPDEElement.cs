using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>An element of page content: an image, text, a path, a form.</summary>
    public abstract class ImGearPDEElement : ImGearPDEObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern ImGearPDEType CPDEElement_GetType(IntPtr element);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEElement_Release(IntPtr element);

        /// <summary>Gives back the wrapper's reference to the element; content keeps its own.</summary>
        internal override void NB()
        {
            CPDEElement_Release(C);
        }

        /// <summary>The wrapper of an element of the kind the engine says it is; null for kinds not wrapped here.</summary>
        internal static ImGearPDEElement CreateElement(IntPtr element)
        {
            if (element != IntPtr.Zero && CPDEElement_GetType(element) == ImGearPDEType.IMAGE)
            {
                return new ImGearPDEImage(element);
            }
            if (element != IntPtr.Zero && CPDEElement_GetType(element) == ImGearPDEType.TEXT)
            {
                return new ImGearPDEText(element);
            }
            return null;
        }
    }
}
