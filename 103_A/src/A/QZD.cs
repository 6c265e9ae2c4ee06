/*
 * DWG format built on PZD: the constructor fills the format identity fields, GO checks for DWG
 * content under the shared lock FN, and GP writes pages through the native CAD_write_dotnet entry
 * point with write options 0.
 */
using System;

using ImageGear.Formats;


// DWG format
namespace A
{ //----------------------------------------------------------------------------------

    internal class QZD : PZD
    { //---------------------------------------------------

        public QZD()
        {
            InitFormatInfo();
        }


        private void InitFormatInfo()
        {
            this.A = ImGearFormats.DWG;
            this.B = YOE.B(10835);
            this.C = YOE.B(10842);
            this.D = YOE.B(10873);
            this.F = YOE.B(10884);
        }

        //------------------------------------------------------------------------------

        public override bool GO(FH fileStream)
        {
            bool retVal;

            lock (PZD.FN)
            {
                retVal = DetectFormat(fileStream);
            }

            return retVal;
        }  // GO()


        private bool DetectFormat(FH fileStream)
        {
            byte[] bSpg2bytes = new byte[256];

            // The first 256 bytes go to DWG_detect with a zero stream handle; any nonzero result
            // counts as DWG.
            fileStream.WB(bSpg2bytes, 0, 256);

            bool retVal = (OZD.I(
                        IntPtr.Zero,
                        bSpg2bytes, 256) == 0)  ? false : true;

            long cpos = fileStream.SB(0, EZ.A);

            return retVal;
        }


        internal override int
        GP(IntPtr hVectPage, ref IntPtr hDIB, ref int dibSize, string inOpts)
        {
            // inOpts is NZD.OutputFormat, passed on by SavePage; the native side allocates hDIB
            // and reports its size in dibSize.
            return OZD.F(hVectPage, ref hDIB, ref dibSize, inOpts, 0);
        }

    } // class QZD
}
