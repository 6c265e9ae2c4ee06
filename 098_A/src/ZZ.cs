/*
 * Converts one pixel at a time of an image into output bytes, applying optional lookup tables. ZZ
 * captures the image layout, the accepted tables and extra-channel handling, and its factory X
 * picks a subclass by channel depths, color space and alpha. Each of the three subclasses here
 * delegates color conversion to an NL converter and then applies the tables to three output bytes.
 * Callers obtain an instance from X and call U per pixel, and AAB forwards the per-row hook V to
 * its converter.
 */
using ImageGear.Core;
using System;

namespace A
{
    internal abstract class ZZ
    {
        /// <summary>
        /// Subclasses locate a pixel at row * A + column * B, so A acts as the row stride in bytes
        /// and B, the channel count, as the bytes per pixel; C is the number of color channels.
        /// </summary>
        protected int A, B, C;
        /// <summary>
        /// D is one table applied to all three output bytes and E holds one table per output byte;
        /// each stays null unless the constructor's checks pass.
        /// </summary>
        protected ImGearLUT D;
        protected ImGearRGBLUT E;
        protected bool F;
        protected ImGearExtraChannelInfo[] G;
        protected EM H;

        /// <summary>
        /// Writes the converted pixel at row and column into output starting at outputOffset.
        /// </summary>
        public abstract void U(byte[] output, int outputOffset, int row, int column);
        
        /// <summary>
        /// Extra-channel handling is built only when the color space reports extra channels and
        /// channel info is present. The single table is kept only if it is full or linear and maps
        /// the image's bit depth to 8 bits. The RGB table is kept only if all three channel tables
        /// exist and each maps 8 bits to 8 bits.
        /// </summary>
        public ZZ(SK image, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG settings)
        {
            this.A = image.P();
            this.B = image.ChannelCount;
            this.C = image.ColorSpace.ColorChannelCount;

            F = image.ColorSpace.ContainsExtra;
            G = image.ExtraChannelInfo;
            if (this.F)
                if (G != null)
                    H = new EM(image.ColorSpace.ExtraStartIndex, G, displayChannels, settings);

            this.D = null;
            if (lut != null)
                if (lut is ImGearFullLUT || lut is ImGearLinearLUT)
                    if (lut.InputDepth == image.BitDepth && lut.OutputDepth == 8)
                        this.D = lut;

            this.E = null;
            if (multichannelLut != null && multichannelLut is ImGearRGBLUT)
            {
                ImGearRGBLUT rgbLut = (ImGearRGBLUT)multichannelLut;
                if (rgbLut.BlueLUT != null)
                    if (rgbLut.BlueLUT.InputDepth == 8)
                        if (rgbLut.BlueLUT.OutputDepth == 8)
                            if (rgbLut.GreenLUT != null)
                                if (rgbLut.GreenLUT.InputDepth == 8)
                                    if (rgbLut.GreenLUT.OutputDepth == 8)
                                        if (rgbLut.RedLUT != null)
                                            if (rgbLut.RedLUT.InputDepth == 8)
                                                if (rgbLut.RedLUT.OutputDepth == 8)
                                                    this.E = rgbLut;
            }
        }

        /// <summary>
        /// Per-row hook that does nothing by default; AAB forwards it to its converter, while BAB
        /// and CAB keep this default.
        /// </summary>
        public virtual void V(int row) {}

        /// <summary>
        /// When OP.F accepts the channel depths, RGB, RGBA and RGBPA get dedicated classes, and
        /// other spaces go to EAB with alpha or KAB without. Otherwise the alpha test chooses
        /// between the factories DAB.X and LAB.X. Only the alpha paths receive the background
        /// color, and EAB and DAB.X get no profile or settings.
        /// </summary>
        public static ZZ X(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad backgroundColor, ImGearDisplayChannels displayChannels, VG.RG settings)
        {
            ImGearColorSpace colorSpace = image.ColorSpace;

            if (OP.F(image.ChannelDepths, SCB.A))
            {
                // The mask clears only the bit worth 1024, so IDs that differ only in that bit
                // select the same case.
                switch (colorSpace.Value & (ImGearColorSpaceIDs)(-1025))
                {
                    case ImGearColorSpaceIDs.RGB:
                        return new AAB(image, profile, lut, multichannelLut, displayChannels, settings);

                    case ImGearColorSpaceIDs.RGBA:
                        return new BAB(image, profile, lut, multichannelLut, backgroundColor, displayChannels, settings);

                    case ImGearColorSpaceIDs.RGBPA:
                        return new CAB(image, profile, lut, multichannelLut, backgroundColor, displayChannels, settings);

                    default:
                        if (colorSpace.ContainsAlpha)
                            return new EAB(image, lut, multichannelLut, backgroundColor, displayChannels);
                        else
                            return new KAB(image, profile, lut, multichannelLut, displayChannels, settings);
                }
            }
            else
            {
                if (colorSpace.ContainsAlpha)
                    return DAB.X(image, lut, multichannelLut, backgroundColor, displayChannels);
                else
                    return LAB.X(image, profile, lut, multichannelLut, displayChannels, settings);
            }
        }

        /// <summary>
        /// Clamps to at most 255 before narrowing, so 300 becomes 255 instead of wrapping to 44.
        /// </summary>
        protected byte Y(uint value)
        {
            return ((byte)Math.Max(0, Math.Min(255, value)));
        }

        protected byte Y(ulong value)
        {
            return ((byte)Math.Max((ulong)0, Math.Min((ulong)255, value)));
        }
    }

    /// <summary>
    /// RGB case: the converter produces the output bytes, then extra channels and both tables are
    /// applied.
    /// </summary>
    internal class AAB : ZZ
    {
        private NL converter;
        private byte[] data;

        public AAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, ImGearDisplayChannels displayChannels, VG.RG settings)
            : base(image, lut, multichannelLut, displayChannels, settings)
        {
            // The cast requires the image's sample buffer to be a byte array.
            this.data = (byte[])image.A;

            // With null settings the converter receives null in place of settings.D.
            this.converter = NL.U(image.ColorSpace.Value, profile, image.Width, image.ChannelCount, settings == null ? null : settings.D);
        }

        public override void V(int row)
        {
            converter.Q(row);
        }

        public override void U(byte[] output, int outputOffset, int row, int column)
        {
            int offset = row * this.A + column * this.B;

            // R receives the pixel position before S writes the converted bytes; both read from
            // the same source offset.
            this.converter.R(data, offset, row, column);
            this.converter.S(data, offset, output, outputOffset);
            if (H != null)
                H.F(data, row * this.A + column * this.B, output, outputOffset);

            if (this.D != null)
            {
                // The single table maps all three bytes first. When both tables are set, the
                // per-channel table below maps its results, with byte 0 through the blue table,
                // byte 1 green and byte 2 red.
                output[outputOffset] = (byte)this.D[output[outputOffset]];
                output[outputOffset + 1] = (byte)this.D[output[outputOffset + 1]];
                output[outputOffset + 2] = (byte)this.D[output[outputOffset + 2]];
            }

            if (this.E != null)
            {
                output[outputOffset] = (byte)E.BlueLUT[output[outputOffset]];
                output[outputOffset + 1] = (byte)E.GreenLUT[output[outputOffset + 1]];
                output[outputOffset + 2] = (byte)E.RedLUT[output[outputOffset + 2]];
            }
        }
    }

    /// <summary>
    /// RGBA case with the same per-pixel sequence as AAB; the background color is stored on the
    /// converter's G after creation.
    /// </summary>
    internal class BAB : ZZ
    {
        private NL converter;
        private byte[] data;

        public BAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad backgroundColor, ImGearDisplayChannels displayChannels, VG.RG settings)
            : base(image, lut, multichannelLut, displayChannels, settings)
        {
            this.data = (byte[])image.A;

            this.converter = NL.U(image.ColorSpace.Value, profile, image.Width, image.ChannelCount, settings == null ? null : settings.D);
            this.converter.G = backgroundColor;
        }
        public override void U(byte[] output, int outputOffset, int row, int column)
        {
            int offset = row * this.A + column * this.B;

            this.converter.R(this.data, offset, row, column);
            this.converter.S(this.data, offset, output, outputOffset);
            if (this.H != null)
                this.H.F(this.data, row * this.A + column * this.B, output, outputOffset);

            if (this.D != null)
            {
                output[outputOffset] = (byte)this.D[output[outputOffset]];
                output[outputOffset + 1] = (byte)this.D[output[outputOffset + 1]];
                output[outputOffset + 2] = (byte)this.D[output[outputOffset + 2]];
            }

            if (this.E != null)
            {
                output[outputOffset] = (byte)E.BlueLUT[output[outputOffset]];
                output[outputOffset + 1] = (byte)E.GreenLUT[output[outputOffset + 1]];
                output[outputOffset + 2] = (byte)E.RedLUT[output[outputOffset + 2]];
            }
        }
    }

    /// <summary>
    /// RGBPA case with the same per-pixel sequence as BAB, including the background color stored on
    /// the converter.
    /// </summary>
    internal class CAB : ZZ
    {
        private NL converter;
        private byte[] data;

        public CAB(SK image, ImGearColorProfile profile, ImGearLUT lut, ImGearMultichannelLUT multichannelLut, IImGearRGBQuad backgroundColor, ImGearDisplayChannels displayChannels, VG.RG settings)
            : base(image, lut, multichannelLut, displayChannels, settings)
        {
            this.data = (byte[])image.A;

            this.converter = NL.U(image.ColorSpace.Value, profile, image.Width, image.ChannelCount, settings == null ? null : settings.D);
            this.converter.G = backgroundColor;
        }
        public override void U(byte[] output, int outputOffset, int row, int column)
        {
            int offset = row * this.A + column * this.B;

            this.converter.R(data, offset, row, column);
            this.converter.S(data, offset, output, outputOffset);
            if (this.H != null)
                this.H.F(this.data, row * this.A + column * this.B, output, outputOffset);

            if (this.D != null)
            {
                output[outputOffset] = (byte)this.D[output[outputOffset]];
                output[outputOffset + 1] = (byte)this.D[output[outputOffset + 1]];
                output[outputOffset + 2] = (byte)this.D[output[outputOffset + 2]];
            }

            if (this.E != null)
            {
                output[outputOffset] = (byte)E.BlueLUT[output[outputOffset]];
                output[outputOffset + 1] = (byte)E.GreenLUT[output[outputOffset + 1]];
                output[outputOffset + 2] = (byte)E.RedLUT[output[outputOffset + 2]];
            }
        }
    }
}
