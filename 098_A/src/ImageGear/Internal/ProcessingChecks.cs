using System;
using ImageGear.Core;
using ImageGear.Processing;

namespace ImageGear.Internal
{
    /// <summary>Compares channel depths.</summary>
    internal static class ChannelDepthUtils
    {
        /// <summary>
        /// Compares the first count depths: 0 when they are equal, else the sign of the first
        /// difference.
        /// </summary>
        public static int Compare(int[] first, int[] second, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (i >= first.Length || i >= second.Length)
                {
                    return first.Length.CompareTo(second.Length);
                }
                if (first[i] != second[i])
                {
                    return first[i].CompareTo(second[i]);
                }
            }
            return 0;
        }
    }

    /// <summary>Palette helpers.</summary>
    internal static class PaletteUtils
    {
        /// <summary>True for a palette whose every entry has equal red, green and blue.</summary>
        public static bool IsGrayscale(ImGearRGBQuad[] palette)
        {
            if (palette == null)
            {
                return false;
            }
            foreach (ImGearRGBQuad entry in palette)
            {
                if (entry.Red != entry.Green || entry.Green != entry.Blue)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>Which colour spaces the pixel converters convert between.</summary>
    internal static class ColorSpaceConverter
    {
        /// <summary>True when both colour models are ones the converters know.</summary>
        public static bool CanConvert(ImGearColorSpace source, ImGearColorSpace target)
        {
            return source.Color <= ImGearColorSpaceIDs.YUV && target.Color <= ImGearColorSpaceIDs.YUV;
        }
    }

    /// <summary>Which rasters can be reduced to a palette.</summary>
    internal static class ColorReduction
    {
        /// <summary>
        /// Dithering methods (dither true) reduce any convertible raster; the methods that build
        /// a palette from the colours need a colour raster of three or more colour channels.
        /// </summary>
        public static bool CanReduce(ImGearDIB dib, ImGearColorSpace target, bool dither, bool keepPalette)
        {
            if (!ColorSpaceConverter.CanConvert(dib.ColorSpace, target))
            {
                return false;
            }
            return dither || dib.ColorSpace.ColorChannelCount >= 3;
        }
    }

    /// <summary>Resolves and checks the mode of a contrast operation.</summary>
    internal static class ContrastUtils
    {
        /// <summary>
        /// AUTO becomes PALETTE for an indexed raster and PIXEL for any other. PALETTE needs a
        /// palette; PIXEL needs samples that are not palette indices.
        /// </summary>
        public static bool CheckMode(ImGearDIB dib, ref ImGearContrastModes mode)
        {
            bool indexed = dib.ColorSpace.Color == ImGearColorSpaceIDs.I;
            if (mode == ImGearContrastModes.AUTO)
            {
                mode = indexed ? ImGearContrastModes.PALETTE : ImGearContrastModes.PIXEL;
            }
            if (mode == ImGearContrastModes.PALETTE)
            {
                return dib.Palette != null;
            }
            return !indexed;
        }
    }

    /// <summary>Contrast of bitonal rasters.</summary>
    internal static class BitonalContrast
    {
        /// <summary>A bitonal raster inverts through its palette or its bits alike.</summary>
        public static bool IsSupported(ImGearDIB dib, ImGearContrastModes mode)
        {
            return mode == ImGearContrastModes.AUTO || mode == ImGearContrastModes.PALETTE || mode == ImGearContrastModes.PIXEL;
        }
    }

    /// <summary>Which rasters local contrast enhancement works on.</summary>
    internal static class LocalEnhancement
    {
        /// <summary>One grey channel of 8 or 16 bits.</summary>
        public static bool IsCompatible(ImGearDIB dib)
        {
            return dib.ColorSpace.Value == ImGearColorSpaceIDs.Gy && dib.ChannelCount == 1 && (dib.BitDepth == 8 || dib.BitDepth == 16);
        }
    }
}
