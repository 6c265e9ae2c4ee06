/*
 * Picks and runs per-pixel converters between ImageGear colour spaces. PixelConverter.Create walks
 * a fixed list of factories in registration order, and the first whose CanConvert accepts the pair
 * builds the converter. The last factory accepts any pair by chaining two lookups through an RGB
 * intermediate. Each converter's Convert walks count pixels, reading from source.Offset in steps
 * of sourceStride and writing from target.Offset in steps of targetStride. Converters change no
 * fields during Convert except ChainedConverter's scratch buffer.
 */
namespace A
{
    using System.Collections;
    using IG = ImageGear.Core;

    internal abstract class PixelConverter
    {
        /// <summary>
        /// PixelConverter.Create calls Create only after CanConvert has accepted the same pair, so
        /// an implementation may rely on that check.
        /// </summary>
        public interface IFactory
        {
            bool CanConvert(IG.ImGearColorSpace source, IG.ImGearColorSpace target);

            PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target);
        }

        /// <summary>
        /// The factories in lookup order: filled once by the static constructor and only read
        /// afterwards.
        /// </summary>
        static readonly ArrayList factories = new ArrayList();

        /// <summary>
        /// Registration order decides the winner when several factories accept a pair. Same-colour
        /// pairs are copied before anything else, an RGB target is tried before an RGB source, and
        /// ViaRgbConverterFactory accepts everything, so it must stay last or it would hide the
        /// others.
        /// </summary>
        static PixelConverter()
        {
            factories.Add(new IdentityConverterFactory());
            factories.Add(new IndexedToGrayConverterFactory());
            factories.Add(new GrayToIndexedConverterFactory());
            factories.Add(new RgbTargetConverterFactory());
            factories.Add(new RgbSourceConverterFactory());
            factories.Add(new ViaRgbConverterFactory());
        }

        protected PixelConverter() { }

        /// <summary>
        /// Converts count pixels. Pixel n's first channel sits at Offset + n * stride in each
        /// array, so a stride above the channel count skips elements between pixels. target must
        /// have room for count pixels at targetStride.
        /// </summary>
        public abstract void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count);

        public static PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target)
        {
            foreach (IFactory factory in PixelConverter.factories)
            {
                if (factory.CanConvert(source, target))
                {
                    PixelConverter converter = factory.Create(options, source, palette, target);
                    return converter;
                }
            }
            IG.ImGearException.ThrowError(IG.ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(11382));
            return null;
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Matches any pair with the same colour ID and copies source.ColorChannelCount samples per
    /// pixel unchanged.
    /// </summary>
    internal sealed class IdentityConverterFactory : PixelConverter.IFactory
    {
        public IdentityConverterFactory() { }

        public bool CanConvert(IG.ImGearColorSpace source, IG.ImGearColorSpace target)
        {
            return source.Color == target.Color;
        }

        public PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target)
        {
            return CopyConverter.Create(options, source.ColorChannelCount);
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    internal sealed class RgbSourceConverterFactory : PixelConverter.IFactory
    {
        public RgbSourceConverterFactory() { }

        public bool CanConvert(IG.ImGearColorSpace source, IG.ImGearColorSpace target)
        {
            return IG.ImGearColorSpaceIDs.RGB == source.Color;
        }

        public PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target)
        {
            switch (target.Color)
            {
                // NONE yields a converter that writes nothing.
                case IG.ImGearColorSpaceIDs.NONE:
                    return NullConverter.Create();

                case IG.ImGearColorSpaceIDs.Gy:
                case IG.ImGearColorSpaceIDs.I:
                    return RgbToGrayFactory.Create(options);

                case IG.ImGearColorSpaceIDs.IHS:
                    return RgbToHsi.Create(options);

                case IG.ImGearColorSpaceIDs.HLS:
                    return RgbToHls.Create(options);

                case IG.ImGearColorSpaceIDs.LAB:
                    return RgbToLab.Create(options);

                case IG.ImGearColorSpaceIDs.YIQ:
                    return RgbToYiq.Create(options);

                case IG.ImGearColorSpaceIDs.CMY:
                    return RgbToCmy.Create(options);

                case IG.ImGearColorSpaceIDs.CMYK:
                    return RgbToCmyk.Create(options);

                case IG.ImGearColorSpaceIDs.YCbCr:
                    return RgbToYCbCr.Create(options);

                case IG.ImGearColorSpaceIDs.YUV:
                    return RgbToYuv.Create(options);

                default:
                    IG.ImGearException.ThrowError(IG.ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(11487));
                    return null;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Handles RGB targets and chooses by the source colour; an RGB-to-RGB pair never arrives here,
    /// because the identity factory takes it first.
    /// </summary>
    internal sealed class RgbTargetConverterFactory : PixelConverter.IFactory
    {
        public RgbTargetConverterFactory() { }

        public bool CanConvert(IG.ImGearColorSpace source, IG.ImGearColorSpace target)
        {
            return IG.ImGearColorSpaceIDs.RGB == target.Color;
        }

        public PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target)
        {
            switch (source.Color)
            {
                case IG.ImGearColorSpaceIDs.NONE:
                    return NullConverter.Create();

                case IG.ImGearColorSpaceIDs.Gy:
                    return GrayToRgbFactory.Create(options);

                case IG.ImGearColorSpaceIDs.I:
                    return PaletteConverterFactory.Create(options, (IG.ImGearRGBQuad[])palette);

                case IG.ImGearColorSpaceIDs.IHS:
                    return HsiToRgb.Create(options);

                case IG.ImGearColorSpaceIDs.HLS:
                    return HlsToRgb.Create(options);

                case IG.ImGearColorSpaceIDs.LAB:
                    return LabToRgb.Create(options);

                case IG.ImGearColorSpaceIDs.YIQ:
                    return YiqToRgb.Create(options);

                case IG.ImGearColorSpaceIDs.CMY:
                    return RgbToCmy.Create(options);

                case IG.ImGearColorSpaceIDs.CMYK:
                    return CmykToRgb.Create(options);

                case IG.ImGearColorSpaceIDs.YCbCr:
                    return YCbCrToRgb.Create(options);

                case IG.ImGearColorSpaceIDs.YUV:
                    return YuvToRgb.Create(options);

                default:
                    IG.ImGearException.ThrowError(IG.ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, QDB.B(11487));
                    return null;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Takes I-to-Gy pairs before the RGB factories can. The byte palette converter writes a single
    /// grey sample per pixel when targetStride is 1.
    /// </summary>
    internal sealed class IndexedToGrayConverterFactory : PixelConverter.IFactory
    {
        public IndexedToGrayConverterFactory() { }

        public bool CanConvert(IG.ImGearColorSpace source, IG.ImGearColorSpace target)
        {
            return IG.ImGearColorSpaceIDs.I == source.Color && IG.ImGearColorSpaceIDs.Gy == target.Color;
        }

        public PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target)
        {
            return PaletteConverterFactory.Create(options, (IG.ImGearRGBQuad[])palette);
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    internal sealed class GrayToIndexedConverterFactory : PixelConverter.IFactory
    {
        public GrayToIndexedConverterFactory() { }

        public bool CanConvert(IG.ImGearColorSpace source, IG.ImGearColorSpace target)
        {
            return IG.ImGearColorSpaceIDs.Gy == source.Color && IG.ImGearColorSpaceIDs.I == target.Color;
        }

        public PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target)
        {
            return CopyConverter.Create(options, 1);
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// The fallback for pairs no earlier factory accepts: converts the source to RGB, then RGB to
    /// the target, and chains the two converters.
    /// </summary>
    internal sealed class ViaRgbConverterFactory : PixelConverter.IFactory
    {
        public ViaRgbConverterFactory() { }

        public bool CanConvert(IG.ImGearColorSpace source, IG.ImGearColorSpace target)
        {
            return true;
        }

        public PixelConverter Create(RM.QM options, IG.ImGearColorSpace source, object palette, IG.ImGearColorSpace target)
        {
            // & binds tighter than |, so this is RGB combined with the bits of target.Value
            // outside target.Color, meaning the target with its colour replaced by RGB. Because
            // the intermediate's colour is RGB, the two inner lookups are matched by factories
            // registered ahead of this one, and the recursion stops after one level.
            IG.ImGearColorSpace rgb = new IG.ImGearColorSpace(IG.ImGearColorSpaceIDs.RGB | target.Value & ~target.Color);
            PixelConverter toRgb = PixelConverter.Create(options, source, palette, rgb);
            PixelConverter fromRgb = PixelConverter.Create(options, rgb, null, target);
            return ChainedConverter.Create(options, rgb, toRgb, fromRgb);
        }
    }
}

namespace A
{
    /// <summary>
    /// Convert leaves target untouched; it is returned when either colour space is NONE.
    /// </summary>
    internal sealed class NullConverter : PixelConverter
    {
        public NullConverter() { }
        public override void Convert(ImageGear.Core.ImGearArrayRef source, int sourceStride, ImageGear.Core.ImGearArrayRef target, int targetStride, int count) { }

        public static PixelConverter Create()
        {
            return new NullConverter();
        }
    }
}

namespace A
{
    using System;
    using IG = ImageGear.Core;

    /// <summary>
    /// Copies channelCount samples per pixel without changing their values; only the layout
    /// (offsets and strides) may differ.
    /// </summary>
    internal sealed class CopyConverter : PixelConverter
    {
        int channelCount;

        CopyConverter(int channelCount)
        {
            this.channelCount = channelCount;
        }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            int num = source.Offset;
            int num2 = target.Offset;
            // Samples of another element type (a bitonal row's ints into bytes) are stored one by
            // one. When both sides are packed (stride equals channel count), the whole run is one
            // block copy. Otherwise each pixel is copied separately.
            if (source.Content.GetType() != target.Content.GetType())
            {
                // Element i maps to pixel i / channelCount and channel i % channelCount. For
                // example, with 3 channels, i = 7 is pixel 2, channel 1, read at source.Offset + 2
                // * sourceStride + 1. Each value passes through Convert.ChangeType to int before
                // SK.R stores it.
                for (int i = 0; i < count * this.channelCount; i++)
                {
                    int channel = i % this.channelCount;
                    int pixel = i / this.channelCount;
                    SK.R(target.Content, num2 + pixel * targetStride + channel, (int)System.Convert.ChangeType(source.Content.GetValue(num + pixel * sourceStride + channel), typeof(int)));
                }
            }
            else if (this.channelCount == sourceStride && this.channelCount == targetStride)
            {
                Array.Copy(source.Content, source.Offset, target.Content, target.Offset, this.channelCount * count);
            }
            else
            {
                // count is used up by this loop; each pass copies one pixel's channels and then
                // skips any elements between pixels.
                while (count-- != 0)
                {
                    Array.Copy(source.Content, num, target.Content, num2, this.channelCount);
                    num += sourceStride;
                    num2 += targetStride;
                }
            }
        }

        public static PixelConverter Create(RM.QM options, int channelCount)
        {
            SM.B(options);
            return new CopyConverter(channelCount);
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Runs first into a scratch buffer of packed intermediate pixels, with stride equal to the
    /// intermediate channel count, then runs second from that buffer into target.
    /// </summary>
    internal class ChainedConverter : PixelConverter
    {
        PixelConverter first;
        PixelConverter second;
        int intermediateChannels;
        /// <summary>
        /// Scratch space kept between calls: it starts empty and is replaced only when a run needs
        /// more elements than it holds.
        /// </summary>
        IG.ImGearArrayRef buffer = default(IG.ImGearArrayRef);

        ChainedConverter(IG.ImGearColorSpace intermediate, PixelConverter first, PixelConverter second)
        {
            this.first = first;
            this.second = second;
            intermediateChannels = intermediate.ColorChannelCount;
        }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            this.EnsureBuffer(source, count);
            this.first.Convert(source, sourceStride, this.buffer, intermediateChannels, count);
            this.second.Convert(this.buffer, intermediateChannels, target, targetStride, count);
        }

        /// <summary>
        /// Allocates on first use, or when intermediateChannels * count exceeds the current length;
        /// for example, 3 channels and 100 pixels need 300 elements. A smaller later run reuses the
        /// existing array.
        /// </summary>
        void EnsureBuffer(IG.ImGearArrayRef source, int count)
        {
            if (buffer.Content == null || intermediateChannels * count > buffer.Content.Length)
            {
                buffer = WN.L(WN.UN.B, WN.J(source.Content), intermediateChannels, count);
            }
        }

        public static PixelConverter Create(RM.QM options, IG.ImGearColorSpace intermediate, PixelConverter first, PixelConverter second)
        {
            SM.B(options);
            return new ChainedConverter(intermediate, first, second);
        }
    }
}

namespace A
{
    /// <summary>
    /// Chooses the sample width from options.A: WN.VN.B, C and D select the byte, short and int
    /// converters, and the int converter also receives options.B. Any other value returns null
    /// rather than throwing.
    /// </summary>
    internal sealed class RgbToGrayFactory
    {
        RgbToGrayFactory() { }

        public static PixelConverter Create(RM.QM options)
        {
            SM.B(options);
            switch (options.A)
            {
                case WN.VN.B:
                    return new RgbToGrayByteConverter();

                case WN.VN.C:
                    return new RgbToGrayShortConverter();

                case WN.VN.D:
                    return new RgbToGrayIntConverter(options.B);

                default:
                    return null;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    internal sealed class RgbToGrayByteConverter : PixelConverter
    {
        public RgbToGrayByteConverter() { }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            byte[] numArray = (byte[])source.Content;
            byte[] numArray2 = (byte[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                // The weights 77, 151 and 28 add up to 256, so >> 8 divides by their sum and the
                // result stays within a byte (255 in all three gives 255). Example: 100, 200, 50
                // gives (7700 + 30200 + 1400) >> 8 = 39300 >> 8 = 153.
                numArray2[num2] = (byte)((numArray[num] * 0x4d + numArray[num + 1] * 0x97 + numArray[num + 2] * 0x1c) >> 8);
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    internal sealed class RgbToGrayShortConverter : PixelConverter
    {
        public RgbToGrayShortConverter() { }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            short[] numArray = (short[])source.Content;
            short[] numArray2 = (short[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                // The ushort casts read samples as unsigned, so 0xFFFF counts as 65535. The
                // largest sum, 65535 * 256, still fits in int, and the result is stored back as
                // the same 16-bit pattern.
                numArray2[num2] = (short)(((ushort)numArray[num] * 0x4d + (ushort)numArray[num + 1] * 0x97 + (ushort)numArray[num + 2] * 0x1c) >> 8);
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    using System;
    using IG = ImageGear.Core;

    internal sealed class RgbToGrayIntConverter : PixelConverter
    {
        readonly XK valueRange;

        public RgbToGrayIntConverter(int bitsPerChannel)
        {
            valueRange = XK.E(bitsPerChannel);
        }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            int[] numArray = (int[])source.Content;
            int[] numArray2 = (int[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                // These weights add up to 1.002, so a result can exceed the inputs: 1000 in every
                // channel gives 1002. Math.Min caps the value at valueRange.A before it is stored,
                // and the uint casts read each sample as unsigned.
                double grey = ((uint)numArray[num] * 0.301) + ((uint)numArray[num + 1] * 0.592) + ((uint)numArray[num + 2] * 0.109);
                numArray2[num2] = (int)(uint)Math.Min(grey, valueRange.A);
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    /// <summary>
    /// Same dispatch on options.A as RgbToGrayFactory, except that the int variant takes no extra
    /// parameter and an unknown value again returns null.
    /// </summary>
    internal sealed class GrayToRgbFactory
    {
        GrayToRgbFactory() { }

        public static PixelConverter Create(RM.QM options)
        {
            SM.B(options);
            switch (options.A)
            {
                case WN.VN.B:
                    return new GrayToRgbByteConverter();

                case WN.VN.C:
                    return new GrayToRgbShortConverter();

                case WN.VN.D:
                    return new GrayToRgbIntConverter();

                default:
                    return null;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    internal sealed class GrayToRgbByteConverter : PixelConverter
    {
        public GrayToRgbByteConverter() { }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            byte[] numArray = (byte[])source.Content;
            byte[] numArray2 = (byte[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                // The grey sample fills three consecutive target elements, so a targetStride below
                // 3 would make neighbouring pixels overlap.
                numArray2[num2] = numArray2[num2 + 1] = numArray2[num2 + 2] = numArray[num];
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Same replication for 16-bit samples.
    /// </summary>
    internal sealed class GrayToRgbShortConverter : PixelConverter
    {
        public GrayToRgbShortConverter() { }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            short[] numArray = (short[])source.Content;
            short[] numArray2 = (short[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                numArray2[num2] = numArray2[num2 + 1] = numArray2[num2 + 2] = numArray[num];
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Same replication for 32-bit samples.
    /// </summary>
    internal sealed class GrayToRgbIntConverter : PixelConverter
    {
        public GrayToRgbIntConverter() { }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            int[] numArray = (int[])source.Content;
            int[] numArray2 = (int[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                numArray2[num2] = numArray2[num2 + 1] = numArray2[num2 + 2] = numArray[num];
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Same dispatch on options.A; the converter keeps a reference to the palette array rather than
    /// a copy.
    /// </summary>
    internal sealed class PaletteConverterFactory
    {
        PaletteConverterFactory() { }

        public static PixelConverter Create(RM.QM options, IG.ImGearRGBQuad[] palette)
        {
            SM.B(options);
            switch (options.A)
            {
                case WN.VN.B:
                    return new PaletteByteConverter(palette);

                case WN.VN.C:
                    return new PaletteShortConverter(palette);

                case WN.VN.D:
                    return new PaletteIntConverter(palette);

                default:
                    return null;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    internal sealed class PaletteByteConverter : PixelConverter
    {
        IG.ImGearRGBQuad[] palette;

        public PaletteByteConverter(IG.ImGearRGBQuad[] palette)
        {
            this.palette = palette;
        }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            byte[] numArray = (byte[])source.Content;
            byte[] numArray2 = (byte[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                // Each source sample is used directly as a palette index, so every value must lie
                // within the palette's length.
                IG.IImGearRGBQuad entry = palette[numArray[num]];
                if (targetStride == 1)
                {
                    // A grey target (IndexedToGrayConverterFactory) takes the entry's grey level,
                    // weighted as in RgbToGrayByteConverter.
                    numArray2[num2] = (byte)((entry.Red * 0x4d + entry.Green * 0x97 + entry.Blue * 0x1c) >> 8);
                }
                else
                {
                    // Otherwise the entry's red, green and blue go to three consecutive target
                    // elements.
                    numArray2[num2] = entry.Red;
                    numArray2[num2 + 1] = entry.Green;
                    numArray2[num2 + 2] = entry.Blue;
                }
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Unlike the byte variant, this converter always writes three channels whatever targetStride
    /// is, widening each entry's components to 16 bits.
    /// </summary>
    internal sealed class PaletteShortConverter : PixelConverter
    {
        IG.ImGearRGBQuad[] palette;

        public PaletteShortConverter(IG.ImGearRGBQuad[] palette)
        {
            this.palette = palette;
        }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            short[] numArray = (short[])source.Content;
            short[] numArray2 = (short[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                IG.IImGearRGBQuad entry = palette[numArray[num]];
                numArray2[num2] = entry.Red;
                numArray2[num2 + 1] = entry.Green;
                numArray2[num2 + 2] = entry.Blue;
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}

namespace A
{
    using IG = ImageGear.Core;

    /// <summary>
    /// Like the short variant, this converter always writes three channels, widening each entry's
    /// components to 32 bits.
    /// </summary>
    internal sealed class PaletteIntConverter : PixelConverter
    {
        IG.ImGearRGBQuad[] palette;

        public PaletteIntConverter(IG.ImGearRGBQuad[] palette)
        {
            this.palette = palette;
        }

        public override void Convert(IG.ImGearArrayRef source, int sourceStride, IG.ImGearArrayRef target, int targetStride, int count)
        {
            int[] numArray = (int[])source.Content;
            int[] numArray2 = (int[])target.Content;
            int num = source.Offset;
            int num2 = target.Offset;
            while (count-- != 0)
            {
                IG.IImGearRGBQuad entry = palette[numArray[num]];
                numArray2[num2] = entry.Red;
                numArray2[num2 + 1] = entry.Green;
                numArray2[num2 + 2] = entry.Blue;
                num += sourceStride;
                num2 += targetStride;
            }
        }
    }
}
