using System;
using System.Runtime.InteropServices;
using A;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// How a document is printed to PostScript: the output (QB) and the stream it is written to
    /// (RB), the language level and type (TB, UB), the page handling (VB to CC), and the
    /// switches for what is emitted (DC to XC, with the scale LC in percent).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public sealed class ImGearPDFPrintOptions
    {
        public bool ShrinkToFit;

        public bool BinaryOK;

        internal GMD QB;

        private IntPtr stream;

        internal ImGearPSLevel TB;

        internal ImGearPSType UB;
        internal HMD VB;
        internal HMD WB;
        internal HMD XB;
        internal HMD YB;
        internal HMD ZB;
        internal HMD AC;
        internal HMD BC;
        internal HMD CC;
        internal bool DC;
        internal bool EC;
        internal bool FC;
        internal bool GC;
        internal bool HC;
        internal bool IC;
        internal bool JC;
        internal bool KC;
        internal float LC;
        internal bool MC;
        internal bool NC;
        internal bool OC;
        internal bool PC;
        internal bool QC;
        internal bool RC;
        internal bool SC;
        internal bool TC;
        internal bool UC;
        internal bool VC;
        internal bool WC;
        internal bool XC;

        /// <summary>The stream the PostScript is written to.</summary>
        internal ImGearPDFStream RB
        {
            set { stream = value == null ? IntPtr.Zero : value.C; }
        }
    }
}
