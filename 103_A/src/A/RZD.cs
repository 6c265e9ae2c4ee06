using System;

using ImageGear.Formats;


// DXF format
namespace A
{
    /// <summary>
    /// The DXF format: read and written by the CAD library like DWG (QZD), detected by its DXF probe
    /// and written with write option 1, which asks the library for DXF rather than DWG.
    /// </summary>
    internal class RZD : PZD
    {
        public RZD()
        {
            InitFormatInfo();
        }

        private void InitFormatInfo()
        {
            this.A = ImGearFormats.DXF;
            this.B = "dxf";
            this.C = "AutoCAD Drawing Exchange Format";
            this.D = "image/vnd.dxf";
            this.F = "dxf";
        }

        public override bool GO(FH fileStream)
        {
            bool retVal;

            lock (PZD.FN)
            {
                retVal = DetectFormat(fileStream);
            }

            return retVal;
        }

        private bool DetectFormat(FH fileStream)
        {
            // A file shorter than 256 bytes leaves the rest of the buffer zero.
            byte[] header = new byte[256];

            fileStream.WB(header, 0, 256);

            // A non-zero native result means DXF.
            bool retVal = OZD.J(IntPtr.Zero, header, 256) != 0;

            // The position is reset after the probe so the header bytes are not consumed.
            fileStream.SB(0, EZ.A);

            return retVal;
        }

        internal override int GP(IntPtr hVectPage, ref IntPtr hDIB, ref int dibSize, string inOpts)
        {
            return OZD.F(hVectPage, ref hDIB, ref dibSize, inOpts, 1);
        }
    }
}
