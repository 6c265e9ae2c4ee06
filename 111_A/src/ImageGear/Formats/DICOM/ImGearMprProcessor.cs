/*
 * Builds multiplanar reconstructions from a stack of equally sized raster pages, treating page
 * width, height and count as the X, Y and Z extents of a volume. Each constructor collects the
 * pages, checks that they share size, colour space and first-channel depth, and then fills the
 * volume header from the first page. GetPlaneSize picks an orientation for the shared transform
 * from the view type and clips the requested line to the oriented extents. It then aligns the
 * transform to that line and derives the output size. GetPlane calls it first, inverts the
 * resulting transform and samples the nearest voxel for every output pixel, optionally refreshing
 * the DICOM display lookup table.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ImageGear.Core;
using ImageGear.Formats;
using A;

namespace ImageGear.Formats.DICOM
{
    public class ImGearMprProcessor
    {
        /// <summary>
        /// Pages in stack order; index 0 supplies the header sizes and the colour format of every
        /// generated plane.
        /// </summary>
        private readonly List<ImGearPage> m_pages;
        private readonly ImGearMprViewType m_orientation;
        /// <summary>
        /// Rebuilt only by UpdateHeader, which each constructor calls after validation has
        /// guaranteed at least two pages.
        /// </summary>
        private MprVolumeInfo m_header;
        /// <summary>
        /// Shared and mutable: every GetPlaneSize call reorients and realigns it, and GetPlane
        /// inverts whatever state the latest call left.
        /// </summary>
        private readonly MprVolumeTransform m_impl = new MprVolumeTransform();

        public ImGearMprProcessor(ImGearDocumentPageArray pages, ImGearMprViewType orientation)
        {
            if (pages == null)
                throw new ArgumentNullException("pages");

            m_orientation = orientation;

            ValidatePages(pages);

            m_pages = new List<ImGearPage>(pages.Count);
            foreach (ImGearPage page in pages)
                m_pages.Add(page);

            // Must follow validation, since UpdateHeader reads m_pages[0] without checking that
            // the list is non-empty.
            UpdateHeader();
        }

        public ImGearMprProcessor(IEnumerable<ImGearPage> pages, ImGearMprViewType orientation)
        {
            if (pages == null)
                throw new ArgumentNullException("pages");

            m_orientation = orientation;

            // The returned count only presizes the list; validation has already raised an error
            // for mismatched pages or fewer than two.
            int count = ValidatePagesCore(pages);

            m_pages = new List<ImGearPage>(count);
            m_pages.AddRange(pages);

            UpdateHeader();
        }

        public ImGearMprProcessor(IEnumerable<string> files, ImGearMprViewType orientation)
        {
            if (files == null)
                throw new ArgumentNullException(nameof(files));

            m_orientation = orientation;

            m_pages = new List<ImGearPage>();

            // Only page 0 of each file is read, and files for which LoadPage returns null are
            // dropped, so validation sees only pages that loaded.
            foreach (string path in files)
            {
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    ImGearPage page = ImGearFileFormats.LoadPage(fileStream, 0);
                    if (page != null)
                        m_pages.Add(page);
                }
            }

            ValidatePages(m_pages);

            UpdateHeader();
        }

        public ImGearRasterPage GetPlane(int x1, int y1, int x2, int y2, int startPageNumber, int endPageNumber, ImGearMprViewType viewType, bool rotateAxes, bool updateLUT)
        {
            // Runs first because it orients and aligns m_impl, and because the ref arguments come
            // back clipped to the image and to the page range.
            IImGearSize size = GetPlaneSize(ref x1, ref y1, ref x2, ref y2, ref startPageNumber, ref endPageNumber, viewType, rotateAxes);

            //width and height to generate...
            int sizeX = (rotateAxes ? size.cY : size.cX);
            // The pixel loop walks the unrotated size, while the result page is always created cX
            // wide and cY high. Rotated samples are written with x and y swapped.
            int sizeY = (rotateAxes ? size.cX : size.cY);

            ImGearPage paradigm = m_pages[0];
            ImGearRasterPage result = new ImGearRasterPage(
                (rotateAxes ? sizeY : sizeX),
                (rotateAxes ? sizeX : sizeY),
                paradigm.DIB.ColorSpace,
                paradigm.DIB.ChannelDepths,
                true);

            // The inverse maps an output pixel (x, y, 0) back into volume coordinates, so every
            // output pixel is looked up rather than pushed from the source.
            MprVolumeTransform plane = m_impl.CreateInverse();
            // When no LUT update is wanted the flag starts true, which skips the per-pixel
            // non-zero scan below.
            bool histo = !updateLUT;

            for (int y = 0; y < sizeY; ++y)
                for (int x = 0; x < sizeX; ++x)
                {
                    //calculate the point that belongs here.
                    double destX;
                    double destY;
                    double destZ;
                    plane.TransformPoint(x, y, 0, out destX, out destY, out destZ);
                    // Nearest-neighbour sampling; Math.Round uses banker's rounding, so 2.5
                    // becomes 2 and 3.5 becomes 4.
                    destX = Math.Round(destX);
                    destY = Math.Round(destY);
                    destZ = Math.Round(destZ);

                    //check to make sure the slice pt is in bounds....
                    if (destZ < 0 || destZ >= m_header.ZSize)
                        continue;
                    // Samples outside the volume on any axis are skipped, leaving that output
                    // pixel as the new page held it.
                    if (destX < 0 || destX >= m_header.XSize)
                        continue;
                    if (destY < 0 || destY >= m_header.YSize)
                        continue;

                    //copy the pixel from the page here...
                    ImGearPixel pixelValue =
                        m_pages[startPageNumber + (int)(destZ)].DIB.GetPixelCopy((int)destX, (int)destY);
                    // The source page is offset by startPageNumber, so destZ counts from the first
                    // page of the requested range.
                    result.DIB.UpdatePixelFrom((rotateAxes ? y : x), (rotateAxes ? x : y), pixelValue);
                    if (!histo)
                    {
                        //see if this pixel has any non-zero values.
                        for (int n = 0; n < pixelValue.ChannelCount; ++n)
                        {
                            // One non-zero channel anywhere is enough to enable the LUT update, so
                            // the scan stops at the first hit.
                            if (pixelValue[n] != 0)
                            {
                                histo = true;
                                break;
                            }
                        }
                    }
                }

            if (updateLUT)
            {
                //if the whole thing is blank we can't do histogram stuff, so
                //skip this
                if (histo)
                    UpdateDisplaySummaryLUT(result);
            }

            return (result);
        }

        /// <summary>
        /// A page range of 0 to 0 is expanded by GetPlaneSize to the full depth, because an end
        /// page of zero or less is replaced with sizeY.
        /// </summary>
        public ImGearRasterPage GetPlane(int x1, int y1, int x2, int y2, ImGearMprViewType viewType, bool rotateAxes, bool updateLUT)
        {
            int startPage = 0;
            int endPage = 0;
            return (GetPlane(x1, y1, x2, y2, startPage, endPage, viewType, rotateAxes, updateLUT));
        }

        public IImGearSize GetPlaneSize(ref int x1, ref int y1, ref int x2, ref int y2, ref int startPageNumber, ref int endPageNumber, ImGearMprViewType viewType, bool rotateAxes)
        {
            // Unknown view types fall back to the axial orientation.
            switch (viewType)
            {
                case ImGearMprViewType.Axial:
                    m_impl.OrientToView(m_header);
                    break;
                case ImGearMprViewType.Coronal:
                    m_impl.OrientFrontUp(m_header);
                    break;
                case ImGearMprViewType.Sagittal:
                    m_impl.OrientSideways(m_header);
                    break;
                default:
                    m_impl.OrientToView(m_header);
                    break;
            }

            double resultingPageSizeX, resultingPageSizeY, resultingPageSizeZ;
            m_impl.GetExtents(m_header, out resultingPageSizeX, out resultingPageSizeY, out resultingPageSizeZ);
            int width = (int)Math.Round(resultingPageSizeX);
            int height = (int)Math.Round(resultingPageSizeY);

            //let's have them be integers, we'll fix the points that are
            //out of bounds...
            GetPlaneValidatePts(ref x1, ref y1, ref x2, ref y2, width, height);

            m_impl.AlignToLine(x1, y1, x2, y2, m_header);

            double[] pageDims = m_impl.GetBounds(m_header);

            // Width is the clipped line's length capped by pageDims[1]. For example, (0,0) to
            // (30,40) gives 50 when pageDims[1] is 256.
            double sizeX = Math.Round(Math.Min(pageDims[1], Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1))));
            double sizeY = Math.Round(pageDims[3]);

            // Clamps the page range in place so the caller sees the values actually used.
            if (startPageNumber < 0)
                startPageNumber = 0;
            //we cap the size as well...
            if (endPageNumber <= 0 || endPageNumber > sizeY)
                endPageNumber = (int)Math.Round(sizeY);

            return (ImGearSize)new ImGearSize
            {
                // With start 0, end 0, sizeY 120 and sizeX 50, end becomes 120; unrotated the size
                // is 50 by 120, rotated 120 by 50.
                cX = (int)Math.Round(rotateAxes ? endPageNumber - startPageNumber : sizeX),
                cY = (int)Math.Round(rotateAxes ? sizeX : endPageNumber - startPageNumber)
            };
        }

        public IImGearSize GetPlaneSize(ref int x1, ref int y1, ref int x2, ref int y2, ImGearMprViewType viewType, bool rotateAxes)
        {
            int startPage = 0;
            // Starts from the full page count; GetPlaneSize lowers it if it exceeds the oriented
            // depth.
            int endPage = m_header.ZSize;
            return (GetPlaneSize(ref x1, ref y1, ref x2, ref y2, ref startPage, ref endPage, viewType, rotateAxes));
        }

        /// <summary>
        /// Copies the array into a list and checks it; mismatches are reported through
        /// ImGearException.ThrowError rather than a return value.
        /// </summary>
        public static void ValidatePages(ImGearDocumentPageArray pages)
        {
            if (pages == null)
                throw new ArgumentNullException("pages");

            List<ImGearPage> pageList = new List<ImGearPage>(pages.Count);
            foreach (ImGearPage page in pages)
                pageList.Add(page);

            int count = ValidatePagesCore(pageList);
        }

        public static void ValidatePages(IEnumerable<ImGearPage> pages)
        {
            if (pages == null)
                throw new ArgumentNullException("pages");

            ValidatePagesCore(pages);
        }

        private static void GetPlaneValidatePts(ref int x1, ref int y1, ref int x2, ref int y2, int width, int height)
        {
            //OK, these should verify that the points are within range...
            //some in range, some not, none of the AND cases but we're not in a rush
            GetPlaneValidatePtsStd(ref x1, ref y1, ref x2, ref y2); //put them in a known order (increasing with X or decreasing with Y)
            // Bounding box of the ordered line, intersected below with the image rectangle to tell
            // whether any clipping is needed.
            ImGearRectangle first = new ImGearRectangle(Math.Min(x1, x2), Math.Min(y1, y2),
                Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            ImGearRectangle second = new ImGearRectangle(0, 0, width, height);
            ImGearRectangle inter = new ImGearRectangle(0, 0, width, height);

            inter.Intersect(first);

            // If intersecting leaves the box's size unchanged, the line lies inside the image and
            // the points stay as given.
            if ((inter.Width == first.Width) && (inter.Height == first.Height))
                return; //nothing to do. 

            // A box that becomes zero-wide or zero-high is replaced by the intersection's corners,
            // clamped to be non-negative.
            if ((inter.Width == 0) || (inter.Height == 0))
            {
                x1 = Math.Max(0, inter.Left);
                y1 = Math.Max(0, inter.Top);
                x2 = Math.Max(0, inter.Left + inter.Width);
                y2 = Math.Max(0, inter.Top + inter.Height);
                return;
            }

            // Otherwise the clipped line is rebuilt from endpoints strictly inside the image plus
            // crossings with each of the four edges.
            List<ImGearPoint> newPts = new List<ImGearPoint>(2);
            ImGearPoint p1 = new ImGearPoint(x1, y1);
            ImGearPoint p2 = new ImGearPoint(x2, y2);

            if (IsPointInRect(second, p1))
                newPts.Add(p1);
            if (IsPointInRect(second, p2))
                newPts.Add(p2);

            ImGearPoint pt;
            if (GetIntersectPoint(x1, y1, x2, y2, second.Left, second.Top, second.Right, second.Top, out pt))
                newPts.Add(pt);
            if (GetIntersectPoint(x1, y1, x2, y2, second.Left, second.Top, second.Left, second.Bottom, out pt))
                newPts.Add(pt);
            if (GetIntersectPoint(x1, y1, x2, y2, second.Left, second.Bottom, second.Right, second.Bottom, out pt))
                newPts.Add(pt);
            if (GetIntersectPoint(x1, y1, x2, y2, second.Right, second.Top, second.Right, second.Bottom, out pt))
                newPts.Add(pt);

            // Anything other than exactly two candidate points collapses the line to (0,0)-(0,0).
            if (newPts.Count != 2)
            {
                x1 = y1 = x2 = y2 = 0;
                return;
            }

            x1 = newPts[0].X;
            y1 = newPts[0].Y;
            x2 = newPts[1].X;
            y2 = newPts[1].Y;

            // The candidates arrive in discovery order, so they are ordered again by increasing X.
            GetPlaneValidatePtsStd(ref x1, ref y1, ref x2, ref y2);
        }

        static void GetPlaneValidatePtsStd(ref int x1, ref int y1, ref int x2, ref int y2)
        {
            int temp;

            // Swaps whole points so x1 <= x2; a vertical line is instead ordered by increasing Y.
            if (x1 > x2)
            {
                temp = x1;
                x1 = x2;
                x2 = temp;

                temp = y1;
                y1 = y2;
                y2 = temp;
            }
            else if (x1 == x2)
            {
                if (y1 > y2)
                {
                    //swap y
                    temp = y1;
                    y1 = y2;
                    y2 = temp;
                }
            }
        }

        static bool IsPointInRect(ImGearRectangle rect, IImGearPoint pt)
        {
            // Strict comparisons exclude points lying on an edge, so those points are found by the
            // edge crossing tests instead.
            if (pt.X > rect.Left && pt.X < rect.Right && pt.Y > rect.Top && pt.Y < rect.Bottom)
                return (true);

            return (false);
        }

        static bool GetIntersectPoint(int p1x, int p1y, int p2x, int p2y, int p3x, int p3y, int p4x, int p4y, out ImGearPoint p)
        {
            // Parametric segment intersection. For (0,0)-(10,10) against (0,5)-(10,5): denom is
            // -100, both numerators are -50, so ua = ub = 0.5 and the point is (5,5).
            double denom = ((p4y - p3y) * (p2x - p1x)) - ((p4x - p3x) * (p2y - p1y));
            double numera = ((p4x - p3x) * (p1y - p3y)) - ((p4y - p3y) * (p1x - p3x));
            double numerb = ((p2x - p1x) * (p1y - p3y)) - ((p2y - p1y) * (p1x - p3x));
            p = default(ImGearPoint);
            // Zero denom means parallel or collinear segments, which count as no crossing.
            if (denom == 0.0)
                return (false);

            double ua = numera / denom;
            double ub = numerb / denom;

            // Both parameters must lie in 0..1 so that the crossing falls within both segments;
            // the cast truncates toward zero.
            if (ua >= 0.0 && ua <= 1.0 && ub >= 0.0 && ub <= 1.0)
            {
                p.X = (int)(p1x + (ua * (p2x - p1x)));
                p.Y = (int)(p1y + (ua * (p2y - p1y)));
                return (true);
            }

            return (false);
        }

        private static void UpdateDisplaySummaryLUT(ImGearRasterPage destImage)
        {
            // Creates display settings when the page has none, so that the automatic VOI transform
            // and the summary LUT have somewhere to be stored.
            if (destImage.DICOMDisplaySettings == null)
                destImage.DICOMDisplaySettings = new ImGearDICOMDisplaySettings();

            ImGearDICOMDisplaySettings displaySettings = destImage.DICOMDisplaySettings as ImGearDICOMDisplaySettings;

            // The VOI transform is set from the generated page before the summary LUT is rebuilt
            // from its DIB.
            displaySettings.SetAutoVOITransform(destImage);

            displaySettings.UpdateDisplaySummaryLUT(destImage.DIB);
        }

        //checks all of the pages to make sure they have the same geometry...
        private static int ValidatePagesCore(IEnumerable<ImGearPage> pages)
        {
            int m_TotalGearPixelWidth = 0, m_TotalGearPixelHeight = 0;
            ImGearColorSpaceIDs m_coloring = default(ImGearColorSpaceIDs);
            int bits = 0;

            int numPages = 0;
            ImGearPage paradigm = null;
            // The first page sets the reference width, height, colour space and first-channel
            // depth; only those are compared for later pages.
            foreach (ImGearPage page in pages)
            {
                ++numPages;
                if (paradigm == null)
                {
                    paradigm = page;
                    m_TotalGearPixelWidth = paradigm.DIB.Width;
                    m_TotalGearPixelHeight = paradigm.DIB.Height;
                    ImGearColorSpace cspace = paradigm.DIB.ColorSpace;
                    m_coloring = cspace.Value;
                    bits = paradigm.DIB.ChannelDepths[0];
                }
                else
                {
                    //pages must be all of the same width and height
                    if ((page.DIB.Width != m_TotalGearPixelWidth) ||
                       (page.DIB.Height != m_TotalGearPixelHeight))
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_SIZE_OUT_OF_RANGE, "ImGearMprProcessor:: All pages must be the same size");
                    }

                    //color spaces, bits per channel also must be met
                    if (page.DIB.ColorSpace.Value != m_coloring)
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_UNSUPPORTED, "ImGearMprProcessor::UpdateHeader() Images not of common coloring");

                    if (page.DIB.ChannelDepths[0] != bits)
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_UNSUPPORTED, "ImGearMprProcessor::UpdateHeader() Images not of common bits per channel");
                }
            }

            // At least two pages are required, so callers can rely on a non-empty list afterwards.
            if (numPages < 2)
                ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_INSUFFICIENT_DATA, "ImGearMprProcessor::UpdateHeader() Insufficient data");

            return (numPages);
        }

        /// <summary>
        /// Builds the volume from page dimensions with unit resolution on every axis, so positions
        /// are measured in pixels and pages.
        /// </summary>
        private void UpdateHeader()
        {
            m_header = new MprVolumeInfo();

            // The stack is taken in list order, never reversed.
            m_header.StackIsReversed = false;
            m_header.Orientation = m_orientation;
            m_header.XSize = m_pages[0].DIB.Width;
            m_header.YSize = m_pages[0].DIB.Height;
            m_header.ZSize = m_pages.Count;

            m_header.XResolution = 1.0;
            m_header.YResolution = 1.0;
            m_header.ZResolution = 1.0;
        }
    }
}
