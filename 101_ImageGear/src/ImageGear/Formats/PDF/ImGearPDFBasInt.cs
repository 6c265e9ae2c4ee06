using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>An integer of a document's object layer.</summary>
    public sealed class ImGearPDFBasInt : ImGearPDFBasObj
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFBasInt_Create(IntPtr document, bool indirect, int value);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFBasInt_GetValue(IntPtr obj);

        internal ImGearPDFBasInt(IntPtr obj)
            : base(obj)
        {
        }

        internal ImGearPDFBasInt(ImGearPDFObject document, bool indirect, int value)
        {
            try
            {
                C = CPDFBasInt_Create(document.C, indirect, value);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public int Value
        {
            get
            {
                int value = 0;
                try
                {
                    value = CPDFBasInt_GetValue(C);
                }
                catch (Exception ex)
                {
                    RB(ex);
                }
                return value;
            }
        }
    }
}
