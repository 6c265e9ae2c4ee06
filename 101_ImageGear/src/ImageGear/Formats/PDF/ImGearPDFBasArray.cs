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

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFBasArray_Put(IntPtr array, int index, IntPtr value);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFBasArray_Get(IntPtr array, uint index);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFBasArray_GetLength(IntPtr array);

        internal ImGearPDFBasArray(IntPtr array)
            : base(array)
        {
        }

        public ImGearPDFBasArray(ImGearPDFDocument document, bool indirect, uint size)
            : this(document.FB, indirect, size)
        {
        }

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

        /// <summary>The number of items.</summary>
        public int Length
        {
            get
            {
                int length = 0;
                try
                {
                    length = CPDFBasArray_GetLength(C);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return length;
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

        /// <summary>Sets item index to value, growing the array with nulls up to it.</summary>
        public void Put(int index, ImGearPDFBasObj value)
        {
            try
            {
                CPDFBasArray_Put(C, index, value.C);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        /// <summary>Item index, or null past the end.</summary>
        public ImGearPDFBasObj Get(uint index)
        {
            ImGearPDFBasObj result = null;
            try
            {
                result = Wrap(CPDFBasArray_Get(C, index));
            }
            catch (Exception ex)
            {
                RB(ex);
            }
            return result;
        }
    }
}
