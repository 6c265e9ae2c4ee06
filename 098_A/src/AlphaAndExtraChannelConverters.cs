/*
 * Rewrites rows of interleaved pixels whose color channels are followed by an alpha or extra
 * channel, passing each color value through an AL blender chosen by bit depth. OBB and SBB use the
 * mode's depth kind to pick a byte, short or int converter. The converter's V stores the source
 * and runs base setup, then an element-typed Y loop fills F, and W later hands the stored source
 * and a caller's target to a shared copy routine. WBB decides whether extra channels must be
 * flattened and builds YBB, which converts pixels to RGB, blends each enabled extra channel's
 * color over them, and converts back.
 */
namespace A
{
    using System;
    using ImageGear.Core;

    internal class JBB : DBB
    {
        public JBB(int first, int second, int third, ImGearPixel pixel) : 
            base(first, second, third, pixel)
        {
        }

        protected override void X(ImGearArrayRef source)
        {
            // F and the source must both hold int arrays, or these casts throw
            // InvalidCastException.
            int[] target = (int[]) F.Content;
            int[] content = (int[]) source.Content;
            int skip = D - B;
            int targetOffset = F.Offset;
            int offset = source.Offset;
            int count = G;
            while (count-- != 0)
            {
                uint alpha = (uint) content[offset + B];
                for (int i = 0; i < B; i++)
                {
                    target[targetOffset++] = (int) J.F((uint) content[offset++], I[i], alpha);
                }
                targetOffset += skip;
                offset += skip;
            }
        }
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    /// <summary>
    /// V stores the source in K before calling the subclass's Y, so Y and the later W read the same
    /// source that V received.
    /// </summary>
    internal abstract class KBB : TAB
    {
        /// <summary>
        /// Replaced on every V call; W works on whatever the most recent V stored.
        /// </summary>
        protected ImGearArrayRef K;
        protected readonly AL J;

        public KBB(int first, int second, int third, int fourth, int bitsPerChannel) : base(first, second, third, fourth)
        {
            // Chosen once from the bits per channel; this is the J that every Y loop below calls.
            J = AL.I(bitsPerChannel);
        }

        public override void V(ImGearArrayRef source, int count)
        {
            K = source;
            // Y runs only after base.V returns and K is set.
            base.V(source, count);
            Y();
        }

        protected abstract void Y();
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    /// <summary>
    /// W passes ABB.BB the stored source with stride D and B channels, the caller's target with E
    /// and C, and a pixel count capped at G, so a larger count never reaches past the pixels V
    /// handled. PBB and TBB derive from it and work on bytes.
    /// </summary>
    internal abstract class LBB : KBB
    {
        public LBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        public override void W(ImGearArrayRef target, int count)
        {
            ABB.BB(K, D, this.B, target, E, C, Math.Min(G, count));
        }
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    /// <summary>
    /// Same as LBB but copies through BBB.BB; QBB and UBB derive from it and work on shorts.
    /// </summary>
    internal abstract class MBB : KBB
    {
        public MBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        public override void W(ImGearArrayRef target, int count)
        {
            BBB.BB(K, D, this.B, target, E, C, Math.Min(G, count));
        }
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    /// <summary>
    /// Same as LBB but copies through CBB.BB; RBB and VBB derive from it and work on ints.
    /// </summary>
    internal abstract class NBB : KBB
    {
        public NBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        public override void W(ImGearArrayRef target, int count)
        {
            CBB.BB(K, D, this.B, target, E, C, Math.Min(G, count));
        }
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    internal sealed class OBB
    {
        private OBB()
        {
        }

        /// <summary>
        /// SM.B checks the mode first. Depth kind VN.B builds the byte converter, VN.C the short
        /// one and VN.D the int one, each with mode.B as its bits per channel; any other kind
        /// returns null, so callers must check the result.
        /// </summary>
        public static RAB A(RM.QM mode, int first, int second, int third, int fourth)
        {
            SM.B(mode);
            switch (mode.A)
            {
                case WN.VN.B:
                    return new PBB(first, second, third, fourth, mode.B);

                case WN.VN.C:
                    return new QBB(first, second, third, fourth, mode.B);

                case WN.VN.D:
                    return new RBB(first, second, third, fourth, mode.B);
            }
            return null;
        }
    }
}

namespace A
{
    using System;

    internal sealed class PBB : LBB
    {
        public PBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        protected override void Y()
        {
            // Alpha is read at offset + B, each of the B color values goes through J.G, and both
            // offsets then skip D - B to the next pixel. The counter runs down while the offsets
            // run up, so channels are still visited in order 0 to B-1.
            byte[] content = (byte[]) K.Content;
            byte[] target = (byte[]) F.Content;
            int skip = D - B;
            int offset = K.Offset;
            int targetOffset = F.Offset;
            int count = G;
            while (count-- != 0)
            {
                uint alpha = content[offset + B];
                int channel = B;
                while (channel-- != 0)
                {
                    target[targetOffset++] = (byte) J.G(content[offset++], alpha);
                }
                targetOffset += skip;
                offset += skip;
            }
        }
    }
}

namespace A
{
    using System;

    internal sealed class QBB : MBB
    {
        public QBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        protected override void Y()
        {
            // Values are stored as short but cast through ushort, so a 16-bit value of 65535
            // reaches J.G as 65535 rather than -1; the result is narrowed back the same way.
            short[] content = (short[]) K.Content;
            short[] target = (short[]) F.Content;
            int skip = D - B;
            int offset = K.Offset;
            int targetOffset = F.Offset;
            int count = G;
            while (count-- != 0)
            {
                uint alpha = (ushort) content[offset + B];
                int channel = B;
                while (channel-- != 0)
                {
                    target[targetOffset++] = (short) ((ushort) J.G((ushort) content[offset++], alpha));
                }
                targetOffset += skip;
                offset += skip;
            }
        }
    }
}

namespace A
{
    using System;

    internal sealed class RBB : NBB
    {
        public RBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        protected override void Y()
        {
            // Int elements are reinterpreted as uint for both the color value and the alpha before
            // J.G.
            int[] content = (int[]) K.Content;
            int[] target = (int[]) F.Content;
            int skip = D - B;
            int offset = K.Offset;
            int targetOffset = F.Offset;
            int count = G;
            while (count-- != 0)
            {
                uint alpha = (uint) content[offset + B];
                int channel = B;
                while (channel-- != 0)
                {
                    target[targetOffset++] = (int) J.G((uint) content[offset++], alpha);
                }
                targetOffset += skip;
                offset += skip;
            }
        }
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    internal sealed class SBB
    {
        private SBB()
        {
        }

        /// <summary>
        /// Selects exactly as OBB does, but its converters pass each color value to J.H instead of
        /// J.G.
        /// </summary>
        public static RAB A(RM.QM mode, int first, int second, int third, int fourth)
        {
            SM.B(mode);
            switch (mode.A)
            {
                case WN.VN.B:
                    return new TBB(first, second, third, fourth, mode.B);

                case WN.VN.C:
                    return new UBB(first, second, third, fourth, mode.B);

                case WN.VN.D:
                    return new VBB(first, second, third, fourth, mode.B);
            }
            return null;
        }
    }
}

namespace A
{
    using System;

    internal sealed class TBB : LBB
    {
        public TBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        protected override void Y()
        {
            // Same walk as PBB's loop, with J.H on each byte.
            byte[] content = (byte[]) K.Content;
            byte[] target = (byte[]) F.Content;
            int skip = D - B;
            int offset = K.Offset;
            int targetOffset = F.Offset;
            int count = G;
            while (count-- != 0)
            {
                uint alpha = content[offset + B];
                int channel = B;
                while (channel-- != 0)
                {
                    target[targetOffset++] = (byte) J.H(content[offset++], alpha);
                }
                targetOffset += skip;
                offset += skip;
            }
        }
    }
}

namespace A
{
    using System;

    internal sealed class UBB : MBB
    {
        public UBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        protected override void Y()
        {
            // Same unsigned handling as QBB, with J.H.
            short[] content = (short[]) K.Content;
            short[] target = (short[]) F.Content;
            int skip = D - B;
            int offset = K.Offset;
            int targetOffset = F.Offset;
            int count = G;
            while (count-- != 0)
            {
                uint alpha = (ushort) content[offset + B];
                int channel = B;
                while (channel-- != 0)
                {
                    target[targetOffset++] = (short) ((ushort) J.H((ushort) content[offset++], alpha));
                }
                targetOffset += skip;
                offset += skip;
            }
        }
    }
}

namespace A
{
    using System;

    internal sealed class VBB : NBB
    {
        public VBB(int first, int second, int third, int fourth, int bitsPerChannel) : 
            base(first, second, third, fourth, bitsPerChannel)
        {
        }

        protected override void Y()
        {
            // Same uint reinterpretation as RBB, with J.H.
            int[] content = (int[]) K.Content;
            int[] target = (int[]) F.Content;
            int skip = D - B;
            int offset = K.Offset;
            int targetOffset = F.Offset;
            int count = G;
            while (count-- != 0)
            {
                uint alpha = (uint) content[offset + B];
                int channel = B;
                while (channel-- != 0)
                {
                    target[targetOffset++] = (int) J.H((uint) content[offset++], alpha);
                }
                targetOffset += skip;
                offset += skip;
            }
        }
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    internal sealed class WBB
    {
        /// <summary>
        /// The only mode D accepts: 8 bits per channel with depth kind VN.B, matching YBB's
        /// byte-only loops.
        /// </summary>
        private static readonly RM.QM defaultMode;

        static WBB()
        {
            defaultMode = new RM.QM();
            defaultMode.B = 8;
            defaultMode.A = WN.VN.B;
        }

        private WBB()
        {
        }

        /// <summary>
        /// Returns the shared instance itself, so changing its fields changes the mode every caller
        /// sees.
        /// </summary>
        public static RM.QM B
        {
            get
            {
                return defaultMode;
            }
        }

        public static bool C(ImGearRasterPage page, ImGearColorSpace target)
        {
            return C(page.DIB, target);
        }

        /// <summary>
        /// True only when the target color space has no extra channels, the source has them, and
        /// the DIB carries info describing them. A target that keeps extra channels, for example,
        /// gives false.
        /// </summary>
        public static bool C(ImGearDIB dib, ImGearColorSpace target)
        {
            if (!target.ContainsExtra && dib.ColorSpace.ContainsExtra)
            {
                return (null != dib.ExtraChannelInfo);
            }
            return false;
        }

        public static RAB D(RM.QM mode, ImGearRasterPage page)
        {
            return D(mode, page.DIB);
        }

        public static RAB D(RM.QM mode, ImGearDIB dib)
        {
            return D(mode, dib.ColorSpace, dib.ChannelCount, dib.ExtraChannelInfo);
        }

        public static RAB D(RM.QM mode, ImGearColorSpace colorSpace, int channelCount, ImGearExtraChannelInfo[] extraChannels)
        {
            // Rejects any mode but the default, since YBB casts every buffer to byte[].
            BP.C(((defaultMode.A == mode.A) && (defaultMode.B == mode.B)), QDB.B(0xBC16));
            BP.A(extraChannels);
            return new YBB(colorSpace, channelCount, extraChannels);
        }
    }
}

namespace A
{
    using ImageGear.Core;
    using System;

    internal sealed class YBB : TAB
    {
        private ChannelColor[] channels;
        private ImGearColorSpace colorSpace;
        private ImGearArrayRef rgbBuffer;
        private int rgbStride;
        private PixelConverter toRgb;
        private PixelConverter fromRgb;
        private AL blender;
        private uint[] blendColor;
        private static readonly ImGearColorSpace RgbSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);

        private void SetColorSpace(ImGearColorSpace space)
        {
            colorSpace = space;
        }

        private void SetExtraChannels(ImGearExtraChannelInfo[] extraChannels)
        {
            // One entry per extra channel, in the same order as the extra values in each pixel,
            // because Blend uses one index for both.
            channels = new ChannelColor[extraChannels.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = CreateChannel(extraChannels[i]);
            }
        }

        private void CreateConverters()
        {
            // RGB images use the RS and QS pair; any other space gets general converters to RGB
            // and back.
            if (RgbSpace.Value == colorSpace.Color)
            {
                toRgb = RS.BB(WBB.B, RgbSpace.ColorChannelCount);
                fromRgb = QS.BB();
            }
            else
            {
                toRgb = PixelConverter.BB(WBB.B, colorSpace, null, RgbSpace);
                fromRgb = PixelConverter.BB(WBB.B, RgbSpace, null, colorSpace);
            }
        }

        private void CreateBlender()
        {
            this.blender = AL.I(WBB.B.B);
        }

        public override void V(ImGearArrayRef source, int count)
        {
            int size;
            base.V(source, count);
            // For RGB images the RGB buffer is F itself with stride D, so blending happens in
            // place in the output. Otherwise a separate buffer of 3-channel pixels is kept and
            // regrown only when too small: G = 100 needs 300 bytes, and a later call with G = 80
            // reuses it.
            if (RgbSpace.Value == colorSpace.Color)
            {
                rgbBuffer = F;
                rgbStride = D;
            }
            else
            {
                rgbStride = RgbSpace.ColorChannelCount;
                size = rgbStride * G;
                if ((rgbBuffer.Content == null) || (size > rgbBuffer.Content.Length))
                {
                    rgbBuffer = new ImGearArrayRef(new byte[size]);
                }
            }
            Blend(source);
        }

        private void Blend(ImGearArrayRef source)
        {
            // All G pixels go to RGB first; the loop then reads the extra-channel values straight
            // from the unconverted source.
            toRgb.Y(source, D, rgbBuffer, rgbStride, G);
            byte[] content = (byte[]) source.Content;
            byte[] rgbData = (byte[]) rgbBuffer.Content;
            // Points at the current pixel's first extra channel and advances by D per pixel.
            int imageOffset = source.Offset + colorSpace.ExtraStartIndex;
            int rgbOffset = rgbBuffer.Offset;
            int imageRunLength = G;
            while (imageRunLength-- != 0)
            {
                int index = channels.Length;
                // Counts down, so the last extra channel is blended first and channel 0 last, each
                // over the result of the ones before.
                while (index-- != 0)
                {
                    if (channels[index].Enabled)
                    {
                        uint alpha = content[imageOffset + index];
                        blendColor[0] = channels[index].Color.Red;
                        blendColor[1] = channels[index].Color.Green;
                        blendColor[2] = channels[index].Color.Blue;
                        int component = RgbSpace.ColorChannelCount;
                        while (component-- != 0)
                        {
                            // First pass mixes the channel's color with the pixel's RGB, weighted
                            // by the extra-channel value, keeping the mix in blendColor.
                            blendColor[component] = blender.E(rgbData[rgbOffset + component], blendColor[component], alpha);
                        }
                        component = RgbSpace.ColorChannelCount;
                        while (component-- != 0)
                        {
                            uint[] maxValues = EH.C;
                            RM.QM mode = WBB.B;
                            // Second pass weights by the maximum value minus the channel's scaled
                            // opacity and writes into rgbData, so the next channel builds on this
                            // result.
                            uint beta = maxValues[mode.B] - channels[index].Opacity;
                            rgbData[rgbOffset + component] = (byte) blender.E(rgbData[rgbOffset + component], blendColor[component], beta);
                        }
                    }
                }
                imageOffset += D;
                rgbOffset += rgbStride;
            }
            // Converts the blended RGB back into F, the output buffer.
            fromRgb.Y(rgbBuffer, rgbStride, F, D, G);
        }

        /// <summary>
        /// The output is already in F once V returns; W writes nothing.
        /// </summary>
        public override void W(ImGearArrayRef target, int count)
        {
        }

        private static ChannelColor CreateChannel(ImGearExtraChannelInfo info)
        {
            // Mask subtypes are excluded. They and any other info fall through to a default
            // ChannelColor, whose Enabled is false, so Blend skips it.
            if (info is ImGearColorChannelInfo && !(info is ImGearMaskColorChannelInfo))
            {
                return CreateChannel((ImGearColorChannelInfo) info);
            }
            if (info is ImGearSpotChannelInfo && !(info is ImGearMaskSpotChannelInfo))
            {
                return CreateChannel((ImGearSpotChannelInfo) info);
            }
            return new ChannelColor();
        }

        private static ChannelColor CreateChannel(ImGearColorChannelInfo info)
        {
            return new ChannelColor { Enabled = true, Color = ToRgbQuad(info.ColorSpace, info.GetColorValueCopy(), null), Opacity = ScaleOpacity((uint) info.Opacity) };
        }

        private static ChannelColor CreateChannel(ImGearSpotChannelInfo info)
        {
            ChannelColor channel = new ChannelColor();
            // When the vendor has no book, synonyms are tried in order and the first existing book
            // is used even if it lacks the color ID. If no color is found the channel stays
            // disabled.
            ImGearColorBook book = ImGearColorBooks.Get(info.VendorID);
            ImGearColorBookColor colorFromBook = null;
            if (book == null)
            {
                ImGearSpotColorVendorID[] synonyms = ImGearColorBooks.GetSynonyms(info.VendorID);
                foreach (ImGearSpotColorVendorID id in synonyms)
                {
                    book = ImGearColorBooks.Get(id);
                    if (book != null)
                    {
                        colorFromBook = book.Get(info.ColorID);
                        break;
                    }
                }
            }
            else
            {
                colorFromBook = book.Get(info.ColorID);
            }
            if (colorFromBook != null)
            {
                channel.Enabled = true;
                channel.Color = ToRgbQuad(colorFromBook.ColorSpace, colorFromBook.GetColorValueCopy(), null);
                channel.Opacity = ScaleOpacity((uint) info.Opacity);
            }
            return channel;
        }

        private static ImGearRGBQuad ToRgbQuad(ImGearColorSpace space, ImGearPixel pixel, VG.RG profile)
        {
            byte[] data = new byte[space.ColorChannelCount];
            byte[] rgbData = new byte[RgbSpace.ColorChannelCount];
            // Reduces each value to 8 bits: deeper values keep their top 8 bits, so a 16-bit 51400
            // becomes 51400 >> 8 = 200, while depths of 8 or less are cast unchanged, so a 4-bit
            // 15 stays 15.
            int index = data.Length;
            while (index-- != 0)
            {
                if (pixel.BitsPerChannel > 8)
                {
                    data[index] = (byte) (pixel[index] >> (pixel.BitsPerChannel - 8));
                }
                else
                {
                    data[index] = (byte) pixel[index];
                }
            }
            // Built for one pixel with data.Length channels; all callers pass a null profile, so
            // null is passed on here.
            NL converter = NL.U(space.Color, 1, data.Length, (profile == null) ? null : profile.D);
            converter.R(data, 0, 0, 0);
            converter.S(data, 0, rgbData, 0);
            // The RGB bytes go to ImGearRGBQuad in the order index 2, 1, 0.
            return new ImGearRGBQuad(rgbData[2], rgbData[1], rgbData[0]);
        }

        private static uint ScaleOpacity(uint opacity)
        {
            uint[] maxValues = EH.C;
            RM.QM mode = WBB.B;
            // Turns a percentage into the 8-bit mode's scale, multiplying before dividing so
            // integer division loses less; with a table entry of 255, opacity 40 gives 10200 / 100
            // = 102.
            return ((opacity * maxValues[mode.B]) / 100);
        }

        private struct ChannelColor
        {
            /// <summary>
            /// Defaults to false, which keeps channels with no usable color out of Blend.
            /// </summary>
            public bool Enabled;
            public ImGearRGBQuad Color;
            public uint Opacity;
        }
    }
}
