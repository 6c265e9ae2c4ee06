/*
 * Scales each colour channel of an RGB image about a given center point by that channel's own
 * factor, working on the page in place. The constructor does all the work. It converts the page to
 * RGB if needed and copies the edge bands that scaling may disturb. It then scales each channel
 * whose factor is not 1 through ScaleQuadrants, writes the saved bands back, and converts back to
 * the starting colour space.
 */
using System;
using ImageGear.Core;
using ImageGear.Processing;
using ImageGear.FreqIP;

namespace A {
    internal class ChannelScaleCorrection
    {
        public ChannelScaleCorrection(ImGearRasterPage page, double[] scales, ImGearPoint center)
        {
            // border ends as the widest band, in pixels, that any channel's scaling can shift; it
            // stays 0 when every factor is 1 or below.
            int border = 0;
            int width = page.DIB.Width;
            int height = page.DIB.Height;
            /* Исходный цвет пространства,*/
            ImGearColorSpaceIDs colorSpace = page.DIB.ColorSpace.Value;
            if (colorSpace != ImGearColorSpaceIDs.RGB)
                ImGearRasterProcessing.ConvertColorSpace(page, new ImGearColorSpace(ImGearColorSpaceIDs.RGB));
            for (int channel = 0; channel < 3; channel++)
            {        
                // shrink is the fraction of the size lost when scaling by the factor. For scale
                // 1.02 it is about 0.0196, so a 1000 by 800 page gives 19.6 and 15.7, and border
                // becomes 19 after truncation. A factor below 1 gives a negative shrink and leaves
                // border unchanged.
                double shrink = 1.0 - (1.0 / scales[channel]);
                if (shrink * width > border)
                    border = (int)(shrink * width);
                if (shrink * height > border)
                    border = (int)(shrink * height);
            }
            // The four edge bands are copied before any channel is scaled, so they hold the
            // original pixels.
            ImGearRasterPage topStrip = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(0, 0), new ImGearPoint(width - 1, border)));
            ImGearRasterPage bottomStrip = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(0, height - 1 - border), new ImGearPoint(width - 1, height - 1)));
            ImGearRasterPage leftStrip = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(0, 0), new ImGearPoint(border, height - 1)));
            ImGearRasterPage rightStrip = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(width - 1 - border, 0), new ImGearPoint(width - 1, height - 1)));
            for (int channel = 0; channel < 3; channel++)
            {
                // A factor of exactly 1 leaves the channel untouched and skips the copy and
                // resize.
                if (scales[channel] != 1.0)
                {
                    // Each channel is scaled on its own single-channel copy and then written back
                    // into the same channel of page.
                    ImGearRasterPage channelPage = ImGearRasterProcessing.CreateChannelCopy(page, channel);
                    this.ScaleQuadrants(channelPage, center, scales[channel]);
                    ImGearRasterProcessing.UpdateChannelFrom(new ImGearChannelRef(page, channel), new ImGearChannelRef(channelPage));
                }
            }
            // After all channels are done, each saved band is merged back at the position it was
            // copied from.
            ImGearRasterProcessing.Merge(page, topStrip, 0, 0, ImGearMergeModes.DST_IN);
            ImGearRasterProcessing.Merge(page, leftStrip, 0, 0, ImGearMergeModes.DST_IN);
            ImGearRasterProcessing.Merge(page, rightStrip, width - 1 - border, 0, ImGearMergeModes.DST_IN);
            ImGearRasterProcessing.Merge(page, bottomStrip, 0, height - 1 - border, ImGearMergeModes.DST_IN);
            // Undoes the conversion made at the start, and only when one was made.
            if (colorSpace != ImGearColorSpaceIDs.RGB)
                ImGearRasterProcessing.ConvertColorSpace(page, new ImGearColorSpace(colorSpace));
        }

        /// <summary>
        /// Scales one channel page about center by splitting it into four quadrants that meet at
        /// center and flipping each so its center corner sits at the origin. Each quadrant is then
        /// resized with bicubic options, flipped back and merged in at its place. The flips make
        /// the growth run away from center in every quadrant.
        /// </summary>
        private void ScaleQuadrants(ImGearRasterPage page, ImGearPoint center, double scale)
        {
            ImGearRasterPage topLeft = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(0, 0), center));
            ImGearRasterPage topRight = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(page.DIB.Width - 1, 0), center));
            ImGearRasterPage bottomLeft = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(0, page.DIB.Height - 1), center));
            ImGearRasterPage bottomRight = page.DuplicateRect(new ImGearRectangle(new ImGearPoint(page.DIB.Width - 1, page.DIB.Height - 1), center));
            // Top-left needs both flips, bottom-left only a horizontal one and top-right only a
            // vertical one. Bottom-right needs none, since its top-left corner already is center.
            ImGearProcessing.Flip(topLeft, ImGearFlipModes.HORIZONTAL);
            ImGearProcessing.Flip(topLeft, ImGearFlipModes.VERTICAL);
            ImGearProcessing.Flip(bottomLeft, ImGearFlipModes.HORIZONTAL);
            ImGearProcessing.Flip(topRight, ImGearFlipModes.VERTICAL);
            // The same scale goes into both H and I.
            ImGearBicubicInterpolationOptions options = new ImGearBicubicInterpolationOptions();
            options.H = scale;
            options.I = scale;
            // With offset 0 each quadrant is resized to its own width and height, and the merges
            // land at the quadrant origins.
            int offset = 0;
            ImGearProcessing.Resize(topLeft, topLeft.DIB.Width - offset, topLeft.DIB.Height - offset, options);
            ImGearProcessing.Resize(topRight, topRight.DIB.Width - offset, topRight.DIB.Height - offset, options);
            ImGearProcessing.Resize(bottomLeft, bottomLeft.DIB.Width - offset, bottomLeft.DIB.Height - offset, options);
            ImGearProcessing.Resize(bottomRight, bottomRight.DIB.Width - offset, bottomRight.DIB.Height - offset, options);
            // Flips are their own inverses, so repeating the same flips restores each quadrant's
            // orientation.
            ImGearProcessing.Flip(topLeft, ImGearFlipModes.HORIZONTAL);
            ImGearProcessing.Flip(topLeft, ImGearFlipModes.VERTICAL);
            ImGearProcessing.Flip(bottomLeft, ImGearFlipModes.HORIZONTAL);
            ImGearProcessing.Flip(topRight, ImGearFlipModes.VERTICAL);
            ImGearRasterProcessing.Merge(page, topLeft, offset, offset, ImGearMergeModes.DST_IN);
            ImGearRasterProcessing.Merge(page, topRight, center.X, offset, ImGearMergeModes.DST_IN);
            ImGearRasterProcessing.Merge(page, bottomLeft, offset, center.Y, ImGearMergeModes.DST_IN);
            ImGearRasterProcessing.Merge(page, bottomRight, center.X, center.Y, ImGearMergeModes.DST_IN);
        }
    }
}
