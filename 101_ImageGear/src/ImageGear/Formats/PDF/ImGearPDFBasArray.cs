using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>An array of a document's object layer.</summary>
    public sealed class ImGearPDFBasArray : ImGearPDFBasObj
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFBasArray_Create(IntPtr document, bool indirect, uint size);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasArray_PutInt(IntPtr array, int index, bool indirect, int value);

        internal ImGearPDFBasArray(ImGearPDFObject document, bool indirect, uint size)
        {
            try
            {
                C = CPDFBasArray_Create(document.C, indirect, size);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public void PutInt(int index, bool indirect, int value)
        {
            try
            {
                CPDFBasArray_PutInt(C, index, indirect, value);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }
    }
}
