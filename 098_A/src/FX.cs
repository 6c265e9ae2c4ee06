using System;
using System.Collections;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    /// <summary>Reads row row of dib in the form a save writes it.</summary>
    public delegate ImGearArrayRef NBB(ImGearDIB dib, int row, FX context);

    /// <summary>Reads width pixels from column start of row row of dib in the form a save writes it.</summary>
    public delegate ImGearArrayRef OBB(ImGearDIB dib, int row, int start, int width, FX context);

    /// <summary>
    /// How a page is written in a format (ACB.U): colour space A, palette and profile B, channel
    /// depths C; D when rows are written as they are; E for signed samples; the converter F; the
    /// chosen format's tag G; the lookup H with its table I and buffer J; the row readers K and L
    /// and their buffers M and N.
    /// </summary>
    public class FX : IDisposable
    {
        public ImGearColorSpace A = new ImGearColorSpace(ImGearColorSpaceIDs.NONE);
        public Output B = new Output();
        public int[] C;
        public bool D;
        public bool E;
        public RM F;
        public object G;
        public VBB H;
        public WBB I;
        public XBB J;
        public NBB K;
        public OBB L;
        public ImGearArrayRef M;
        public ImGearArrayRef N;

        public void Dispose()
        {
            M = N = default(ImGearArrayRef);
        }

        /// <summary>The profile (A) and palette (B) that go with the written pixels.</summary>
        public sealed class Output
        {
            public ImGearColorProfile A;
            public ImGearRGBQuad[] B;
        }

        /// <summary>
        /// Settings of ACB.U: A to make the row readers, conversion mode B, the formats C, D to
        /// leave profiles aside, E a colour space the formats must have (0 for any), F the row
        /// width when it is not the page's, G passed on to the converter.
        /// </summary>
        public struct QBB
        {
            public bool A;
            public ImGearRasterConversionModes B;
            public ArrayList C;
            public bool D;
            public ImGearColorSpaceIDs E;
            public int F;
            public bool G;

            public QBB(ImGearSaveOptions saveOptions)
            {
                A = false;
                B = saveOptions == null ? ImGearRasterConversionModes.STANDARD : saveOptions.ConversionMode;
                C = null;
                D = false;
                E = ImGearColorSpaceIDs.NONE;
                F = 0;
                G = false;
            }
        }
    }

    /// <summary>
    /// A pixel format a filter writes: colour space B, the depth of each channel C and their
    /// total D, the filter's tag E for it and the lookup F it needs. The constructor takes the
    /// colour space, the bits of every channel, a count of extra channels and the tag.
    /// </summary>
    public class MX
    {
        /// <summary>No lookup.</summary>
        public static readonly VBB A = new VBB(false);

        public ImGearColorSpace B;
        public int[] C;
        public int D;
        public object E;
        public VBB F = A;

        public MX(ImGearColorSpaceIDs colorSpace, int bitsPerChannel, int extraChannels, object tag)
        {
            B = new ImGearColorSpace(colorSpace);
            C = new int[B.ColorChannelCount + B.AlphaChannelCount + extraChannels];
            for (int i = 0; i < C.Length; i++)
            {
                C[i] = bitsPerChannel;
            }
            D = bitsPerChannel * C.Length;
            E = tag;
        }
    }
}
