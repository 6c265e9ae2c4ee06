using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>The filters an image's data goes through, in order.</summary>
    public sealed class ImGearPDEFilterArray : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDEFilterArray_Create(int size);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEFilterArray_AddSpec(IntPtr filters, IntPtr name, IntPtr decodeParams, IntPtr encodeParams);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDEFilterArray_Delete(IntPtr filters);

        public ImGearPDEFilterArray()
            : this(0)
        {
        }

        public ImGearPDEFilterArray(int size)
        {
            try
            {
                C = CPDEFilterArray_Create(size);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        internal IntPtr _filterArray
        {
            get { return C; }
        }

        public void AddSpec(ImGearPDEFilterSpec spec)
        {
            try
            {
                CPDEFilterArray_AddSpec(C, spec.Name == null ? IntPtr.Zero : spec.Name.C, spec.DecodeParams == null ? IntPtr.Zero : spec.DecodeParams.C, spec.EncodeParams == null ? IntPtr.Zero : spec.EncodeParams.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        internal override void PB()
        {
            CPDEFilterArray_Delete(C);
        }
    }
}
