/*
 * Decodes PNG scanlines into an image raster and writes PNG chunk streams. On reading, a filtered
 * row goes through BHB, which undoes the row's filter in place (CHB, DHB, EHB, GHB with FHB as the
 * Paeth predictor). BHB then repacks the samples by color type and depth into an output row,
 * either splitting alpha into its own row or blending it onto a background. WGB then stores such a
 * row into a DIB, interleaving any separate alpha. ZGB supplies decompressed bytes, restarting a
 * zlib stream through YGB whenever the inflate state leaves the mode YGB sets. FO copies a PNG
 * chunk by chunk while regenerating its metadata chunks, and BP/BIB build the header, resolution
 * and palette chunks for saving.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;
using A;

namespace A
{
internal partial class MWB : KY
{
    /// <summary>
    /// Stores one decoded row into raster row `row`, choosing the layout by the first channel's
    /// depth. `data` holds the color or gray samples and `alpha`, when not null, the matching alpha
    /// samples. With alpha, the raster receives them interleaved. Depth 1 goes through the WY view
    /// rather than the raster, and depths other than 1, 4, 8 and 16 write nothing.
    /// </summary>
    private static void WGB(ImGearDIB dib, int row, byte[] data, byte[] alpha)
    {
        ImGearArrayRef raster = dib.GetRaster(row);
        // This is the full size of `data`, not a pixel count. The no-alpha 8-bit paths and the
        // 16-bit color path loop over it, while the other paths loop over the width.
        int length = data.GetLength(0);
        bool hasAlpha = null != alpha;
        int depth = dib.ChannelDepths[0];
        switch (depth)
        {
            case 1:
                WY bitonal = (WY)(dib);
                int[] bits = WN.O(bitonal.Width);
                WN.R(data, 0, bits, bitonal.Width);
                bitonal.F[row] = WN.P(bits);
                break;
            case 4:
                SK nibbles = (SK)(dib);
                if (!hasAlpha)
                {
                    WN.EB(data, 0, (byte[])(raster.Content), raster.Offset, nibbles.Width);
                }
                else
                {
                    // Allocates one byte per pixel, then interleaves pixel and alpha bytes, so
                    // pixel i lands at offset 2i and its alpha at 2i+1.
                    byte[] unpacked = new byte[nibbles.Width];
                    WN.EB(data, 0, unpacked, 0, nibbles.Width);
                    for (int i = 0; i < nibbles.Width; i++)
                    {
                        ((byte[])(raster.Content))[raster.Offset + i * 2] = unpacked[i];
                        ((byte[])(raster.Content))[raster.Offset + i * 2 + 1] = alpha[i];
                    }
                }
                break;
            case 8:
                // More than two channels means color (three samples, plus alpha when present).
                // Otherwise the row is gray, with or without alpha.
                if (dib.ChannelCount > 2)
                {
                    SK color = (SK)(dib);
                    if (!hasAlpha)
                    {
                        for (int i = 0; i < length; i++)
                        {
                            ((byte[])(raster.Content))[raster.Offset + i] = data[i];
                        }
                        WN.X((byte[])(raster.Content), raster.Offset, color.Width);
                    }
                    else
                    {
                        // Widens three-sample pixels to four with alpha as the last sample. For
                        // example, pixel 2 takes data[6..8] and alpha[2] into raster offsets
                        // 8..11.
                        for (int i = 0; i < color.Width; i++)
                        {
                            ((byte[])(raster.Content))[raster.Offset + i * 4] = data[i * 3];
                            ((byte[])(raster.Content))[raster.Offset + i * 4 + 1] = data[i * 3 + 1];
                            ((byte[])(raster.Content))[raster.Offset + i * 4 + 2] = data[i * 3 + 2];
                            ((byte[])(raster.Content))[raster.Offset + i * 4 + 3] = alpha[i];
                        }
                    }
                }
                else if (!hasAlpha)
                {
                    for (int i = 0; i < length; i++)
                    {
                        ((byte[])(raster.Content))[raster.Offset + i] = data[i];
                    }
                }
                else
                {
                    // `target` advances by two for each input byte, so gray sample i goes to 2i
                    // and its alpha to 2i+1.
                    for (int i = 0, target = 0; i < length; i++, target += 2)
                    {
                        ((byte[])(raster.Content))[raster.Offset + target] = data[i];
                        ((byte[])(raster.Content))[raster.Offset + target + 1] = alpha[i];
                    }
                }
                break;
            case 16:
                // The same byte order value 1 is used by VHB and is set on the streams in FO and
                // BIB, so 16-bit samples are assembled consistently from byte pairs.
                XY byteOrder = (XY)1;
                if (dib.ChannelCount > 2)
                {
                    SK wideColor = (SK)(dib);
                    if (!hasAlpha)
                    {
                        // Each two-byte pair becomes one short: byte i feeds sample i/2.
                        for (int i = 0, target = 0; i < length; i += 2)
                        {
                            ((short[])(raster.Content))[raster.Offset + target] = ZY.C(data, i, byteOrder);
                            target++;
                        }
                    }
                    else
                    {
                        // Per pixel, `dataIndex` advances 6 bytes, `alphaIndex` advances 2 bytes
                        // and the raster advances 4 shorts. Pixel 1 therefore reads data bytes
                        // 6..11 and alpha bytes 2..3 and writes shorts 4..7.
                        int alphaIndex = 0, dataIndex = 0, pixel = 0;
                        while (pixel < wideColor.Width)
                        {
                            ((short[])(raster.Content))[raster.Offset + pixel * 4] = ZY.C(data, dataIndex, byteOrder);
                            dataIndex += 2;
                            ((short[])(raster.Content))[raster.Offset + pixel * 4 + 1] = ZY.C(data, dataIndex, byteOrder);
                            dataIndex += 2;
                            ((short[])(raster.Content))[raster.Offset + pixel * 4 + 2] = ZY.C(data, dataIndex, byteOrder);
                            dataIndex += 2;
                            ((short[])(raster.Content))[raster.Offset + pixel * 4 + 3] = ZY.C(alpha, alphaIndex, byteOrder);
                            alphaIndex += 2;
                            pixel++;
                        }
                    }
                }
                else if (!hasAlpha)
                {
                    // Gray 16-bit: pixel i is built from bytes 2i and 2i+1.
                    for (int i = 0; i < dib.Width; i++)
                    {
                        ((short[])(raster.Content))[raster.Offset + i] = ZY.C(data, i * 2, byteOrder);
                    }
                }
                else
                {
                    // Gray plus alpha at 16 bits: gray goes to short 2i and alpha to 2i+1, and
                    // both rows are read as two-byte samples.
                    for (int i = 0; i < dib.Width; i++)
                    {
                        ((short[])(raster.Content))[raster.Offset + i * 2] = ZY.C(data, i * 2, byteOrder);
                        ((short[])(raster.Content))[raster.Offset + i * 2 + 1] = ZY.C(alpha, i * 2, byteOrder);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Read callback that YGB installs in `state.RB`. LWB is created with `default` and then used
    /// directly, so it is a value type. The unboxed copy must therefore be stored back into
    /// `state.QB`, or the position advanced by N would be lost on the next call.
    /// </summary>
    private static int XGB(ref IVB.HVB state, byte[] buffer, int offset, long count)
    {
        LWB reader = (LWB)state.QB;
        int result = (int)reader.N(buffer, offset, count);
        state.QB = reader;
        return result;
    }

    /// <summary>
    /// Reads and checks a two-byte zlib header from `stream`, then prepares the inflate state to
    /// continue from the same reader. Returns the number of errors, and 0 means the state is ready.
    /// A preset-dictionary flag, a failed divisible-by-31 check or a method other than 8 each count
    /// as an error. For example, bytes 0x78 0x9C give 0x789C = 30876 = 31 × 996, which passes; 0x78
    /// &amp; 15 = 8 and the window bits are 7 + 8 = 15.
    /// </summary>
    private static int YGB(FH stream, ref IVB.HVB state)
    {
        byte method = 0;
        byte flags = 0;
        IVB.VUB windowBits = IVB.VUB.I;
        int errors = 0;
        byte value = 0;
        LWB reader = default(LWB);
        reader.J(stream, 32768L);
        if (reader.M(ref value))
        {
            method = value;
            if (reader.M(ref value))
            {
                flags = value;
                // Flag bit 32 marks a preset dictionary, which this reader does not accept.
                if ((flags & 32) != 0)
                {
                    errors++;
                }
                if (errors == 0)
                {
                    if ((method * 256 + flags) % 31 != 0)
                    {
                        errors++;
                    }
                    else
                    {
                        if ((method & 15) != 8)
                        {
                            errors++;
                        }
                        // The high nibble plus 8 gives the window size in bits. The value is
                        // computed even when the method check failed, but the error count then
                        // keeps it unused.
                        windowBits = (IVB.VUB)(short)((method >> 4) + 8);
                    }
                }
                // Only a fully valid header rewires the state. On any failure the state is left as
                // it was and the nonzero count is returned.
                if (errors == 0)
                {
                    state.EC();
                    state.OB = 32768L;
                    // From here on the inflater pulls input through XGB from a boxed copy of the
                    // same reader that supplied the header bytes. The 32768 matches the value
                    // given to J above.
                    state.RB = XGB;
                    state.QB = new LWB(ref reader);
                    // Errors reported by IVB.Z are added to the count, so the caller sees a single
                    // total.
                    errors += IVB.Z(ref state, stream, IVB.UUB.B, 0, windowBits, 16384, 0);
                    state.TB = false;
                }
            }
            else
            {
                errors++;
            }
        }
        else
        {
            errors++;
        }
        return errors;
    }

    /// <summary>
    /// Fills `buffer` with `count` decompressed bytes. If the state is not already in inflating
    /// mode, YGB first starts a stream. When KB reports fewer than `count` bytes available, the
    /// loop copies what is there and restarts via YGB whenever a stream ends, until the remainder
    /// fits. Returns the accumulated error count, stopping early only when YGB fails.
    /// </summary>
    internal static int ZGB(FH stream, ref IVB.HVB state, ref byte[] buffer, int count)
    {
        long available = 0L;
        int position, errors = 0;

        if (state.A != IVB.UUB.B)
        {
            errors += YGB(stream, ref state);
            if (errors != 0)
            {
                return errors;
            }
        }

        errors += IVB.KB(ref state, count, ref available);
        if (errors != 0)
        {
            return errors;
        }

        // Example: with count 100 and availability of 40, 40 and then 50, the loop copies 40 bytes
        // at 0 and 40 at 40. At position 80, 80 + 50 is not below 100, so the final LB copies the
        // remaining 20.
        if (available < count)
        {
            position = 0;

            while (position + available < count)
            {
                errors += IVB.LB(ref state, buffer, position, available);
                position += (int)available;
                // A stream can end in the middle of a request, so the header of the next stream is
                // read before asking again.
                if (state.A != IVB.UUB.B)
                {
                    errors += YGB(stream, ref state);
                    if (errors != 0)
                    {
                        return errors;
                    }
                }
                errors += IVB.KB(ref state, count, ref available);
            }
            errors += IVB.LB(ref state, buffer, position, count - position);
        }
        else
        {
            // Everything requested is already available, so a single copy fills the buffer from
            // the start.
            errors += IVB.LB(ref state, buffer, 0L, count);
        }

        return errors;
    }

    private static void AHB(object value)
    {
    }

    /// <summary>
    /// Reconstructs one scanline and converts it for the raster. row[0] is the filter type, the
    /// data starts at row[1], and `length` includes that byte. `prior` must be the previous
    /// reconstructed row in the same layout, since the filters read it at the same indices. The row
    /// is unfiltered in place first, which is why the caller can reuse it as the next `prior`.
    /// Filter 0 or an unknown value leaves it unchanged. With `keepAlpha`, alpha is split into
    /// `alphaOutput`; otherwise it is blended onto the background in `info.G`.
    /// </summary>
    private void BHB(byte[] row, byte[] prior, byte[] output, byte[] alphaOutput, int length, byte bytesPerPixel, ref BWB info, ref ZVB header, bool keepAlpha)
    {
        int filter = row[0];
        switch (filter)
        {
            case 1:
                CHB(row, length, bytesPerPixel);
                break;
            case 2:
                DHB(row, prior, length);
                break;
            case 3:
                EHB(row, prior, length, bytesPerPixel);
                break;
            case 4:
                GHB(row, prior, length, bytesPerPixel);
                break;
        }

        // HWB values as BIB maps them from color spaces: A gray, B RGB, C indexed, D gray with
        // alpha, E RGBA.
        HWB colorType = header.D;
        switch (colorType)
        {
            case HWB.A:
                byte depth = header.C;
                switch (depth)
                {
                    // 2-bit gray is widened by JHB and 16-bit gray is copied pairwise. Other
                    // depths are copied as packed, dropping the filter byte.
                    case 2:
                        JHB(row, output, length);
                        return;
                    case 16:
                        IHB(row, output, length);
                        return;
                    default:
                        for (int i = 1; i < length; i++)
                        {
                            output[i - 1] = row[i];
                        }
                        return;
                }
            case HWB.B:
                switch (header.C)
                {
                    case 8:
                        // The shown call passes 0, so 8-bit RGB comes out in B, G, R order. 16-bit
                        // RGB is copied in source order.
                        KHB(row, output, length, 0);
                        return;
                    case 16:
                        SHB(row, output, length, 0);
                        return;
                }
                return;
            case HWB.C:
                // 2-bit indices are widened to one nibble each. Other depths are copied unchanged,
                // minus the filter byte.
                if (header.C == 2)
                {
                    JHB(row, output, length);
                    return;
                }
                System.Array.Copy((System.Array)row, 1, (System.Array)output, 0, length - 1);
                return;
            case HWB.D:
                switch (header.C)
                {
                    case 8:
                        if (keepAlpha)
                        {
                            MHB(row, output, alphaOutput, length);
                        }
                        else
                        {
                            OHB(row, output, length, ref info.G);
                        }
                        return;
                    case 16:
                        if (keepAlpha)
                        {
                            NHB(row, output, alphaOutput, length);
                        }
                        else
                        {
                            PHB(row, output, length, ref info.G);
                        }
                        return;
                }
                return;
            case HWB.E:
                switch (header.C)
                {
                    case 8:
                        if (keepAlpha)
                        {
                            QHB(row, output, alphaOutput, length);
                        }
                        else
                        {
                            LHB(row, output, length, ref info.G);
                        }
                        return;
                    case 16:
                        if (keepAlpha)
                        {
                            RHB(row, output, alphaOutput, length);
                        }
                        else
                        {
                            THB(row, output, length, ref info.G);
                        }
                        return;
                }
                return;
        }
    }

    /// <summary>
    /// Sub filter: each byte adds the byte one pixel to its left, modulo 256. The loop starts at 1
    /// + bytesPerPixel because the first pixel has no left neighbour and its bytes stay as stored.
    /// With 3 bytes per pixel, row[4] += row[1].
    /// </summary>
    private void CHB(byte[] row, int length, byte bytesPerPixel)
    {
        for (int i = 1 + bytesPerPixel; i < length; i++)
        {
            row[i] = (byte)((row[i] + row[i - bytesPerPixel]) % 256);
        }
    }

    /// <summary>
    /// Up filter: each byte adds the byte at the same index in `prior`. The loop starts at 1 so the
    /// filter-byte slot is skipped in both rows.
    /// </summary>
    private void DHB(byte[] row, byte[] prior, int length)
    {
        for (int i = 1; i < length; i++)
        {
            row[i] = (byte)((row[i] + prior[i]) % 256);
        }
    }

    /// <summary>
    /// Average filter: adds the floor of (left + up) / 2, with left taken as 0 in the first pixel.
    /// For example, up 200 and left 101 add 150. The left byte is already reconstructed, because
    /// the loop runs from left to right.
    /// </summary>
    private void EHB(byte[] row, byte[] prior, int length, int bytesPerPixel)
    {
        for (int i = 1; i < length; i++)
        {
            if (i <= bytesPerPixel)
            {
                row[i] = (byte)((row[i] + prior[i] / 2) % 256);
            }
            else
            {
                row[i] = (byte)((row[i] + (prior[i] + row[i - bytesPerPixel]) / 2) % 256);
            }
        }
    }

    /// <summary>
    /// Paeth predictor: estimates left + up − upperLeft and returns whichever neighbour is closest.
    /// Ties go to left, then up, then upper-left, and changing that order would change decoded
    /// pixels. Example: left 10, up 20, upper-left 15 give an estimate of 15 and distances 5, 5 and
    /// 0, so 15 is returned.
    /// </summary>
    private byte FHB(byte left, byte up, byte upperLeft)
    {
        int estimate = left + up - upperLeft;
        int leftDistance = System.Math.Abs(estimate - left);
        int upDistance = System.Math.Abs(estimate - up);
        int upperLeftDistance = System.Math.Abs(estimate - upperLeft);
        if (leftDistance <= upDistance && leftDistance <= upperLeftDistance)
        {
            return left;
        }
        if (upDistance <= upperLeftDistance)
        {
            return up;
        }
        return upperLeft;
    }

    /// <summary>
    /// Paeth filter. In the first pixel, left and upper-left are treated as 0, so the predictor
    /// reduces to the byte above.
    /// </summary>
    private void GHB(byte[] row, byte[] prior, int length, byte bytesPerPixel)
    {
        for (int i = 1; i < length; i++)
        {
            int raw = row[i];
            int up = prior[i];
            int left, upperLeft;
            if (i > bytesPerPixel)
            {
                left = row[i - bytesPerPixel];
                upperLeft = prior[i - bytesPerPixel];
            }
            else
            {
                upperLeft = 0;
                left = 0;
            }
            byte predictor = FHB((byte)left, (byte)up, (byte)upperLeft);
            row[i] = (byte)((predictor + raw) % 256);
        }
    }

    /// <summary>
    /// Returns the byte stride of a row padded to a 32-bit boundary, with depths 9–15 rounded up to
    /// 16. Example: width 10 at 24 bits gives 240 + 31 = 271, masked to 256 bits, which is 32
    /// bytes.
    /// </summary>
    private int HHB(int width, int bitsPerPixel)
    {
        int stride;
        if (bitsPerPixel > 8 && bitsPerPixel < 16)
        {
            bitsPerPixel = 16;
        }
        stride = (int)((width * bitsPerPixel + 31L & -32L) >> 3);
        return stride;
    }

    /// <summary>
    /// Copies 16-bit gray samples two bytes at a time, dropping the filter byte. It reads i + 1, so
    /// the data after the filter byte must have an even length.
    /// </summary>
    private static void IHB(byte[] source, byte[] target, int length)
    {
        for (int i = 1, k = 0; i < length; i += 2)
        {
            target[k++] = source[i];
            target[k++] = source[i + 1];
        }
    }

    /// <summary>
    /// Widens 2-bit samples to 4 bits: each source byte becomes two bytes, with each pixel in the
    /// low two bits of its own nibble. Example: 228 (pixels 3, 2, 1, 0) gives 0x3210, written as
    /// 0x32 then 0x10.
    /// </summary>
    private static void JHB(byte[] source, byte[] target, int length)
    {
        int position = 0;
        for (int i = 1; i < length; i++)
        {
            byte mask = 192;
            int value = source[i];
            int expanded = 0;
            for (int k = 0; k < 4; k++)
            {
                // Pixel k (mask 192 >> 2k) is shifted left by 6 − 2k. This moves bits 7–6 to
                // 13–12, bits 5–4 to 9–8, bits 3–2 to 5–4 and bits 1–0 to 1–0.
                expanded |= (value & mask) << ((4 - (k + 1)) * 2);
                mask >>= 2;
            }
            target[position++] = (byte)((expanded & 65280) >> 8);
            target[position++] = (byte)(expanded & 255);
        }
    }

    private static void KHB(byte[] source, byte[] target, int length, byte hasAlpha)
    {
        int i;
        int j = 0;
        byte alpha = 255;
        for (i = 1; i < length; i += 3 + hasAlpha)
        {
            if (hasAlpha == 1)
            {
                alpha = source[i + 3];
                int value = source[i + 2] * alpha / 255 + (235 - 235 * alpha / 255);
                target[j++] = (byte)value;
                value = source[i + 1] * alpha / 255 + (235 - 235 * alpha / 255);
                target[j++] = (byte)value;
                value = source[i] * alpha / 255 + (235 - 235 * alpha / 255);
                target[j++] = (byte)value;
            }
            else
            {
                target[j++] = source[i + 2];
                target[j++] = source[i + 1];
                target[j++] = source[i];
            }
        }
    }

    /// <summary>
    /// Blends 8-bit RGBA onto the background and writes B, G, R. Background C pairs with source
    /// blue, B with green and A with red. Alpha 255 keeps the source and alpha 0 gives the
    /// background. Example: red 200, alpha 128 and background 0 give 200 × 128 / 255 = 100.
    /// </summary>
    private static void LHB(byte[] source, byte[] target, int length, ref AWB background)
    {
        int i, j = 0;
        int alpha = 255;
        for (i = 1; i < length; i += 4)
        {
            alpha = source[i + 3];
            target[j++] = (byte)(source[i + 2] * alpha / 255 + background.C * (255 - alpha) / 255);
            target[j++] = (byte)(source[i + 1] * alpha / 255 + background.B * (255 - alpha) / 255);
            target[j++] = (byte)(source[i] * alpha / 255 + background.A * (255 - alpha) / 255);
        }
    }

    /// <summary>
    /// Splits 8-bit gray with alpha into a gray row and an alpha row, one byte each per pixel.
    /// </summary>
    private static void MHB(byte[] source, byte[] target, byte[] alpha, int length)
    {
        int k = 1;
        int j = 0;
        while (k < length)
        {
            target[j] = source[k];
            alpha[j] = source[k + 1];
            k += 2;
            j++;
        }
    }

    /// <summary>
    /// Splits 16-bit gray with alpha, keeping both bytes of each sample in order.
    /// </summary>
    private static void NHB(byte[] source, byte[] target, byte[] alpha, int length)
    {
        int k = 1;
        int j = 0;
        while (k < length)
        {
            alpha[j] = source[k + 2];
            alpha[j + 1] = source[k + 3];
            target[j] = source[k];
            target[j + 1] = source[k + 1];
            k += 4;
            j += 2;
        }
    }

    /// <summary>
    /// Blends 8-bit gray with alpha onto the low byte of background A. Example: gray 100, alpha 51
    /// and background 255 give (5100 + 204 × 255) / 255 = 224.
    /// </summary>
    private static void OHB(byte[] source, byte[] target, int length, ref AWB background)
    {
        int i, j, alpha, value;
        int gray = background.A & 255;
        for (i = 1, j = 0; i < length; i += 2, j++)
        {
            alpha = source[i + 1];
            value = (source[i] * alpha + (255 - alpha) * gray) / 255;
            target[j] = (byte)value;
        }
    }

    /// <summary>
    /// Blends 16-bit gray with alpha down to 8 bits. It uses only the high bytes of gray (i) and
    /// alpha (i + 2) and the high byte of background A.
    /// </summary>
    private static void PHB(byte[] source, byte[] target, int length, ref AWB background)
    {
        int i, j, alpha, value;
        int gray = background.A >> 8;
        for (i = 1, j = 0; i < length; i += 4, j++)
        {
            alpha = source[i + 2];
            value = (source[i] * alpha + (255 - alpha) * gray) / 255;
            target[j] = (byte)value;
        }
    }

    /// <summary>
    /// Splits 8-bit RGBA into an R, G, B row and an alpha row. Unlike KHB, the color order is kept.
    /// </summary>
    private static void QHB(byte[] source, byte[] target, byte[] alpha, int length)
    {
        int i;
        int j = 0;
        int k = 0;
        for (i = 1; i < length; i += 4)
        {
            alpha[k++] = source[i + 3];
            target[j++] = source[i];
            target[j++] = source[i + 1];
            target[j++] = source[i + 2];
        }
    }

    /// <summary>
    /// Splits 16-bit RGBA: six color bytes and two alpha bytes per pixel, each kept in source
    /// order.
    /// </summary>
    private static void RHB(byte[] source, byte[] target, byte[] alpha, int length)
    {
        int i;
        int j = 0;
        int k = 0;
        for (i = 1; i < length; i += 8)
        {
            alpha[k++] = source[i + 6];
            alpha[k++] = source[i + 7];
            target[j++] = source[i];
            target[j++] = source[i + 1];
            target[j++] = source[i + 2];
            target[j++] = source[i + 3];
            target[j++] = source[i + 4];
            target[j++] = source[i + 5];
        }
    }

    /// <summary>
    /// Copies 16-bit RGB, six bytes per pixel. The shown caller passes 0, so the step is 6.
    /// </summary>
    private static void SHB(byte[] source, byte[] target, int length, byte hasAlpha)
    {
        for (int i = 1, k = 0; i < length; i += 6 + hasAlpha * 2)
        {
            target[k++] = source[i];
            target[k++] = source[i + 1];
            target[k++] = source[i + 2];
            target[k++] = source[i + 3];
            target[k++] = source[i + 4];
            target[k++] = source[i + 5];
        }
    }

    /// <summary>
    /// Blends 16-bit RGBA down to 8-bit B, G, R using the high byte of each sample (offsets 0, 2, 4
    /// and alpha at 6) and the high bytes of the background.
    /// </summary>
    private static void THB(byte[] source, byte[] target, int length, ref AWB background)
    {
        int i, j, alpha;
        int[] color = new int[3];
        alpha = 255;
        color[0] = background.A >> 8;
        color[1] = background.B >> 8;
        color[2] = background.C >> 8;
        for (i = 1, j = 0; i < length; i += 8)
        {
            alpha = source[i + 6];
            target[j++] = (byte)(source[i + 4] * alpha / 255 + (color[2] * (255 - alpha) / 255));
            target[j++] = (byte)(source[i + 2] * alpha / 255 + (color[1] * (255 - alpha) / 255));
            target[j++] = (byte)(source[i] * alpha / 255 + (color[0] * (255 - alpha) / 255));
        }
    }

    /// <summary>
    /// Fills the seven Adam7 pass entries (index 0 unused). For each pass, A holds the filtered row
    /// length from XHB, B the number of rows and C the width in pixels. Example: for width 10, the
    /// pass widths are 2, 1, 3, 2, 5, 5 and 10.
    /// </summary>
    private void UHB(ref FWB[] passes, ref ZVB image)
    {
        ZVB pass;
        // `pass` reuses the image's color type and depth, so only its width changes from pass to
        // pass.
        pass = default(ZVB);
        pass.D = image.D;
        pass.C = image.C;
        pass.A = (short)(image.A + 7) / 8;
        passes[1].A = (short)XHB(ref pass);
        passes[1].B = (short)((image.B + 7) / 8);
        passes[1].C = (short)(pass).A;
        pass.A = (short)(image.A + 3) / 8;
        ref FWB second = ref passes[2];
        second.A = (short)XHB(ref pass);
        passes[2].B = passes[1].B;
        passes[2].C = (short)(pass).A;
        pass.A = (short)(image.A + 3) / 4;
        passes[3].A = (short)XHB(ref pass);
        passes[3].B = (short)((image.B + 3) / 8);
        passes[3].C = (short)(pass).A;
        pass.A = (short)(image.A + 1) / 4;
        passes[4].A = (short)XHB(ref pass);
        passes[4].B = (short)((image.B + 3) / 4);
        passes[4].C = (short)(pass).A;
        pass.A = (short)(image.A + 1) / 2;
        passes[5].A = (short)XHB(ref pass);
        passes[5].B = (short)((image.B + 1) / 4);
        passes[5].C = (short)(pass).A;
        pass.A = (short)(image.A / 2);
        passes[6].A = (short)XHB(ref pass);
        passes[6].B = (short)((image.B + 1) / 2);
        passes[6].C = (short)(pass).A;
        pass.A = (short)image.A;
        ref FWB last = ref passes[7];
        last.A = (short)XHB(ref pass);
        passes[7].B = (short)(image.B / 2);
        passes[7].C = (short)(pass).A;
    }

    /// <summary>
    /// Reads sample `index` from a packed row, most significant bits first. Because `value` is a
    /// byte, the left shift discards the higher samples and the right shift isolates this one.
    /// Example: depth 2, index 5 and byte 0b01101100 give offset 1, bit 2, then 0b10110000 &gt;&gt;
    /// 6 = 2. Depths above 8 read two bytes at index × depth / 8.
    /// </summary>
    private short VHB(byte[] buffer, byte depth, int index)
    {
        int offset, bit;
        byte value;
        short wide;
        if (depth <= 8)
        {
            offset = index * depth / 8;
            bit = index * depth % 8;
            value = buffer[offset];
            value <<= bit;
            value >>= 8 - depth;
            return value;
        }
        offset = index * depth / 8;
        wide = ZY.C(buffer, offset, (XY)1);
        return wide;
    }

    /// <summary>
    /// Writes sample `index` into a packed row, the inverse of VHB. The target bits are cleared
    /// first and then ORed, so the other samples in the byte survive. `value` must fit in `depth`
    /// bits. Depth 16 is written high byte first, and depths other than 1, 4, 8 and 16 write
    /// nothing.
    /// </summary>
    private void WHB(byte[] buffer, byte depth, int index, short value)
    {
        int offset, bit;
        byte shifted;
        byte low = (byte)value;
        offset = index * depth / 8;
        bit = index * depth % 8;
        switch (depth)
        {
            case 1:
                switch (bit)
                {
                    case 0:
                        buffer[offset] &= 127;
                        break;
                    case 1:
                        buffer[offset] &= 191;
                        break;
                    case 2:
                        buffer[offset] &= 223;
                        break;
                    case 3:
                        buffer[offset] &= 239;
                        break;
                    case 4:
                        buffer[offset] &= 247;
                        break;
                    case 5:
                        buffer[offset] &= 251;
                        break;
                    case 6:
                        buffer[offset] &= 253;
                        break;
                    case 7:
                        buffer[offset] &= 254;
                        break;
                }
                shifted = (byte)(low << (7 - bit));
                buffer[offset] |= shifted;
                return;
            case 4:
                // Bit offset 0 is the high nibble: it is cleared with 15 and the value is shifted
                // left by 4. Offset 4 clears the low nibble and uses no shift.
                if (bit == 0)
                {
                    buffer[offset] &= 15;
                }
                else
                {
                    buffer[offset] &= 240;
                }
                shifted = (byte)(low << (depth - bit));
                buffer[offset] |= shifted;
                return;
            case 8:
                buffer[offset] = low;
                return;
            case 16:
                buffer[offset + 1] = (byte)value;
                buffer[offset] = (byte)((value >> 8) & 255);
                return;
        }
    }

    /// <summary>
    /// Returns the filtered row length in bytes: sample bytes for width A at depth C, plus one for
    /// the filter byte. Example: RGB at depth 8 and width 10 gives 30 + 1 = 31, and gray at depth 1
    /// and width 10 gives (10 + 7) / 8 + 1 = 3.
    /// </summary>
    private int XHB(ref ZVB header)
    {
        int length = 0;
        switch (header.D)
        {
            case HWB.A:
                length = (header.A * header.C + 7) / 8;
                break;
            case HWB.B:
                length = header.A * header.C * 3 / 8;
                break;
            case HWB.C:
                length = (header.A * header.C + 7) / 8;
                break;
            case HWB.D:
                length = header.A * header.C / 8 * 2;
                break;
            case HWB.E:
                length = header.A * header.C * 4 / 8;
                break;
        }
        length++;
        return length;
    }

    /// <summary>
    /// Writes `count` shorts as big-endian byte pairs, high byte first.
    /// </summary>
    private static void YHB(short[] source, int sourceOffset, byte[] target, int targetOffset, int count)
    {
        for (int i = 0; i < count; i += 1)
        {
            target[targetOffset++] = (byte)((source[sourceOffset + i] >> 8) & 255);
            target[targetOffset++] = (byte)(source[sourceOffset + i] & 255);
        }
    }

    /// <summary>
    /// Builds one filtered output row at buffer[offset]: a filter byte of 0, which means
    /// unfiltered, followed by the raster row repacked by color type G and depth C. It always
    /// returns 0, and combinations not listed copy nothing after the filter byte.
    /// </summary>
    private static int ZHB(EWB header, byte[] buffer, int offset, int pixelOffset, ImGearArrayRef raster)
    {
        buffer[offset++] = 0;
        int start = 0;

        switch (header.G)
        {
            case HWB.A:
                switch (header.C)
                {
                    case 1:
                        WN.S((int[])(raster.Content), buffer, offset, (header.A + 7) / 8);
                        break;
                    case 4:
                        // 4-bit samples are packed two per byte, so width 5 needs 3 bytes.
                        byte[] packed = new byte[(header.A + 1) / 2];
                        WN.FB((byte[])(raster.Content), raster.Offset, packed, packed.Length, header.A);
                        System.Array.Copy(packed, 0, buffer, offset, packed.Length);
                        break;
                    default:
                        switch (header.C)
                        {
                            case 8:
                                System.Array.Copy((System.Array)((byte[])(raster.Content)), raster.Offset + start, (System.Array)buffer, offset, header.A);
                                break;
                            case 16:
                                YHB((short[])(raster.Content), raster.Offset, buffer, offset, header.A);
                                break;
                        }
                        break;
                }
                break;

            case HWB.D:
                switch (header.C)
                {
                    case 8:
                        System.Array.Copy((System.Array)((byte[])(raster.Content)), raster.Offset + start, (System.Array)buffer, offset, header.A * 2);
                        break;
                    case 16:
                        YHB((short[])(raster.Content), raster.Offset, buffer, offset, header.A * 2);
                        break;
                }
                break;

            default:
                switch (header.G)
                {
                    case HWB.C:
                        switch (header.C)
                        {
                            case 1:
                                WN.S((int[])(raster.Content), buffer, offset, (header.A + 7) / 8);
                                break;
                            case 4:
                                byte[] packed = new byte[(header.A + 1) / 2];
                                WN.FB((byte[])(raster.Content), raster.Offset, packed, packed.Length, header.A);
                                System.Array.Copy(packed, 0, buffer, offset, packed.Length);
                                break;
                            case 8:
                                System.Array.Copy((System.Array)((byte[])(raster.Content)), raster.Offset + start, (System.Array)buffer, offset, header.A);
                                break;
                        }
                        break;

                    case HWB.B:
                        switch (header.C)
                        {
                            case 8:
                                System.Array.Copy((System.Array)((byte[])(raster.Content)), raster.Offset + start, (System.Array)buffer, offset, header.A * 3);
                                break;
                            case 16:
                                YHB((short[])(raster.Content), raster.Offset, buffer, offset, header.A * 3);
                                break;
                        }
                        break;

                    case HWB.E:
                        switch (header.C)
                        {
                            case 8:
                                System.Array.Copy((System.Array)((byte[])(raster.Content)), raster.Offset + start, (System.Array)buffer, offset, header.A * 4);
                                break;
                            case 16:
                                YHB((short[])(raster.Content), raster.Offset, buffer, offset, header.A * 4);
                                break;
                        }
                        break;
                }
                break;
        }

        return 0;
    }

    /// <summary>
    /// Copies a single-page PNG from `source` to `target` while replacing its metadata. Each chunk
    /// is read as length, type, body and CRC, and the CRC is discarded. Only header, palette-name
    /// and three other named chunks are kept, so other chunks are dropped. Metadata chunks from
    /// `metadata` are generated once, just before the first chunk named by KBC.B(9950). The output
    /// is EL, then the kept chunks in order, then a bodyless terminating chunk.
    /// </summary>
    public override void FO(FH source, FH target, ImGearMetadataHead metadata, int pageIndex)
    {
        if (pageIndex != 0)
        {
            ImGearException.ThrowError(ImGearErrorCodes.ERR_IMAGE_ID_NOT_FOUND);
        }

        if (metadata.Format != ImGearMetadataFormats.PNG)
        {
            ImGearException.ThrowError(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(15701));
        }

        source.FC = (XY)1;
        source.SB(8L, (EZ)1);

        MWB.KWB options = (MWB.KWB)(MO());
        MWB.DWB chunks = new MWB.DWB();
        MWB.ZVB header;

        header = default(MWB.ZVB);
        try
        {
            byte[] type = new byte[4];
            string name = null;
            bool metadataWritten = false;

            do
            {
                // Reading the length before the type follows the PNG chunk layout, and it relies
                // on the byte order set just above.
                int length = source.JC();
                source.VB(type, 0, 4);
                name = NQ.E(4, type, 0);
                byte[] body;
                try
                {
                    // The body is grown as data arrives instead of being allocated at its declared
                    // size. An out-of-memory error is rethrown with the chunk name attached.
                    body = ReadChunkBody(source, length);
                }
                catch (OutOfMemoryException exception)
                {
                    throw new OutOfMemoryException(KBC.B(9968) + name + KBC.B(10043), exception);
                }
                // Consumes the stored CRC. It is not compared or kept.
                source.JC();

                if (name != null)
                {
                    if (name == KBC.B(10075) || name == KBC.B(10129) || name == KBC.B(10147))
                    {
                        CEB(chunks, type, body, body.Length);
                    }
                    else if (name == KBC.B(10066))
                    {
                        // VIB adds its chunks just before the chunk whose name BIB uses for the
                        // palette.
                        VIB(chunks, metadata, options);
                        CEB(chunks, type, body, body.Length);
                    }
                    else if (name == KBC.B(10048))
                    {
                        // The header is parsed here so that header.D is known when SIB runs later.
                        KEB(ref header, body, length, false);
                        CEB(chunks, type, body, body.Length);
                    }
                    else if (name == KBC.B(9950))
                    {
                        // The order of these calls is the order in which their chunks land in the
                        // output. TJB's result is passed on to HKB.
                        if (!metadataWritten)
                        {
                            REB(chunks, metadata);
                            SIB(chunks, metadata, header.D);
                            MIB(chunks, metadata);
                            NIB(chunks, metadata);
                            LIB(chunks, metadata);
                            JJB(chunks, metadata);
                            LJB(chunks, metadata, options);
                            UJB(chunks, metadata, options);
                            bool transparencyWritten = TJB(chunks, metadata, options);
                            DJB(chunks, metadata);
                            GJB(chunks, metadata);
                            AKB(chunks, metadata);
                            DKB(chunks, metadata);
                            HKB(chunks, metadata, transparencyWritten);
                            LKB(chunks, metadata);
                            OKB(chunks, metadata);
                            PKB(chunks, metadata);
                            VKB(chunks, metadata);
                            metadataWritten = true;
                        }
                        CEB(chunks, type, body, body.Length);
                    }
                }
            } while (name != KBC.B(9959));

            target.FC = (XY)1;
            target.XB(EL, 0, EL.GetLength(0));

            foreach (CWB chunk in chunks)
            {
                chunk.F(target);
            }

            CWB end = default(CWB);
            end.E(NQ.A(KBC.B(9959)), null, 0);
            end.F(target);
        }
        catch (System.IO.EndOfStreamException)
        {
            throw;
        }
    }

    /// <summary>
    /// Saves a page. The codec from DP must exist, or the call throws. The palette is copied from
    /// the DIB only when the page has transparency, the codec's D is set and the DIB has a palette;
    /// otherwise the codec's palette is used. CIB, which writes the rest of the file, runs only
    /// when BIB reports zero errors.
    /// </summary>
    public override void BP(ImGearRasterPage page, FH target, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CY options)
    {
        ImGearDIB dib = ((ImGearPage)page).DIB;
        MWB.KWB formatOptions = (MWB.KWB)(options);

        using (FX codec = base.DP(page, options, compression, saveOptions))
        {
            if (codec == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_COMPRESSION_NOT_SUPPORTED, KBC.B(95), 14, (int)compression);
            }

            MWB.EWB header;
            header = default(MWB.EWB);

            ImGearRGBQuad[] palette = null;

            if (((ImGearPage)page).Transparency != null
                && codec.D
                && dib.Palette != null)
            {
                palette = new ImGearRGBQuad[dib.Palette.GetLength(0)];
                System.Array.Copy((System.Array)dib.Palette, 0, (System.Array)palette, 0, dib.Palette.GetLength(0));
            }
            else
            {
                palette = (codec.B).B;
            }

            if (BIB(target, page, ref header, formatOptions, codec, dib, palette) == 0)
            {
                CIB(target, page, ref header, formatOptions, codec, dib);
            }
        }
    }

    /// <summary>
    /// Reads `length` body bytes, starting with a buffer of at most 64 KiB and doubling it, capped
    /// at `length`. Example: 200000 grows from 65536 to 131072 to 200000, with the last read
    /// covering the remaining 68928 bytes.
    /// </summary>
    private static byte[] ReadChunkBody(FH source, int length)
    {
        byte[] body = new byte[System.Math.Min(length, 65536)];
        int read = 0;
        while (read < length)
        {
            if (read == body.Length)
            {
                System.Array.Resize(ref body, (int)System.Math.Min((long)length, (long)body.Length * 2));
            }
            int count = body.Length - read;
            source.VB(body, read, count);
            read += count;
        }
        return body;
    }

    /// <summary>
    /// Writes `value` big-endian, so 0x01020304 becomes 1, 2, 3, 4.
    /// </summary>
    private static void AIB(byte[] buffer, int offset, int value)
    {
        for (int i = 0; i < 4; i++)
        {
            buffer[offset + i] = (byte)((value >> ((3 - i) * 8)) & 255);
        }
    }

    /// <summary>
    /// Collects, in this order, the header chunk, an optional resolution chunk, KIB's chunks and,
    /// for indexed images, the palette plus HIB's chunks and then WKB's chunks. All of them go into
    /// header.H, which is written after EL. Returns the summed error count, which BP uses to decide
    /// whether to continue.
    /// </summary>
    private int BIB(FH target, ImGearPage page, ref EWB header, KWB options, FX codec, ImGearDIB dib, ImGearRGBQuad[] palette)
    {
        byte[] headerData = new byte[TK];
        byte[] resolutionData = new byte[9];
        byte[] paletteData = new byte[768];
        byte[] headerType = NQ.A(KBC.B(10048));
        byte[] paletteType = NQ.A(KBC.B(10066));
        byte[] resolutionType = NQ.A(KBC.B(10057));
        int errors = 0;

        header.H = new MWB.DWB();
        header.A = dib.Width;
        header.B = dib.Height;

        header.D = 0;
        header.E = 0;
        header.F = false;

        int xValue, yValue, unit;

        ImGearColorSpaceIDs colorSpace = codec.A.Value;
        // Maps the codec's color space to the color type stored in G, using the codec's first
        // channel depth. Any other color space throws.
        switch (colorSpace)
        {
            case ImGearColorSpaceIDs.Gy:
                header.G = HWB.A;
                header.C = codec.C[0];
                break;
            case (ImGearColorSpaceIDs.Gy | ImGearColorSpaceIDs.Alpha):
                header.G = HWB.D;
                header.C = codec.C[0];
                break;
            case ImGearColorSpaceIDs.I:
                header.G = HWB.C;
                header.C = codec.C[0];
                break;
            case ImGearColorSpaceIDs.RGB:
                header.G = HWB.B;
                header.C = codec.C[0];
                break;
            case ImGearColorSpaceIDs.RGBA:
                header.G = HWB.E;
                header.C = codec.C[0];
                break;
            default:
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_COMPRESSION_NOT_SUPPORTED, KBC.B(15826), 0, 0);
                break;
        }

        // Header layout: width, height, depth, color type, then bytes 10–12 from D, E and F, which
        // were just set to zero or false.
        AIB(headerData, 0, header.A);
        AIB(headerData, 4, header.B);
        headerData[8] = (byte)header.C;
        headerData[9] = (byte)header.G;
        headerData[10] = (byte)header.D;
        headerData[11] = (byte)header.E;
        headerData[12] = (byte)(header.F ? 1 : 0);
        errors += CEB(header.H, headerType, headerData, headerData.GetLength(0));

        ImGearResolution resolution;
        resolution = (ImGearResolution)(dib.ImageResolution);

        // Without absolute units, only the aspect ratio is stored, with y fixed at 10000 and unit
        // 0. For example, ratios 2/1 and 1/1 give x = 20000. A zero numerator gives zeros, so no
        // chunk is written.
        if (resolution.Units == ImGearResolutionUnits.NO_ABS)
        {
            if (resolution.XNumerator == 0 || resolution.YNumerator == 0)
            {
                xValue = 0; yValue = 0;
            }
            else
            {
                double xRatio = (double)(resolution.XNumerator) / (double)(resolution.XDenominator);
                double yRatio = (double)(resolution.YNumerator) / (double)(resolution.YDenominator);
                xValue = (int)(10000 * xRatio / yRatio + 0.5);
                yValue = 10000;
            }
            unit = 0;
        }
        else
        {
            // Absolute resolutions are converted to per metre, rounded and stored with unit 1. For
            // example, 72 per inch gives 72 / 0.0254 ≈ 2835.
            resolution.ConvertUnits(ImGearResolutionUnits.METERS);
            xValue = (int)((double)(resolution.XNumerator) / (double)(resolution.XDenominator) + 0.5);
            yValue = (int)((double)(resolution.YNumerator) / (double)(resolution.YDenominator) + 0.5);
            unit = 1;
        }

        if (xValue > 0 && yValue > 0)
        {
            AIB(resolutionData, 0, xValue);
            AIB(resolutionData, 4, yValue);
            resolutionData[8] = (byte)(unit);
            errors += CEB(header.H, resolutionType, resolutionData, resolutionData.GetLength(0));
        }

        KIB(header, page, palette);

        // The palette chunk always holds 1 << depth entries, so depth 4 gives 48 bytes. Entries
        // beyond the source palette stay zero because the array is newly allocated, and 768 bytes
        // covers depth 8.
        if (header.G == HWB.C)
        {
            int entries = 1 << header.C;
            int count = System.Math.Min(palette.Length, entries);
            paletteData.Initialize();

            for (int i = 0; i < count; i += 1)
            {
                paletteData[3 * i] = palette[i].Red;
                paletteData[3 * i + 1] = palette[i].Green;
                paletteData[3 * i + 2] = palette[i].Blue;
            }

            errors += CEB(header.H, paletteType, paletteData, entries * 3);
            HIB(header.H, page);
        }

        errors += WKB(header, options, page, codec);

        target.FC = (XY)1;
        target.XB(EL, 0, EL.GetLength(0));
        foreach (CWB chunk in header.H)
        {
            chunk.F(target);
        }

        return errors;
    }
}
}
