using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
    /// <summary>A name of a document's object layer.</summary>
    public sealed class ImGearPDFBasName : ImGearPDFBasObj
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFBasName_GetValue(IntPtr obj);

        internal ImGearPDFBasName(IntPtr obj)
            : base(obj)
        {
        }

        /// <summary>The name as an atom.</summary>
        public ImGearPDFAtom Value
        {
            get
            {
                ImGearPDFAtom value = null;
                try
                {
                    value = new ImGearPDFAtom(CPDFBasName_GetValue(C));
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
