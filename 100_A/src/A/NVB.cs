using System;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.JPG;

namespace A
{
    /// <summary>
    /// The JPEG filter: reads and writes JFIF/JPEG files through the codec PZB (baseline,
    /// extended, progressive and lossless processes).
    /// </summary>
    internal class NVB : KY
    {
        public NVB()
            : base()
        {
            this.A = ImGearFormats.JPEG;
        }

        /// <summary>
        /// The pixel formats the codec writes for the page, with the row readers when prepareRows
        /// is set.
        /// </summary>
        public override FX DP(ImGearRasterPage page, CY parameters, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool prepareRows)
        {
            return PZB.KD(page, new PZB.BYB(parameters as LVB ?? new LVB()), prepareRows, saveOptions);
        }

        public override CY MO()
        {
            return new LVB();
        }

        public override int TN(FH stream, CY parameters)
        {
            return 1;
        }

        /// <summary>
        /// A JPEG stream starts with the start-of-image marker followed by another marker.
        /// </summary>
        public override bool GO(FH stream)
        {
            stream.FC = XY.B;
            stream.SB(0, EZ.A);
            if (!stream.RB(3))
            {
                return false;
            }
            bool result = (ushort)stream.HC() == 0xFFD8 && stream.UB() == 0xFF;
            stream.SB(0, EZ.A);
            return result;
        }

        public override HY OO(FH stream, int pageIndex, bool loadMetadata, CY parameters)
        {
            // The image starts where the stream stands: at 0 for a file, at its frame for a DICOM data set.
            stream.FC = XY.B;
            JpegImageInfo info = new JpegImageInfo();
            info.Header = new PZB.HZB();
            if (!info.Header.CB(stream))
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_FORMAT, KBC.B(95), (int)this.A, 0);
            }
            info.DataOffset = stream.PB;
            if (loadMetadata)
            {
                info.WL = new ImGearMetadataTree(ImGearMetadataFormats.JPEG, 0);
                foreach (PZB.EYB segment in info.Header.M)
                {
                    ImGearMetadataNode node = segment.PC();
                    if (node != null)
                    {
                        info.WL.Children.Add(node);
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// One component makes a grey page, three an RGB page and four a CMYK page, each channel
        /// as deep as the frame's sample precision.
        /// </summary>
        public override ImGearRasterPage RO(HY info)
        {
            PZB.HYB frame = ((JpegImageInfo)info).Header.A;
            ImGearColorSpaceIDs colorSpace = frame.G == 1 ? ImGearColorSpaceIDs.Gy : frame.G == 4 ? ImGearColorSpaceIDs.CMYK : ImGearColorSpaceIDs.RGB;
            int[] depths = new int[frame.G];
            for (int i = 0; i < depths.Length; i++)
            {
                depths[i] = frame.D;
            }
            return new ImGearRasterPage(frame.F, frame.E, new ImGearColorSpace(colorSpace), depths, true);
        }

        public override void QO(ImGearRasterPage page, FH stream, HY info)
        {
            JpegImageInfo jpegInfo = (JpegImageInfo)info;
            stream.FC = XY.B;
            stream.SB(jpegInfo.DataOffset, EZ.A);
            PZB.Z((SK)page.DIB, stream, jpegInfo.Header);
        }

        public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes savingMode, ImGearSaveOptions saveOptions, CY parameters)
        {
            PZB.JD(page, stream, saveOptions, new PZB.BYB(parameters as LVB ?? new LVB()));
        }

        /// <summary>
        /// The save settings: OB quality (1 to 100), PB colour subsampling, QB 1 for the lossless
        /// process, RB the lossless predictor, HB, IB to write the JFIF segment, SB to allow
        /// CMYK, TB grey with alpha, UB 12-bit samples and VB the four-component space.
        /// </summary>
        public class LVB : CY
        {
            public bool HB;
            public bool IB = true;
            public int OB = 75;
            public ImGearDecimationTypes PB = ImGearDecimationTypes.H2V2;
            public int QB;
            public int RB = 1;
            public bool SB = true;
            public bool TB;
            public bool UB;
            public ImGearQuadComponentColorSpace VB;
        }

        /// <summary>The settings of a thumbnail load: the header UI read for it.</summary>
        public class KVB : CY
        {
            public PZB.HZB UI;
        }

        private class JpegImageInfo : HY
        {
            public PZB.HZB Header;
            public long DataOffset;

            public override ImGearCompressions VL
            {
                get { return ImGearCompressions.JPEG; }
            }
        }
    }
}
