using System;

namespace ImageGear.Core
{
    /// <summary>A page of pixels: it holds a DIB of the given size, depths and colour space.</summary>
    [Serializable]
    public class ImGearRasterPage : ImGearPage
    {
        private ImGearDIB dib;
        private ImGearColorProfile colorProfile;
        private ImGearROI roi;
        private IImGearDICOMDisplaySettings dicomDisplaySettings;

        /// <summary>An empty page: a DIB of no pixels.</summary>
        public ImGearRasterPage()
            : this(0, 0, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new int[] { 8, 8, 8 }, true)
        {
        }

        public ImGearRasterPage(int width, int height, ImGearColorSpace colorSpace, int[] channelDepths, bool allocate)
            : this(ImGearDIB.M(width, height, colorSpace, channelDepths, allocate))
        {
        }

        public ImGearRasterPage(ImGearDIB dib)
        {
            this.dib = dib;
        }

        /// <summary>A page of the DIB with its region, metadata, orientation and profile; nulls keep the defaults.</summary>
        public ImGearRasterPage(ImGearDIB dib, ImGearROI roi, ImGearMetadataHead metadata, IImGearOrientation orientation, IImGearDICOMDisplaySettings displaySettings, ImGearColorProfile colorProfile)
            : this(dib)
        {
            this.roi = roi;
            if (metadata != null)
            {
                Metadata = metadata;
            }
            if (orientation != null)
            {
                Orientation = new ImGearOrientation(orientation.Value);
            }
            this.colorProfile = colorProfile;
            this.dicomDisplaySettings = displaySettings;
        }

        public override ImGearDIB DIB
        {
            get { return dib; }
        }

        /// <summary>The page's DIB, for the filters that fill a page with one they made.</summary>
        internal ImGearDIB YB
        {
            get { return dib; }
            set { dib = value; }
        }

        /// <summary>The display settings of a DICOM page; null for other pages.</summary>
        public IImGearDICOMDisplaySettings DICOMDisplaySettings
        {
            get { return dicomDisplaySettings; }
            set { dicomDisplaySettings = value; }
        }

        /// <summary>The lookup table the page is shown through: its DICOM display settings' summary LUT, or none.</summary>
        internal ImGearLUT InternalLUT
        {
            get { return dicomDisplaySettings == null ? null : dicomDisplaySettings.DisplaySummaryLUT; }
        }

        /// <summary>The region processing works on; null for the whole page.</summary>
        public ImGearROI ROI
        {
            get { return roi; }
            set { roi = value; }
        }

        /// <summary>The DIB processing made for the page, which takes the place of its DIB.</summary>
        public ImGearDIB ProcessingResult
        {
            get { return dib; }
            set { dib = value; }
        }

        /// <summary>
        /// Takes a DICOM page's display settings into its pixels: each sample through the display
        /// LUT (which is already turned round when the settings are inverted), at the LUT's output
        /// depth and signedness; the page then has no display settings. Other pages stay as they are.
        /// </summary>
        public void ApplyDICOMDisplaySettings()
        {
            if (dicomDisplaySettings == null || dicomDisplaySettings.DisplaySummaryLUT == null)
            {
                return;
            }
            ImGearLUT lut = dicomDisplaySettings.DisplaySummaryLUT;
            ImGearMultichannelLUT luts = new ImGearMultichannelLUT(dib.ChannelCount);
            for (int c = 0; c < dib.ChannelCount; c++)
            {
                luts[c] = lut;
            }
            ImageGear.Processing.ImGearRasterProcessing.TransformWithLUT(this, luts);
            dib.Signed = lut.OutputIsSigned;
            dicomDisplaySettings = null;
        }

        /// <summary>A new page holding a copy of the pixels of rectangle, clipped to the page.</summary>
        public ImGearRasterPage DuplicateRect(ImGearRectangle rectangle)
        {
            ImGearRectangle area = (ImGearRectangle)rectangle.Clone();
            area.Intersect(dib.K());
            if (area.IsEmpty())
            {
                return null;
            }
            ImGearDIB copy = ImGearDIB.M(area.Width, area.Height, (ImGearColorSpace)dib.ColorSpace.Clone(), dib.ChannelDepths, true);
            ImGearDIB.N(copy, dib);
            copy.UpdateAreaFrom(0, 0, area.Width - 1, area.Height - 1, dib.GetAreaCopy(area.Left, area.Top, area.Right, area.Bottom));
            return new ImGearRasterPage(copy);
        }

        /// <summary>
        /// Takes back the pixels of a page that DuplicateRect made from this page's region of
        /// interest, wherever the region covers them.
        /// </summary>
        public void ApplyChanges(ImGearRasterPage changed)
        {
            ImGearRectangle area = roi == null ? dib.K() : roi.BoundRectangle;
            area.Intersect(dib.K());
            for (int y = area.Top; y <= area.Bottom && y - area.Top < changed.DIB.Height; y++)
            {
                for (int x = area.Left; x <= area.Right && x - area.Left < changed.DIB.Width; x++)
                {
                    if (roi == null || roi.PointInRegion(x, y))
                    {
                        dib.UpdatePixelFrom(x, y, changed.DIB.GetPixelCopy(x - area.Left, y - area.Top));
                    }
                }
            }
        }

        public ImGearColorProfile ColorProfile
        {
            get { return colorProfile; }
            set { colorProfile = value; }
        }

        public override ImGearPage Clone()
        {
            ImGearRasterPage page = (ImGearRasterPage)base.Clone();
            page.dib = (ImGearDIB)dib.Clone();
            return page;
        }
    }
}
