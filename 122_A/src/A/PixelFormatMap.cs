/*
 * Translates between WPF PixelFormat values and ImageGear AEF image types through one fixed table
 * of pairs, plus a second table that maps some unlisted formats onto listed ones. The constructor
 * builds both tables once, and after that they are only read. FindImageType and FindPixelFormat do
 * the raw scans. The public conversions, IsSupported and the GetSupported methods wrap those scans
 * and report misses through ImGearException.ThrowError rather than returning a sentinel.
 */
using System.Collections;
using System.Windows.Media;

using ImageGear.Core;

namespace A
{
    internal class PixelFormatMap
    {
        /// <summary>
        /// One row of the two-way table: FindImageType matches on Format and returns Type, and
        /// FindPixelFormat does the reverse.
        /// </summary>
        protected struct FormatEntry
        {
            internal PixelFormat Format;
            internal AEF Type;

            internal FormatEntry(PixelFormat format, AEF type)
            {
                this.Format = format;
                this.Type = type;
            }
        }

        /// <summary>
        /// A format that has no row of its own, paired with the listed format that
        /// GetSupportedFormat offers in its place.
        /// </summary>
        protected struct FormatSubstitute
        {
            internal PixelFormat Source;
            internal PixelFormat Target;

            internal FormatSubstitute(PixelFormat source, PixelFormat target)
            {
                this.Source = source;
                this.Target = target;
            }
        }

        protected FormatEntry[] entries;
        protected FormatSubstitute[] substitutes;

        public PixelFormatMap()
        {
            // Row order matters: both lookups scan from the last row backwards, so where a format
            // or type repeats, the later row wins; BlackWhite, for example, resolves to Gray1
            // rather than Binary1.
            this.entries = new FormatEntry[] {
                        new FormatEntry(PixelFormats.BlackWhite, PixelImageTypes.Binary1),
                        new FormatEntry(PixelFormats.BlackWhite, PixelImageTypes.Gray1),
                        new FormatEntry(PixelFormats.Gray8,      PixelImageTypes.Gray8),
                        new FormatEntry(PixelFormats.Gray16,     PixelImageTypes.Gray16),
                        new FormatEntry(PixelFormats.Bgr24,      PixelImageTypes.Rgb8),
                        new FormatEntry(PixelFormats.Rgb24,      PixelImageTypes.Rgb8),
                        new FormatEntry(PixelFormats.Bgra32,     PixelImageTypes.Bgra8),
                        new FormatEntry(PixelFormats.Pbgra32,    PixelImageTypes.Pbgra8),
                        new FormatEntry(PixelFormats.Rgb48,      PixelImageTypes.Rgb16),
                        new FormatEntry(PixelFormats.Rgba64,     PixelImageTypes.Bgra16),
                        new FormatEntry(PixelFormats.Prgba64,    PixelImageTypes.Pbgra16),
                        new FormatEntry(PixelFormats.Cmyk32,     PixelImageTypes.Cmyk8),
                        new FormatEntry(PixelFormats.Indexed1,   PixelImageTypes.Binary1),
                        new FormatEntry(PixelFormats.Indexed2,   PixelImageTypes.Binary2),
                        new FormatEntry(PixelFormats.Indexed4,   PixelImageTypes.Binary4),
                        new FormatEntry(PixelFormats.Indexed8,   PixelImageTypes.Binary8),
                        new FormatEntry(PixelFormats.Gray2,      PixelImageTypes.Gray2),
                        new FormatEntry(PixelFormats.Gray4,      PixelImageTypes.Gray4) };

            // Every Target here is also a Format in entries, so FindImageType finds a type for any
            // substitute that is returned.
            this.substitutes = new FormatSubstitute[] {
                        new FormatSubstitute(PixelFormats.Bgr555,      PixelFormats.Rgb24),
                        new FormatSubstitute(PixelFormats.Bgr565,      PixelFormats.Rgb24),
                        new FormatSubstitute(PixelFormats.Bgr32,       PixelFormats.Rgb24),
                        new FormatSubstitute(PixelFormats.Bgr101010,   PixelFormats.Rgb48),
                        new FormatSubstitute(PixelFormats.Rgb128Float, PixelFormats.Rgb48),
                        new FormatSubstitute(PixelFormats.Gray32Float, PixelFormats.Gray16),
                        new FormatSubstitute(PixelFormats.Rgba128Float, PixelFormats.Rgba64),
                        new FormatSubstitute(PixelFormats.Prgba128Float, PixelFormats.Prgba64) };
        }

        /// <summary>
        /// Passes AEF.E a null together with the FindImageType result, which is null for a format
        /// that is outside the table and also outside the bit-depth fallback.
        /// </summary>
        public bool IsSupported(PixelFormat format)
        {
            return AEF.E(null, this.FindImageType(format));
        }

        /// <summary>
        /// Returns the format itself when it has a type, otherwise its substitute; for example,
        /// Bgr32 has no row, matches the Bgr32 substitute and comes back as Rgb24, which maps to
        /// Rgb8.
        /// </summary>
        internal PixelFormat GetSupportedFormat(PixelFormat format)
        {
            if (this.IsSupported(format))
            {
                return format;
            }

            int index = this.substitutes.Length;
            while (index-- > 0)
            {
                if (format == this.substitutes[index].Source)
                {
                    return this.substitutes[index].Target;
                }
            }

            // A format with neither a row nor a substitute ends here with ERR_VALUE_OUT_OF_RANGE.
            ImGearException.ThrowError(ImGearErrorCodes.ERR_VALUE_OUT_OF_RANGE,
                                       string.Format(YEF.B(1605)));

            // Gives the method a value on the path after ThrowError.
            return PixelFormats.Default;
        }

        /// <summary>
        /// Adjusts a requested image type toward one the table can express, then throws if
        /// FindPixelFormat still finds no format for it.
        /// </summary>
        internal AEF GetSupportedType(AEF type)
        {
            // Works on a copy because B is assigned below and type may be one of the shared static
            // instances in PixelImageTypes.
            AEF result = new AEF(type.A, type.B, type.C);

            if (0 != (result.A & ImGearColorSpaceIDs.WholePixelFlag))
            {
                // An A equal to Cmyka8's takes Cmyka8's B, whatever B was requested.
                if (PixelImageTypes.Cmyka8.A == result.A)
                {
                    result.B = PixelImageTypes.Cmyka8.B;
                }
                else
                {
                    // WholePixelFlag with no other bits set is rejected outright.
                    if (ImGearColorSpaceIDs.WholePixelFlag == result.A)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.ERR_VALUE_OUT_OF_RANGE,
                                                   string.Format(YEF.B(1710)));
                    }

                    // Caps B at the largest B found among rows whose A is exactly WholePixelFlag.
                    int maxBits = 0;
                    int index = this.entries.Length;
                    while (index-- > 0)
                    {
                        if (ImGearColorSpaceIDs.WholePixelFlag == (this.entries[index].Type).A)
                        {
                            maxBits = System.Math.Max(maxBits, (this.entries[index].Type).B);
                        }
                    }

                    result.B = System.Math.Min(maxBits, result.B);
                }
            }

            // Whatever the branch above produced must still match some row, or the request fails.
            if (this.FindPixelFormat(result) == PixelFormats.Default)
            {
                ImGearException.ThrowError(ImGearErrorCodes.ERR_VALUE_OUT_OF_RANGE,
                                           string.Format(YEF.B(1781)));
            }

            return result;
        }

        /// <summary>
        /// Throws when AEF.D holds for the looked-up type and null, using the same message as
        /// ToPixelFormat.
        /// </summary>
        public AEF ToImageType(PixelFormat format)
        {
            AEF type = this.FindImageType(format);
            if (AEF.D(type, null))
            {
                ImGearException.ThrowError(ImGearErrorCodes.ERR_VALUE_OUT_OF_RANGE,
                                           string.Format(YEF.B(1874)));
            }

            return type;
        }

        /// <summary>
        /// PixelFormats.Default is the not-found marker from FindPixelFormat, so a miss raises an
        /// error instead of reaching the caller.
        /// </summary>
        public PixelFormat ToPixelFormat(AEF type)
        {
            PixelFormat format = this.FindPixelFormat(type);
            if (PixelFormats.Default == format)
            {
                ImGearException.ThrowError(ImGearErrorCodes.ERR_VALUE_OUT_OF_RANGE,
                                           string.Format(YEF.B(1874)));
            }

            return format;
        }

        /// <summary>
        /// Builds one MX per row, last row first, from the row type's A, the product of its C and
        /// B, 0 and null; repeated types such as Binary1 and Rgb8 appear once per row.
        /// </summary>
        public ArrayList GetSupportedTypes()
        {
            int count = this.entries.Length;

            ArrayList list = new ArrayList();

            int index = count;
            while (index-- > 0)
            {                                                                            
                AEF type = this.entries[index].Type;

                list.Add(new MX(type.A, type.C * type.B, 0, null));
            }

            return list;
        }

        /// <summary>
        /// Compares the format for exact PixelFormat equality against each row, last row first.
        /// </summary>
        private AEF FindImageType(PixelFormat format)
        {
            int index = this.entries.Length;
            while (index-- > 0)
            {
                if (format == this.entries[index].Format)
                {
                    return this.entries[index].Type;
                }
            }

            // Only formats absent from the table fall through to matching by bits per pixel; a
            // 40-bit format becomes Cmyka8, and Rgba64 never gets here because its row matches
            // first.
            if (format.BitsPerPixel == 40)
            {
                return PixelImageTypes.Cmyka8;
            }
            else if (format.BitsPerPixel == 80)
            {
                return PixelImageTypes.Cmyka16;
            }
            else if (format.BitsPerPixel == 64)
            {
                return PixelImageTypes.Cmyk16;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the Format of the last row whose Type passes AEF.D, or PixelFormats.Default when
        /// none does.
        /// </summary>
        private PixelFormat FindPixelFormat(AEF type)
        {
            int index = this.entries.Length;
            while (index-- > 0)
            {
                if (AEF.D(type, this.entries[index].Type))
                {
                    return this.entries[index].Format;
                }
            }

            return PixelFormats.Default;
        }
    }
}
