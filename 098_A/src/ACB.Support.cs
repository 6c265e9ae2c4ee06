using System;
using ImageGear.Core;

namespace A
{
    /// <summary>An image as ACB matches it: colour space A and channel depths B.</summary>
    public sealed class MBB
    {
        public ImGearColorSpace A;
        public int[] B;

        public MBB(ImGearDIB dib)
            : this(dib.ColorSpace, dib.ChannelDepths)
        {
        }

        public MBB(ImGearColorSpace colorSpace, int[] depths)
        {
            A = colorSpace;
            B = depths;
        }
    }

    /// <summary>
    /// The best format found so far: index A (-1 for none), quality B, depths C, channel loss D,
    /// conversion E, F when extra channels are lost, alpha depth G.
    /// </summary>
    internal sealed class SBB
    {
        public int A = -1;
        public int B;
        public int[] C;
        public int D;
        public TBB E;
        public bool F;
        public int G;
    }

    /// <summary>How hard a conversion between two colour classes is, from A (none) to E (lossy).</summary>
    internal enum TBB
    {
        A,
        B,
        C,
        D,
        E,
    }

    /// <summary>The colour classes ACB sorts colour models into.</summary>
    internal enum UBB
    {
        A,
        B,
        C,
        D,
        E,
        F,
    }

    /// <summary>
    /// A lookup a page's samples go through before they are written; A when it changes them.
    /// </summary>
    public sealed class VBB
    {
        public readonly bool A;

        public VBB(bool active)
        {
            A = active;
        }

        /// <summary>
        /// The lookup of the page: active when the rows of a bitonal page are converted, as it
        /// narrows their ints to the byte samples the converters take, and when G finds that
        /// WBB.B's table brings the samples to the context's depth.
        /// </summary>
        public static VBB D(ImGearPage page, FX context)
        {
            bool bitonal = !context.D && WN.H(page.DIB.ChannelDepths) == WN.UN.A;
            return bitonal || G(page, context) ? new VBB(true) : MX.A;
        }

        /// <summary>
        /// True when the values the page keeps on their way into the context (A) change depth
        /// (C, up to 16 bits): grey or colour samples written in their own colour space, as grey
        /// or indexed, and indices over a grey palette written indexed, as grey levels.
        /// </summary>
        internal static bool G(ImGearPage page, FX context)
        {
            ImGearDIB dib = page.DIB;
            int depth = OP.M(dib.ChannelDepths);
            if (context.C == null || context.C.Length == 0 || context.C[0] == depth || depth < 1 || depth > 16 || context.C[0] > 16)
            {
                return false;
            }
            ImGearColorSpaceIDs target = context.A.Color;
            if (dib.ColorSpace.Color == ImGearColorSpaceIDs.I)
            {
                return target == ImGearColorSpaceIDs.I && GP.G(dib.Palette);
            }
            return target == dib.ColorSpace.Color || target == ImGearColorSpaceIDs.Gy || target == ImGearColorSpaceIDs.I;
        }

        /// <summary>The lookup as a lookup that can follow another.</summary>
        public static VBB E(VBB lookup)
        {
            return lookup ?? MX.A;
        }

        /// <summary>first followed by second.</summary>
        public static VBB F(VBB first, VBB second)
        {
            return first.A ? first : second;
        }

        /// <summary>True when lookup changes samples where other does not.</summary>
        public static bool H(VBB lookup, VBB other)
        {
            return lookup.A && !other.A;
        }
    }

    /// <summary>The table of an active lookup (A).</summary>
    public sealed class WBB
    {
        public object A;

        /// <summary>
        /// The table of the page's lookup, indexed by the stored sample: its value at the
        /// context's depth, shifted down (keeping the high bits) or spread up over the range, a
        /// signed page's samples first offset to unsigned; for indices, the grey level of their
        /// palette entry. None (the samples are copied) when VBB.G finds no change of depth.
        /// </summary>
        public static WBB B(ImGearPage page, FX context)
        {
            WBB result = new WBB();
            if (!VBB.G(page, context))
            {
                return result;
            }
            ImGearDIB dib = page.DIB;
            int depth = OP.M(dib.ChannelDepths);
            int target = context.C[0];
            int max = (1 << target) - 1;
            int[] table = new int[1 << depth];
            for (int i = 0; i < table.Length; i++)
            {
                if (dib.ColorSpace.Color == ImGearColorSpaceIDs.I)
                {
                    table[i] = i < dib.Palette.Length ? (dib.Palette[i].Red * max + 127) / 255 : 0;
                    continue;
                }
                int sample = dib.Signed ? i ^ (1 << (depth - 1)) : i;
                table[i] = target < depth ? sample >> (depth - target) : (int)((long)sample * max / (table.Length - 1));
            }
            result.A = table;
            return result;
        }
    }

    /// <summary>Depths and converters for a change of colour space.</summary>
    internal static class CR
    {
        /// <summary>The kinds of converter D makes.</summary>
        public enum AR
        {
            A,
        }

        /// <summary>
        /// The depths of target for an image of source with depths: every channel gets the
        /// image's colour depth; null when the image has no colour channels.
        /// </summary>
        public static int[] C(ImGearColorSpace source, int[] depths, ImGearColorSpace target)
        {
            if (depths == null || depths.Length == 0)
            {
                return null;
            }
            int[] result = new int[target.ColorChannelCount + target.AlphaChannelCount];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = depths[0];
            }
            return result;
        }

        /// <summary>
        /// The converter from the page's pixels into target of the given depths; for a grey or
        /// indexed target O holds the grey palette the converted values index, or, when an
        /// indexed page keeps its indices (over a palette that is no grey ramp, which VBB's
        /// lookup turns into grey levels), the page's palette filled up with black to the depth.
        /// </summary>
        public static RM D(ImGearRasterPage page, ImGearColorSpace target, int[] depths, AR kind, FR.DR settings)
        {
            ImGearDIB dib = page.DIB;
            RM converter = NM.D(dib.ColorSpace, dib.Palette, dib.ChannelDepths, target, depths, default(NM.LM), default(RM.PM));
            if (target.Color == ImGearColorSpaceIDs.I || target.Color == ImGearColorSpaceIDs.Gy)
            {
                converter.O = GP.J(depths[0]);
            }
            if (target.Color == ImGearColorSpaceIDs.I && dib.ColorSpace.Color == ImGearColorSpaceIDs.I && dib.Palette != null && !GP.G(dib.Palette))
            {
                converter.O = YY.K(dib.Palette, 1 << Math.Min(depths[0], 8));
            }
            return converter;
        }
    }

    /// <summary>Converter settings.</summary>
    internal static class FR
    {
        /// <summary>C the profile use, E passed on, F to convert through profiles.</summary>
        public struct DR
        {
            public NU C;
            public bool E;
            public bool F;
        }
    }

    /// <summary>How profiles are used in a conversion.</summary>
    internal enum NU
    {
        A,
    }

    /// <summary>Grey palettes.</summary>
    internal static class GP
    {
        /// <summary>True for a palette of rising grey levels.</summary>
        public static bool G(ImGearRGBQuad[] palette)
        {
            return EL.E(palette);
        }

        /// <summary>The grey ramp of 2^depth entries.</summary>
        public static ImGearRGBQuad[] J(int depth)
        {
            int count = 1 << Math.Min(depth, 8);
            ImGearRGBQuad[] palette = new ImGearRGBQuad[count];
            for (int i = 0; i < count; i++)
            {
                int level = count == 1 ? 0 : i * 255 / (count - 1);
                palette[i] = new ImGearRGBQuad(level, level, level);
            }
            return palette;
        }
    }

    /// <summary>Row buffers.</summary>
    internal static class QQ
    {
        /// <summary>A buffer of width pixels of the given depths.</summary>
        public static ImGearArrayRef L(int[] depths, int width)
        {
            // Rounded up as a DIB row is, as the writers of padded rows copy it whole.
            return new ImGearArrayRef(SK.Q(OP.M(depths) > 0 ? OP.M(depths) : depths[0], (depths.Length * width + 3) & ~3), 0);
        }

        /// <summary>Copies width bitonal pixels from column start of a row.</summary>
        public static void V(int[] row, int start, int width, int[] target)
        {
            Array.Copy(row, start, target, 0, width);
        }
    }

    /// <summary>Array helpers.</summary>
    internal static class YY
    {
        /// <summary>A copy of array with length elements, cut or padded with zeros.</summary>
        public static Array K(Array array, int length)
        {
            Array result = Array.CreateInstance(array.GetType().GetElementType(), length);
            Array.Copy(array, result, Math.Min(length, array.Length));
            return result;
        }
    }

    /// <summary>Profile transforms.</summary>
    internal static class OU
    {
        /// <summary>
        /// The transform from one profile into another. No colour management system is part of
        /// this build, so a profile cannot be read and the conversion goes without one.
        /// </summary>
        public static object BB(object format, ImGearColorProfile source, ImGearColorProfile target, object intent)
        {
            ImGearException.ThrowError(ImGearErrorCodes.CANT_READ_PROFILE, QDB.B(52125));
            return null;
        }
    }
}
