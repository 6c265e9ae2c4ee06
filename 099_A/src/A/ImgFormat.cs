/*
 * Reads single-page images of the ImageGear IMG format. GO tests a stream by comparing the value
 * NQ.E computes over its first 8 bytes with a fixed value. OO then reads the header fields in a
 * fixed order into an ImgInfo. RO and QO cast the HY they receive back to ImgInfo, so it must come
 * from OO. RO sizes a 1-bit raster page from the header, and QO fills its DIB using the header's
 * positions. DP builds save capabilities from a single gray color-space option.
 */
using ImageGear.Core;
using ImageGear.Formats;
using System;
using System.Collections;
using System.IO;

namespace A
{
    class ImgFormat : KY
    {
        public struct ImgHeader
        {
            public int OffBits;
            public int lWidth;//width of the image in pixels
            public UInt16 OffX;
            public ImGearCompressions Compression;
            public ImGearResolution ImageResolution;
            public int YPos;
            public Int64 ImgPos;
        }

        public class ImgInfo : HY
        {
            public ImgHeader Header;

            public ImgInfo()
            {
            }

            /// <summary>
            /// Reports G3RLE whatever value Header.Compression holds.
            /// </summary>
            public override ImGearCompressions VL
            {
                get
                {
                    return ImGearCompressions.G3RLE;
                }
            }
        }

        public class ImgFormatParams : CY
        {
            public ImgFormatParams()
            {
            }
        }

        public ImgFormat()
        {
            InitMembers();
        }
        private void InitMembers()
        {
            base.A = ImGearFormats.IMG;
            // The base's extension, name and MIME type (c_sh_info, c_sh_Signature and cINSize in another version).
            B = JMB.B(0x1);
            C = JMB.B(0x1);
            D = JMB.B(8);
        }
        /// <summary>
        /// Returns 1 for any stream and parameters.
        /// </summary>
        public override int TN(FH A, CY B)
        {
            return 1;
        }
        public override void QO(ImGearRasterPage A, FH B, HY C)
        {
            ImgInfo imgInfo = (ImgInfo)C;

            // The argument is YPos minus the ImgPos recorded by OO; for example YPos 512 and
            // ImgPos 64 give 448.
            B.SB(imgInfo.Header.YPos - imgInfo.Header.ImgPos, EZ.B);

            // call util routine to do the work
            XZB pXZB = new XZB(false, false);
            // OffBits, the second header integer, is passed here as read, with no range check
            // beyond OO's positive test.
            pXZB.M(B, 0, A.DIB, (int)imgInfo.Header.OffBits, 0);

            return;
        }
        /// <summary>
        /// True only for ASCII digit bytes '0' to '9' (48 to 57); for example 0x35 passes and 0x41
        /// fails.
        /// </summary>
        bool CheckDigit(byte b)
        {
            if (48 <= b && b <= 57)
            {
                return true;
            }
            return false;
        }
        bool SignatureCompare(byte[] header, byte[] signature)
        {
            bool bRet = true;
            // The loop stops at the first mismatch. An empty signature yields true, and a header
            // shorter than the signature throws IndexOutOfRangeException.
            for (int i = 0; i < signature.Length && bRet != false; i++)
            {
                if (header[i] != signature[i])
                {
                    bRet = false;
                }
            }

            return bRet;
        }
        public override HY OO(FH A, int B, bool C, CY D)
        {
            A.FC = XY.A;

            ImgInfo imgInfo = new ImgInfo();
            imgInfo.Header.OffX = 0;
            imgInfo.Header.ImageResolution = new ImGearResolution();

            long s = A.SB(8, EZ.B);
            A.SB(20, EZ.B);

            byte[] version = A.PC(8);
            // Any other value throws. The error then carries the enum's default value, because
            // Compression has not been set yet.
            if (NQ.E(8, version, 0) == JMB.B(0x13))
            {
                imgInfo.Header.Compression = ImGearCompressions.G3RLE;
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_COMPRESSION, JMB.B(36), (int)ImGearFormats.IMG, (int)imgInfo.Header.Compression);
            }

            s = A.SB(8, EZ.B);

            //Read Important header 
            imgInfo.Header.lWidth = A.JC();
            imgInfo.Header.OffBits = A.JC();
            // Rejects zero or negative values before any page is built; for example a width of 0
            // throws InvalidDataException.
            if (imgInfo.Header.lWidth <= 0 || imgInfo.Header.OffBits <= 0)
            {
                throw new InvalidDataException("Invalid image dimensions.");
            }

            s = A.SB(4, EZ.B);

            //options for dpi
            byte[] optionforDPI = A.PC(4);
            // Only "in" in the first two bytes selects inches; any other bytes give NO_ABS.
            if (optionforDPI[0] == 'i' && optionforDPI[1] == 'n')
            {
                imgInfo.Header.ImageResolution.Units = ImGearResolutionUnits.INCHES;
            }
            else
            {
                imgInfo.Header.ImageResolution.Units = ImGearResolutionUnits.NO_ABS;
            }
            // Each resolution is the integer read over a denominator of 1, so 300 becomes 300/1.
            imgInfo.Header.ImageResolution.XNumerator = A.JC();
            imgInfo.Header.ImageResolution.XDenominator = 1;
            imgInfo.Header.ImageResolution.YNumerator = A.JC();
            imgInfo.Header.ImageResolution.YDenominator = 1;

            s = A.SB(4, EZ.B);

            //Read YPos
            imgInfo.Header.YPos = A.JC();

            // Stored so that QO can subtract it from YPos.
            imgInfo.Header.ImgPos = A.PB;

            // Two-entry palette: index 0 is black (all channels 0) and index 1 is white (all
            // channels 255).
            imgInfo.YL = new ImGearRGBQuad[2];
            imgInfo.YL[0].Red = imgInfo.YL[0].Green = imgInfo.YL[0].Blue = 0;
            imgInfo.YL[1].Red = imgInfo.YL[1].Green = imgInfo.YL[1].Blue = 255;

            imgInfo.YL[0].Reserved = imgInfo.YL[1].Reserved = 0;

            return imgInfo;
        }
        public override bool GO(FH A)
        {
            if (!A.RB(8))
            {
                return false;
            }
            byte[] signature = A.PC(8);
            if (NQ.E(8, signature, 0) == JMB.B(121))
            {
                return true;
            }
            return false;
        }
        public override CY MO()
        {
            ImgFormatParams formatParams = new ImgFormatParams();
            return formatParams;
        }
        public override ImGearRasterPage RO(HY A)
        {
            ImgInfo imgInfo = (ImgInfo)A;

            int[] iBitsPerSample = new int[] { 1 };
            ImGearRasterPage aptrRasterPageDest = new ImGearRasterPage(
                    imgInfo.Header.lWidth, imgInfo.Header.OffBits,
                    new ImGearColorSpace(ImGearColorSpaceIDs.I),
                    iBitsPerSample,
                    false);

            aptrRasterPageDest.DIB.ImageResolution = imgInfo.Header.ImageResolution;

            return aptrRasterPageDest;
        }
        public override void BP(ImGearRasterPage A, FH B, int iImageToSave, ImGearCompressions imCompression, ImGearSavingModes imSavingMode, ImGearSaveOptions imSaveOptions, CY imHeaderInfo)
        {
        }
        public override FX DP(ImGearRasterPage A, CY B, ImGearCompressions imCompr, ImGearSaveOptions imSaveOpts, bool imColorChange)
        {
            ArrayList alOptions = new ArrayList();
            // The only option offered: Gy color space with an integer argument of 1.
            alOptions.Add(new MX(ImGearColorSpaceIDs.Gy, (int)1, 0, null));
            FX pCaps;
            pCaps = ACB.U(A, alOptions, imSaveOpts, imColorChange);
            return pCaps;
        }
    };

}
