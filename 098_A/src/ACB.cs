/*
 * Picks which of a list of candidate output formats to use for a raster page, then builds an FX
 * that says how rows are read and converted. U is the entry point. It filters the candidate list,
 * calls N to choose a format, and then fills FX fields step by step: lookup, channel depths, row
 * readers, converter, palette and profile. Each step reads fields that earlier steps set. N first
 * tries two cheap passes through H, which accepts only MatchDepths ratings ZBB.A or ZBB.B, before
 * scoring every candidate with IsBetterMatch. The reader delegates P, Q, R, S and T are stored in
 * the FX, and the converting ones return rows through the shared FX.M buffer.
 */
using System;
using System.Drawing.Imaging;
using System.Collections;
using ImageGear.Formats;
using ImageGear.Core;
using ImageGear.Processing;

namespace A
{
	public class ACB
	{
	    /// <summary>
	    /// While this is false, every trace block in N is skipped, whatever the trace argument.
	    /// </summary>
	    internal static bool A = false;

	    /// <summary>
	    /// Counts every channel: the color channels, plus one for alpha and one for extra when
	    /// present. For example, three color channels with alpha and extra give 5.
	    /// </summary>
	    public static int B(ImGearColorSpace colorSpace)
		{
		    int count = colorSpace.ColorChannelCount;
		    if (colorSpace.ContainsAlpha)
		    {
		        count++;
		    }
		    if (colorSpace.ContainsExtra)
		    {
		        count++;
		    }
		    return count;
		}

		/// <summary>
		/// Sums only the first D(colorSpace) depths, which are color plus alpha, so any
		/// extra-channel depths after them stay out of the total.
		/// </summary>
		private static int SumColorDepths(ImGearColorSpace colorSpace, int[] depths)
		{
		    int sum = 0;
		    int count = colorSpace.ColorChannelCount;
		    if (colorSpace.ContainsAlpha)
		    {
		        count++;
		    }
		    for (int i = 0; i < count; i++)
		    {
		        sum += depths[i];
		    }
		    return sum;
		}

		/// <summary>
		/// Counts color channels plus alpha but not extra channels. MatchDepths uses this count as
		/// the index where extra-channel depths begin.
		/// </summary>
		public static int D(ImGearColorSpace colorSpace)
		{
		    int count = colorSpace.ColorChannelCount;
		    if (colorSpace.ContainsAlpha)
		    {
		        count++;
		    }
		    return count;
		}

		private static int SumDepths(int[] depths)
		{
		    int sum = 0;
		    for (int i = 0; i < depths.Length; i++)
		    {
		        sum += depths[i];
		    }
		    return sum;
		}

		/// <summary>
		/// Rates how well an image's channel depths fit a format and returns a ZBB rank. loss holds
		/// the bits involved, and resultDepths holds the depths to write, or null when the image
		/// depths are kept as they are. A null supportedDepths means the format only limits the
		/// total bit count to supportedTotal.
		/// </summary>
		private static ACB.ZBB MatchDepths(ImGearColorSpace colorSpace, int[] imageDepths, int[] supportedDepths, int supportedTotal, out int[] resultDepths, out int loss)
		{
		    resultDepths = null;
		    loss = 0;
		    if (supportedDepths == null)
		    {
		        // The whole image fits the bit budget, so this is an exact match and no new depths
		        // are needed.
		        int total = ACB.SumDepths(imageDepths);
		        if (total <= supportedTotal)
		        {
		            return ACB.ZBB.A;
		        }
		        int colorTotal = ACB.SumColorDepths(colorSpace, imageDepths);
		        int channelCount = ACB.D(colorSpace);
		        // Color and alpha fit, so extra channels are kept in order while the running sum
		        // stays within budget. Example: depths [8,8,8,8,8] with four color-and-alpha
		        // channels and a budget of 36. The color total of 32 fits, but adding the fifth 8
		        // gives 40, so resultDepths is [8,8,8,8], loss is 8 and the rank is ZBB.C.
		        if (colorTotal <= supportedTotal)
		        {
		            while (channelCount < imageDepths.Length)
		            {
		                colorTotal += imageDepths[channelCount];
		                if (colorTotal > supportedTotal)
		                {
		                    break;
		                }
		                channelCount++;
		            }
		            resultDepths = new int[channelCount];
		            Array.Copy(imageDepths, 0, resultDepths, 0, channelCount);
		            // Each extra channel that did not fit counts its full depth as loss.
		            while (channelCount < imageDepths.Length)
		            {
		                loss += imageDepths[channelCount];
		                channelCount++;
		            }
		            return ACB.ZBB.C;
		        }
		        // Color plus alpha alone overflows the budget. The budget is split evenly over
		        // those channels by integer division, and extra channels are dropped. For example,
		        // depths [16,16,16] with a budget of 24 give [8,8,8] and a loss of 24.
		        int channelDepth = supportedTotal / channelCount;
		        resultDepths = new int[channelCount];
		        for (int i = 0; i < channelCount; i++)
		        {
		            resultDepths[i] = channelDepth;
		            int lost = imageDepths[i] - channelDepth;
		            if (lost > 0)
		            {
		                loss += lost;
		            }
		        }
		        return ACB.ZBB.H;
		    }
		    else
		    {
		        int gained = 0;
		        int lostBits = 0;
		        int colorChannels = ACB.D(colorSpace);
		        int i = 0;
		        // For each color and alpha channel, widening adds to gained and narrowing adds to
		        // lostBits.
		        while (i < colorChannels)
		        {
		            int difference = supportedDepths[i] - imageDepths[i];
		            if (difference >= 0)
		            {
		                gained += difference;
		            }
		            else
		            {
		                lostBits -= difference;
		            }
		            i++;
		        }
		        int extraDepth = 0;
		        // The format's depth at the first extra index is used for every extra image
		        // channel. This expects supportedDepths to have an entry there whenever the image
		        // has extra channels.
		        if (i < imageDepths.Length)
		        {
		            extraDepth = supportedDepths[i];
		        }
		        int usedTotal = ACB.SumColorDepths(colorSpace, supportedDepths);
		        // Snapshot of the color and alpha losses, so the final rank can tell narrowing
		        // there apart from losses in extra channels only.
		        int colorLostBits = lostBits;
		        // Extra channels are kept while the format's color depths, plus extraDepth for
		        // each kept extra, stay within supportedTotal.
		        while (i < imageDepths.Length)
		        {
		            usedTotal += extraDepth;
		            if (usedTotal > supportedTotal)
		            {
		                break;
		            }
		            int difference = extraDepth - imageDepths[i];
		            if (difference >= 0)
		            {
		                gained += difference;
		            }
		            else
		            {
		                lostBits -= difference;
		            }
		            i++;
		        }
		        int keptCount = i;
		        // Extra channels beyond the budget are dropped and lose their whole depth.
		        while (i < imageDepths.Length)
		        {
		            lostBits += imageDepths[i];
		            i++;
		        }
		        // The depths agree channel for channel.
		        if (lostBits == 0 && gained == 0)
		        {
		            return ACB.ZBB.A;
		        }
		        // resultDepths takes the format's depths for the kept channels and pads with
		        // extraDepth past the end of supportedDepths.
		        resultDepths = new int[keptCount];
		        Array.Copy(supportedDepths, 0, resultDepths, 0, Math.Min(supportedDepths.Length, keptCount));
		        for (int index = supportedDepths.Length; index < keptCount; index++)
		        {
		            resultDepths[index] = extraDepth;
		        }
		        // Only widening happened, so loss reports the bits gained. For example, image
		        // [8,8,8] against format [16,16,16] gives ZBB.B with loss 24.
		        if (lostBits == 0)
		        {
		            loss = gained;
		            return ACB.ZBB.B;
		        }
		        // Color and alpha are intact, so only extra channels lost bits.
		        if (colorLostBits == 0)
		        {
		            loss = lostBits;
		            return ACB.ZBB.C;
		        }
		        // Color or alpha was narrowed. loss counts only those bits, not any extra-channel
		        // losses.
		        loss = colorLostBits;
		        return ACB.ZBB.H;
		    }
		}

		/// <summary>
		/// Starts from a copy of the format's depths and total. When the image has more extra
		/// channels than the format, the depths are lengthened: new entries repeat the format's
		/// last depth, and the total becomes their sum. For example, format depths [8,8,8,8] with
		/// one extra, against an image with three extras, give [8,8,8,8,8,8] and a total of 48.
		/// Callers pass these to MatchDepths in place of the format's own values.
		/// </summary>
		public static void G(MBB image, MX format, out int[] depths, out int total)
		{
		    depths = (int[])format.C.Clone();
		    total = format.D;
		    if (image.A.ContainsExtra)
		    {
		        if (format.B.ContainsExtra)
		        {
		            int imageExtraCount = image.A.GetExtraChannelCount(image.B.Length);
		            int formatExtraCount = format.B.GetExtraChannelCount(format.C.Length);
		            if (imageExtraCount > formatExtraCount)
		            {
		                int oldLength = depths.Length;
		                // The clone above leaves format.C unchanged. YY.K is given the new length,
		                // and its result replaces depths.
		                depths = (int[])YY.K(depths, format.C.Length + imageExtraCount - formatExtraCount);
		                for (int i = oldLength; i < depths.Length; i++)
		                {
		                    depths[i] = depths[oldLength - 1];
		                }
		                total = 0;
		                for (int i = 0; i < depths.Length; i++)
		                {
		                    total += depths[i];
		                }
		            }
		        }
		    }
		}

		/// <summary>
		/// Same search without a palette, so grayPalette stays false.
		/// </summary>
		public static bool H(MBB image, FX result, ArrayList formats)
		{
		    return ACB.H(image, result, formats, null);
		}

		public static bool H(MBB image, FX result, ArrayList formats, ImGearRGBQuad[] palette)
		{
		    int bestIndex = -1;
		    int bestLoss = -1;
		    int[] bestDepths = null;
		    bool viaIndexed = false;
		    bool viaGray = false;
		    bool grayPalette = image.A.Color == ImGearColorSpaceIDs.I && palette != null && GP.G(palette);
		    bool exactFound = false;
		    int i = 0;
		    while (i < formats.Count && !exactFound)
		    {
		        MX format = (MX)formats[i];
		        if (format.B.Value == image.A.Value)
		        {
		            int[] formatDepths = (int[])format.C.Clone();
		            int formatTotal = format.D;
		            if (image.A.ContainsExtra && format.B.ContainsExtra)
		            {
		                ACB.G(image, format, out formatDepths, out formatTotal);
		            }
		            int[] matchedDepths = null;
		            int loss = 0;
		            ACB.ZBB match = ACB.MatchDepths(format.B, image.B, formatDepths, formatTotal, out matchedDepths, out loss);
		            switch (match)
		            {
		                case ACB.ZBB.A:
		                    if (format.B.Color != ImGearColorSpaceIDs.I || !grayPalette || bestLoss != 0 || !viaGray)
		                    {
		                        viaIndexed = false;
		                        viaGray = false;
		                        bestLoss = loss;
		                        bestIndex = i;
		                        bestDepths = null;
		                        if (format.B.Color != ImGearColorSpaceIDs.I || !grayPalette)
		                        {
		                            exactFound = true;
		                        }
		                    }
		                    break;
		                case ACB.ZBB.B:
		                    if (bestIndex == -1 || loss < bestLoss || (loss == bestLoss && viaIndexed))
		                    {
		                        bestLoss = loss;
		                        bestIndex = i;
		                        bestDepths = matchedDepths;
		                        viaIndexed = false;
		                        viaGray = false;
		                    }
		                    break;
		            }
		        }
		        else if ((format.B.Value == ImGearColorSpaceIDs.I && image.A.Value == ImGearColorSpaceIDs.Gy && image.B[0] <= 8) ||
		                 (format.B.Value == ImGearColorSpaceIDs.Gy && image.A.Value == ImGearColorSpaceIDs.I && grayPalette))
		        {
		            int[] matchedDepths = null;
		            int loss = 0;
		            ACB.ZBB match = ACB.MatchDepths(image.A, image.B, format.C, format.D, out matchedDepths, out loss);
		            switch (match)
		            {
		                case ACB.ZBB.A:
		                    // A lossless cross-space match replaces any earlier choice but does
		                    // not end the scan.
		                    bestLoss = 0;
		                    bestIndex = i;
		                    bestDepths = null;
		                    viaIndexed = (format.B.Value == ImGearColorSpaceIDs.I);
		                    viaGray = (format.B.Value == ImGearColorSpaceIDs.Gy);
		                    break;
		                case ACB.ZBB.B:
		                    if (bestIndex == -1 || loss < bestLoss)
		                    {
		                        bestLoss = loss;
		                        bestIndex = i;
		                        bestDepths = matchedDepths;
		                        viaIndexed = (format.B.Value == ImGearColorSpaceIDs.I);
		                        viaGray = (format.B.Value == ImGearColorSpaceIDs.Gy);
		                    }
		                    break;
		            }
		        }
		        i++;
		    }
		    if (bestIndex >= 0)
		    {
		        // An exact match leaves result.C null, and only a cross-space choice rewrites
		        // result.A's Value.
		        result.G = ((MX)formats[bestIndex]).E;
		        result.H = ((MX)formats[bestIndex]).F;
		        result.C = bestDepths;
		        if (viaIndexed || viaGray)
		        {
		            result.A.Value = ((MX)formats[bestIndex]).B.Value;
		        }
		        return true;
		    }
		    return false;
		}

		/// <summary>
		/// True when the low eight bits of the two color space Values match, the image has alpha
		/// and the format does not. N ranks this case ZBB.F.
		/// </summary>
		private static bool DropsAlpha(ImGearColorSpace format, ImGearColorSpace image)
		{
		    return image.ContainsAlpha && !format.ContainsAlpha && ((int)image.Value & 255) == ((int)format.Value & 255);
		}

		/// <summary>
		/// True when the low eight bits match and both sides have alpha. N ranks this case ZBB.E.
		/// </summary>
		private static bool SameColorWithAlpha(ImGearColorSpace format, ImGearColorSpace image)
		{
		    return image.ContainsAlpha && format.ContainsAlpha && ((int)image.Value & 255) == ((int)format.Value & 255);
		}

		/// <summary>
		/// Maps the image's and the format's masked color IDs to a UBB class through colorClasses.
		/// It then reads the TBB for that pair from conversions, with rows indexed by the image
		/// class and columns by the format class. IDs outside colorClasses map to UBB.F, and the
		/// default entries are the enum's zero value.
		/// </summary>
		private static TBB ClassifyConversion(ImGearDIB dib, MX format)
		{
		    UBB[] colorClasses = new UBB[]
		    {
		        UBB.F,
		        UBB.D,
		        default(UBB),
		        UBB.B,
		        UBB.E,
		        UBB.E,
		        UBB.E,
		        UBB.E,
		        UBB.E,
		        UBB.E,
		        UBB.E,
		        UBB.E
		    };
		    TBB[,] conversions = new TBB[,]
		    {
		        {
		            default(TBB),
		            default(TBB),
		            TBB.E,
		            default(TBB),
		            TBB.B,
		            TBB.E
		        },
		        {
		            TBB.C,
		            default(TBB),
		            TBB.E,
		            default(TBB),
		            TBB.B,
		            TBB.E
		        },
		        {
		            default(TBB),
		            default(TBB),
		            TBB.E,
		            default(TBB),
		            TBB.B,
		            TBB.E
		        },
		        {
		            TBB.C,
		            TBB.D,
		            TBB.E,
		            default(TBB),
		            TBB.B,
		            TBB.E
		        },
		        {
		            TBB.C,
		            TBB.D,
		            TBB.E,
		            TBB.B,
		            TBB.B,
		            TBB.E
		        },
		        {
		            TBB.E,
		            TBB.E,
		            TBB.E,
		            TBB.E,
		            TBB.E,
		            TBB.E
		        }
		    };
		    MBB image = new MBB(dib);
		    // Only the masked color bits are compared, so alpha and extra flags do not change the
		    // class.
		    ImGearColorSpaceIDs imageColor = image.A.Value & ImGearColorSpaceIDs.ColorMask;
		    ImGearColorSpaceIDs formatColor = format.B.Value & ImGearColorSpaceIDs.ColorMask;
		    if (imageColor == formatColor)
		    {
		        return TBB.A;
		    }
		    // A zero color ID on either side ranks as TBB.E.
		    if (imageColor == 0 || formatColor == 0)
		    {
		        return TBB.E;
		    }
		    UBB imageClass = (0 > (int)imageColor || colorClasses.Length - 1 < (int)imageColor) ? UBB.F : colorClasses[(int)imageColor];
		    UBB formatClass = (0 > (int)formatColor || colorClasses.Length - 1 < (int)formatColor) ? UBB.F : colorClasses[(int)formatColor];
		    return conversions[(int)imageClass, (int)formatClass];
		}

		private static bool LosesExtraChannels(ImGearDIB dib, MX format)
		{
		    return dib.ColorSpace.ContainsExtra && !format.B.ContainsExtra;
		}

		/// <summary>
		/// Decides whether a candidate beats best; a best.A of -1 means nothing has been chosen
		/// yet. A lower TBB value wins first, then a lower ZBB quality. On equal quality, the
		/// channel-loss rules below decide.
		/// </summary>
		private static bool IsBetterMatch(int quality, TBB conversion, int channelLoss, bool losesExtra, int alphaDepth, SBB best)
		{
		    if (best.A == -1)
		    {
		        return true;
		    }
		    if (conversion != best.E)
		    {
		        return (int)conversion < (int)best.E;
		    }
		    if (quality < best.B)
		    {
		        return true;
		    }
		    if (quality == best.B)
		    {
		        // Both losses are non-negative. The dropped alpha depth is added to each, and the
		        // smaller sum wins. For example, loss 8 plus alpha 8 (16) beats a best of 24 with
		        // alpha 0.
		        if (channelLoss >= 0 && best.D >= 0)
		        {
		            int lost = channelLoss + alphaDepth;
		            int bestLost = best.D + best.G;
		            if (lost < bestLost)
		            {
		                return true;
		            }
		            if (lost > bestLost)
		            {
		                return false;
		            }
		        }
		        else if (channelLoss <= 0 && best.D <= 0)
		        {
		            // Both losses are non-positive and at least one is negative, so the value
		            // nearer zero wins. For example, -1 beats -2.
		            if (channelLoss > best.D)
		            {
		                return true;
		            }
		            if (channelLoss < best.D)
		            {
		                return false;
		            }
		        }
		        else if (channelLoss * best.D < 0)
		        {
		            // The losses have opposite signs. Negative losses come only from ZBB.G, where
		            // the format has more color channels, and the negative one wins.
		            return channelLoss < 0;
		        }
		    }
		    // Reached on any unresolved tie and also whenever the quality is worse. The candidate
		    // then wins only if it keeps extra channels that best loses.
		    return !losesExtra && best.F;
		}

		public static FX N(ImGearDIB dib, ArrayList formats, ImGearRasterConversionModes mode, bool trace)
		{
		    MBB image = new MBB(dib);
		    FX result = new FX();
		    if (ACB.H(image, result, formats, dib.Palette) && mode == 0)
		    {
		        if (ACB.A && trace)
		        {
		            BCB.B(QDB.B(51810));
		        }
		        return result;
		    }
		    if ((image.A.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I)
		    {
		        // Keeps the image's non-color flags but uses RGB as the color. CR.C gives the
		        // depths in that space, or null.
		        ImGearColorSpace rgbSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB | (image.A.Value & ~ImGearColorSpaceIDs.ColorMask));
		        int[] rgbDepths = CR.C(image.A, image.B, rgbSpace);
		        if (rgbDepths != null)
		        {
		            MBB rgbImage = new MBB(rgbSpace, rgbDepths);
		            if (ACB.H(rgbImage, result, formats) && mode == 0)
		            {
		                result.A = rgbSpace;
		                if (ACB.A && trace)
		                {
		                    BCB.B(QDB.B(51835));
		                }
		                return result;
		            }
		        }
		    }
		    SBB best = new SBB();
		    for (int i = 0; i < formats.Count; i++)
		    {
		        MX format = (MX)formats[i];
		        int[] depths;
		        // A different color space needs converted depths, and candidates for which CR.C
		        // returns null are skipped.
		        if (format.B.Value != image.A.Value)
		        {
		            depths = CR.C(image.A, image.B, format.B);
		            if (depths == null)
		            {
		                continue;
		            }
		            if ((format.B.Value & ImGearColorSpaceIDs.ColorMask) == ImGearColorSpaceIDs.I)
		            {
		                depths[0] = image.B[0];
		            }
		        }
		        else
		        {
		            depths = image.B;
		        }
		        // Formats with extra channels are used only for images that have them.
		        if (format.B.ContainsExtra)
		        {
		            if (!image.A.ContainsExtra)
		            {
		                continue;
		            }
		        }
		        int[] formatDepths = (int[])format.C.Clone();
		        int formatTotal = format.D;
		        if (image.A.ContainsExtra && format.B.ContainsExtra)
		        {
		            ACB.G(image, format, out formatDepths, out formatTotal);
		        }
		        int[] matchedDepths;
		        int channelLoss;
		        ACB.ZBB match = ACB.MatchDepths(format.B, depths, formatDepths, formatTotal, out matchedDepths, out channelLoss);
		        // Unless the depths overflow (ZBB.H), any color-space change replaces the depth
		        // rating with a rank for the kind of change.
		        if (match != ACB.ZBB.H)
		        {
		            if (format.B.Value != image.A.Value)
		            {
		                if (ACB.SameColorWithAlpha(format.B, image.A))
		                {
		                    match = ACB.ZBB.E;
		                }
		                else if (ACB.DropsAlpha(format.B, image.A))
		                {
		                    match = ACB.ZBB.F;
		                }
		                else if (((int)format.B.Value & ~0x400) == ((int)image.A.Value & ~0x400))
		                {
		                    // The two Values are equal once bit 0x400 is cleared on both sides.
		                    match = ACB.ZBB.D;
		                }
		                else
		                {
		                    match = ACB.ZBB.G;
		                }
		            }
		        }
		        // G records the difference in color channel counts, so 3 image channels to 1 gives
		        // 2, and 1 to 3 gives -2. B, C and H keep the loss from MatchDepths, and every
		        // other rank counts as no loss.
		        switch (match)
		        {
		            case ACB.ZBB.G:
		                channelLoss = image.A.ColorChannelCount - format.B.ColorChannelCount;
		                break;
		            case ACB.ZBB.B:
		            case ACB.ZBB.C:
		            case ACB.ZBB.H:
		                break;
		            default:
		                channelLoss = 0;
		                break;
		        }
		        int quality = (int)match;
		        TBB conversion = ACB.ClassifyConversion(dib, format);
		        bool losesExtra = ACB.LosesExtraChannels(dib, format);
		        // Alpha depth lost to a format without alpha. IsBetterMatch adds it to channelLoss
		        // in ties.
		        int alphaDepth = dib.ColorSpace.ContainsAlpha && !format.B.ContainsAlpha ? dib.ChannelDepths[dib.ColorSpace.AlphaIndex] : 0;
		        if (ACB.A && trace && best.A >= 0)
		        {
		            ACB.O(QDB.B(51864), formats[best.A] as MX, best.B, best.E, best.D, best.F);
		            ACB.O(QDB.B(51879), format, quality, conversion, channelLoss, losesExtra);
		        }
		        if (ACB.IsBetterMatch(quality, conversion, channelLoss, losesExtra, alphaDepth, best))
		        {
		            if (ACB.A && trace && best.A >= 0)
		            {
		                BCB.B(QDB.B(51894));
		            }
		            best.A = i;
		            best.B = quality;
		            best.D = channelLoss;
		            best.E = conversion;
		            best.F = losesExtra;
		            best.G = alphaDepth;
		            // Stores the matched depths if MatchDepths produced any. Otherwise it stores
		            // null when the image's own depths are used unchanged, and the converted
		            // depths in every other case.
		            if (matchedDepths != null)
		            {
		                best.C = matchedDepths;
		            }
		            else if (depths == image.B)
		            {
		                best.C = null;
		            }
		            else
		            {
		                best.C = depths;
		            }
		        }
		        else if (ACB.A && trace && best.A >= 0)
		        {
		            BCB.B(QDB.B(51919));
		        }
		    }
		    // DIRECT_MATCH accepts only ZBB.A, NO_QUALITY_LOSS also accepts ZBB.B, and other
		    // non-zero modes accept any rank.
		    if (mode != 0)
		    {
		        if (mode == ImGearRasterConversionModes.DIRECT_MATCH)
		        {
		            if (best.B != 0)
		            {
		                return null;
		            }
		        }
		        else
		        {
		            if (mode == ImGearRasterConversionModes.NO_QUALITY_LOSS)
		            {
		                if (best.B != 0 && best.B != 1)
		                {
		                    return null;
		                }
		            }
		        }
		    }
		    if (best.A == -1)
		    {
		        return null;
		    }
		    MX bestFormat = (MX)formats[best.A];
		    // result.A changes only when the color space does; otherwise it stays as H may have
		    // left it.
		    if (bestFormat.B.Value != image.A.Value)
		    {
		        result.A = bestFormat.B;
		    }
		    result.C = best.C;
		    result.G = ((MX)formats[best.A]).E;
		    result.H = ((MX)formats[best.A]).F;
		    if (ACB.A && trace && best.A >= 0)
		    {
		        ACB.O(QDB.B(51936), formats[best.A] as MX, best.B, best.E, best.D, best.F);
		    }
		    return result;
		}

		/// <summary>
		/// Writes the label, the format's color value, each of its depths and the ranking figures
		/// through BCB, whose methods have empty bodies.
		/// </summary>
		internal static void O(string label, MX format, int quality, TBB conversion, int channelLoss, bool losesExtra)
		{
		    BCB.A(string.Format(QDB.B(51949), (object)label, (object)format.B.Value));
		    for (int i = 0; i < format.C.Length; i++)
		    {
		        BCB.A(string.Format(QDB.B(51970), (object)format.C[i]));
		    }
		    BCB.B(string.Format(QDB.B(51979), new object[]
		    {
		        quality,
		        (ACB.ZBB)quality,
		        conversion,
		        channelLoss,
		        losesExtra
		    }));
		}

		/// <summary>
		/// Full-row reader for direct output that returns the DIB row as it is.
		/// </summary>
		public static ImGearArrayRef P(ImGearDIB dib, int row, FX context)
		{
		    return dib.GetRaster(row);
		}

		/// <summary>
		/// Cropped direct reader that moves the row's Offset by start times the channel count. For
		/// example, start 10 with 3 channels adds 30.
		/// </summary>
		public static ImGearArrayRef Q(ImGearDIB dib, int row, int start, int width, FX context)
		{
		    ImGearArrayRef raster = dib.GetRaster(row);
		    if (start != 0 || width != dib.Width)
		    {
		        // Cropping by offset is not allowed for WY DIBs; R copies the pixels instead.
		        if (dib is WY)
		        {
		            ImGearException.ThrowError(ImGearErrorCodes.INTERNAL_FAILURE);
		        }
		        raster.Offset = raster.Offset + start * dib.ChannelDepths.Length;
		    }
		    return raster;
		}

		/// <summary>
		/// Cropping reader for WY DIBs. QQ.V receives the row, start, width and context.M's
		/// content, and context.M is returned, so the same buffer comes back for every row.
		/// </summary>
		public static ImGearArrayRef R(ImGearDIB dib, int row, int start, int width, FX context)
		{
		    if (dib is SK)
		    {
		        ImGearException.ThrowError(ImGearErrorCodes.INTERNAL_FAILURE);
		    }
		    QQ.V((int[])dib.GetRaster(row).Content, start, width, (int[])context.M.Content);
		    return context.M;
		}

		/// <summary>
		/// Full-row converting reader. When context.H.A is set, the row first goes through
		/// ImGearRasterProcessing.L into context.J.A, which SetupLookup allocates. context.F.K then
		/// writes dib.Width pixels into context.M, which is returned for every row.
		/// </summary>
		public static ImGearArrayRef S(ImGearDIB dib, int row, FX context)
		{
		    ImGearArrayRef imGearArrayRef = dib.GetRaster(row);
		    if (context.H.A)
		    {
		        ImGearArrayRef lookupBuffer = context.J.A;
		        ImGearRasterProcessing.L(imGearArrayRef, lookupBuffer, dib.Width, dib.ChannelCount, context.I.A);
		        imGearArrayRef = lookupBuffer;
		    }
		    context.F.K(imGearArrayRef, context.M, dib.Width);
		    return context.M;
		}

		/// <summary>
		/// Cropped converting reader. WY rows go through QQ.V into context.N, and other rows are
		/// offset as in Q. context.F.K then writes width pixels into context.M.
		/// </summary>
		public static ImGearArrayRef T(ImGearDIB dib, int row, int start, int width, FX context)
		{
		    if (start == 0 && width == dib.Width)
		    {
		        return ACB.S(dib, row, context);
		    }
		    ImGearArrayRef raster = dib.GetRaster(row);
		    ImGearArrayRef source;
		    if (dib is WY)
		    {
		        QQ.V((int[])raster.Content, start, width, (int[])context.N.Content);
		        source = context.N;
		    }
		    else
		    {
		        source = raster;
		        source.Offset = source.Offset + start * dib.ChannelDepths.Length;
		    }
		    context.F.K(source, context.M, width);
		    return context.M;
		}

		/// <summary>
		/// Same as the five-argument form with flag set to false.
		/// </summary>
		public static FX U(ImGearPage page, ArrayList formats, ImGearSaveOptions saveOptions, bool prepareRows)
		{
		    return ACB.U(page, formats, saveOptions, prepareRows, false);
		}

		/// <summary>
		/// Builds options from saveOptions with the given list. Setting D to true means that, when
		/// a color profile matches, the converting path with profile conversion is forced, and
		/// SetupPaletteAndProfile skips result.B.A.
		/// </summary>
		public static FX U(ImGearPage page, ArrayList formats, ImGearSaveOptions saveOptions, bool prepareRows, bool flag)
		{
		    FX.QBB options = new FX.QBB(saveOptions);
		    options.A = prepareRows;
		    options.C = formats;
		    options.D = true;
		    options.G = flag;
		    return ACB.U(page, options);
		}

		/// <summary>
		/// Order matters here. SetupLookup can clear result.D, so it runs before SetupChannelDepths
		/// and before the readers are chosen. SetupChannelDepths fills result.C, which
		/// SetupConverter and SetupConvertingReaders read, and SetupPaletteAndProfile reads the
		/// converter's palette.
		/// </summary>
		public static FX U(ImGearPage page, FX.QBB options)
		{
		    ACB.FilterByColorSpace(ref options);
		    // options.B is the conversion mode, and options.A is passed as N's trace flag.
		    FX result = ACB.N(page.DIB, options.C, options.B, options.A);
		    if (result == null)
		    {
		        return null;
		    }
		    result.D = (result.C == null &&
		            (result.A.Value == 0 ||
		             (result.A.Color == ImGearColorSpaceIDs.I && page.DIB.ColorSpace.Color == ImGearColorSpaceIDs.Gy) ||
		             (result.A.Color == ImGearColorSpaceIDs.Gy && page.DIB.ColorSpace.Color == ImGearColorSpaceIDs.I &&
		              GP.G(page.DIB.Palette))));
		    // A zero Value means no color space was chosen, so the page's own color space is used.
		    if (result.A.Value == 0)
		    {
		        result.A = page.DIB.ColorSpace;
		    }
		    result.E = page.DIB.Signed;
		    ACB.SetupLookup(result, page, options);
		    ACB.SetupChannelDepths(result, page);
		    // The readers and converter are set up only when options.A is true. The cast fails for
		    // pages that are not an ImGearRasterPage.
		    if (options.A)
		    {
		        ImGearRasterPage rasterPage = (ImGearRasterPage)page;
		        if (ACB.HasMatchingProfile(rasterPage))
		        {
		            // With a matching profile and options.D set, direct output is turned off so
		            // that the converter applies the profile.
		            result.D = (result.D && !options.D);
		        }
		        if (result.D)
		        {
		            ACB.SetupDirectReaders(result, rasterPage, options);
		        }
		        else
		        {
		            ACB.SetupConverter(result, rasterPage, options);
		            ACB.SetupConvertingReaders(result, rasterPage, options);
		        }
		        ACB.SetupPaletteAndProfile(result, rasterPage, options);
		    }
		    return result;
		}

		/// <summary>
		/// When options.E is non-zero, keeps only formats whose color-space Value equals it, and
		/// ref lets U see the replaced list. An empty list leaves N without candidates.
		/// </summary>
		private static void FilterByColorSpace(ref FX.QBB options)
		{
		    if (options.E == 0)
		    {
		        return;
		    }
		    ArrayList arrayList = new ArrayList();
		    for (int i = 0; i < options.C.Count; i++)
		    {
		        MX format = options.C[i] as MX;
		        if (format.B.Value == options.E)
		        {
		            arrayList.Add(format);
		        }
		    }
		    options.C = arrayList;
		}

		/// <summary>
		/// Builds a lookup from the page and result and combines it with VBB.E of result.H.
		/// Non-direct output first resets result.H to MX.A.
		/// </summary>
		private static void SetupLookup(FX result, ImGearPage page, FX.QBB options)
		{
		    VBB lookup = VBB.D(page, result);
		    if (!result.D)
		    {
		        result.H = MX.A;
		    }
		    lookup = VBB.F(lookup, VBB.E(result.H));
		    // When VBB.H(lookup, MX.A) is true, conversion is forced, the lookup is stored in
		    // result.H, result.I is built and result.E is cleared.
		    if (VBB.H(lookup, MX.A))
		    {
		        result.D = false;
		        result.H = lookup;
		        result.I = WBB.B(page, result);
		        result.E = false;
		    }
		    if (options.A)
		    {
		        if (VBB.H(lookup, MX.A))
		        {
		            // Row buffer used by S. Its width is the crop width options.F when positive,
		            // otherwise the page width.
		            result.J = XBB.B(lookup, page.DIB.ChannelDepths, 0 < options.F ? options.F : page.DIB.Width);
		        }
		    }
		}

		/// <summary>
		/// Depths are filled only when N left none: a clone of the page's depths for direct output,
		/// or CR.C's depths for the chosen color space otherwise.
		/// </summary>
		private static void SetupChannelDepths(FX result, ImGearPage page)
		{
		    if (result.C == null)
		    {
		        if (result.D)
		        {
		            result.C = (int[])page.DIB.ChannelDepths.Clone();
		            return;
		        }
		        result.C = CR.C(page.DIB.ColorSpace, page.DIB.ChannelDepths, result.A);
		    }
		}

		private static void SetupDirectReaders(FX result, ImGearRasterPage page, FX.QBB options)
		{
		    // A crop narrower than the page needs a reader that takes start and width. WY DIBs get
		    // copy buffers, and other DIBs use offset cropping.
		    if (0 < options.F)
		    {
		        if (options.F != page.DIB.Width)
		        {
		            if (page.DIB is WY)
		            {
		                // No full-row reader is set, so crops must go through result.L. result.N
		                // and result.M are both sized to the crop width.
		                result.K = null;
		                result.L = new OBB(ACB.R);
		                result.N = QQ.L(page.DIB.ChannelDepths, options.F);
		                result.M = QQ.L(page.DIB.ChannelDepths, options.F);
		                return;
		            }
		            result.K = null;
		            result.L = new OBB(ACB.Q);
		            return;
		        }
		    }
		    // Uncropped, or a crop equal to the page width: rows come straight from the DIB.
		    result.K = new NBB(ACB.P);
		    result.L = new OBB(ACB.Q);
		}

		/// <summary>
		/// Builds result.F with CR.D. With a matching profile, options.D set and profiles enabled,
		/// a profile-aware converter is tried first. A missing target profile falls back to the
		/// page's own profile with a warning. CANT_READ_PROFILE drops through to the plain
		/// converter below, and other errors propagate.
		/// </summary>
		private static void SetupConverter(FX result, ImGearPage page, FX.QBB options)
		{
		    ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
		    FR.DR settings = default(FR.DR);
		    settings.E = options.G;
		    if (ACB.HasMatchingProfile(page))
		    {
		        if (options.D)
		        {
		            if (ImGearColorProfileManager.EnableProfiles)
		            {
		                try
		                {
		                    // This is a copy, so the fallback call below uses settings without F
		                    // and C set.
		                    FR.DR profileSettings = settings;
		                    profileSettings.F = true;
		                    profileSettings.C = NU.A;
		                    result.F = CR.D(imGearRasterPage, result.A, result.C, CR.AR.A, profileSettings);
		                    ImGearColorProfile imGearColorProfile = ImGearColorProfileManager.E(result.A);
		                    if (imGearColorProfile == null)
		                    {
		                        ImGearWarning.D(ImGearErrorCodes.PROFILE_CONVERSION_FAILED, QDB.B(52125));
		                        imGearColorProfile = imGearRasterPage.ColorProfile;
		                    }
		                    result.F.Q = OU.BB(result.F.N, imGearRasterPage.ColorProfile, imGearColorProfile,
		                        ImGearColorProfileManager.RenderingIntent);
		                    return;
		                }
		                catch (ImGearException ex)
		                {
		                    if (ex.ErrorCode != ImGearErrorCodes.CANT_READ_PROFILE)
		                    {
		                        throw;
		                    }
		                }
		            }
		        }
		    }
		    result.F = CR.D(imGearRasterPage, result.A, result.C, CR.AR.A, settings);
		}

		/// <summary>
		/// The converting readers S and T write into result.M, which is sized from the output
		/// depths at the crop or page width.
		/// </summary>
		private static void SetupConvertingReaders(FX result, ImGearPage page, FX.QBB options)
		{
		    int width = 0 < options.F ? options.F : page.DIB.Width;
		    result.K = new NBB(ACB.S);
		    result.L = new OBB(ACB.T);
		    result.M = QQ.L(result.C, width);
		    if (page.DIB is WY)
		    {
		        // A crop on a WY DIB also needs a copy buffer for the source span.
		        if (width != page.DIB.Width)
		        {
		            result.N = QQ.L(page.DIB.ChannelDepths, width);
		        }
		    }
		}

		/// <summary>
		/// True only for a raster page that has a profile whose color space equals its DIB's color.
		/// </summary>
		private static bool HasMatchingProfile(ImGearPage page)
		{
		    if (page is ImGearRasterPage)
		    {
		        ImGearRasterPage imGearRasterPage = (ImGearRasterPage)page;
		        if (imGearRasterPage.ColorProfile != null)
		        {
		            return imGearRasterPage.DIB.ColorSpace.Color == imGearRasterPage.ColorProfile.ColorSpace;
		        }
		        return false;
		    }
		    else
		    {
		        return false;
		    }
		}

		/// <summary>
		/// Direct Gy output takes the page's palette when the page is I, or GP.J's palette for the
		/// output depth otherwise. Converted output takes the converter's O as its palette.
		/// </summary>
		private static void SetupPaletteAndProfile(FX result, ImGearRasterPage page, FX.QBB options)
		{
		    if (result.D)
		    {
		        if (ImGearColorSpaceIDs.Gy == result.A.Color)
		        {
		            int depth = result.C[0];
		            result.B.B = ((ImGearColorSpaceIDs.I == page.DIB.ColorSpace.Color)
		                ? page.DIB.Palette
		                : GP.J(depth));
		        }
		        // Direct indexed output keeps the page's own palette; a gray page has none, so it
		        // takes GP.J's for the depth.
		        else if (ImGearColorSpaceIDs.I == result.A.Color)
		        {
		            result.B.B = page.DIB.Palette ?? GP.J(result.C[0]);
		        }
		    }
		    else
		    {
		        result.B.B = (ImGearRGBQuad[])result.F.O;
		    }
		    // Skipped when options.D is set. Otherwise result.B.A gets the output color space's
		    // profile when converting between colors, and the page's profile in all other cases.
		    if (!options.D)
		    {
		        result.B.A = ((!result.D && (result.A.Color != page.DIB.ColorSpace.Color))
		            ? ImGearColorProfileManager.E(result.A)
		            : ImGearColorProfileManager.E(page));
		    }
		}

		/// <summary>
		/// Rank returned by MatchDepths and reassigned in N. Its numeric value is the quality N
		/// compares, with lower values preferred, and only A (0) passes DIRECT_MATCH.
		/// </summary>
		public enum ZBB
		{
			A,
			B,
			C,
			D,
			E,
			F,
			G,
			H
		}
	}
}
