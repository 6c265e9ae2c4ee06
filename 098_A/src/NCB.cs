namespace A
{
    /// <summary>
    /// Helpers for limiting regions of interest to an image.
    /// </summary>
    internal sealed class NCB
    {
        private NCB()
        {
        }

        /// <summary>
        /// Fix the ROI so it is at least limited to the coords of the image
        /// </summary>
        /// <param name="image">Image pixels to reference</param>
        /// <param name="roi">ROI to fix. Reference</param>
        public static void A(
            ImageGear.Core.ImGearDIB image,
            ref ImageGear.Core.ImGearRectangle roi)
        {
            ImageGear.Core.ImGearRectangle imageRect = image.K();

            // An empty or malformed ROI is replaced by the whole image; otherwise it is clipped to
            // the image in place.
            if (!roi.IsEmpty())
            {
                if (roi.IsWellFormed())
                {
                    roi.Intersect(imageRect);
                    return;
                }
            }

            roi.CopyFrom(imageRect);
        }

        /// <summary>
        /// Fix the ROI so it is at least limited to the coords of the image, for the specified mask.
        /// </summary>
        /// <param name="image">Image pixels to reference</param>
        /// <param name="roi">ROI to fix. Reference</param>
        /// <param name="mask">Mask size to reference</param>
        public static void A(
            ImageGear.Core.ImGearDIB image,
            ref ImageGear.Core.ImGearRectangle roi,
            EN mask)
        {
            // Set initial ROI if needed
            if (roi.IsEmpty() || !roi.IsWellFormed())
            {
                roi.CopyFrom(image.K());
            }

            // Limit the ROI according to the mask
            roi.Left = System.Math.Max(roi.Left, -mask.I);
            // Left and Top may go negative down to the mask values, while Right and Bottom are
            // pulled in by the mask sizes.
            roi.Top = System.Math.Max(roi.Top, -mask.K);
            roi.Right = System.Math.Min(roi.Right, image.Width - mask.I - mask.G);
            roi.Bottom = System.Math.Min(roi.Bottom, image.Height - mask.K - mask.H);
        }

        /// <summary>
        /// Copies non ROI rows from source to destination
        /// </summary>
        /// <param name="dbData">Destination</param>
        /// <param name="srcData">Source</param>
        /// <param name="roi">Region of pixels in dbData that have already been updated</param>
        public static void B(
            WY dbData,
            WY srcData,
            ImageGear.Core.ImGearRectangle roi)
        {
            // Rows Top..Bottom are left as they are, so Bottom is inclusive. Every other row of
            // dbData gets WN.P of the source row.
            for (int index = 0; index < roi.Top; ++index)
            {
                dbData.F[index] = WN.P(srcData.F[index]);
            }
            for (int index = roi.Bottom + 1; index < srcData.Height; ++index)
            {
                dbData.F[index] = WN.P(srcData.F[index]);
            }
        }

        /// <summary>
        /// Get the ROI, or the whole image rect if no ROI is given.
        /// </summary>
        /// <param name="image">Image source</param>
        /// <param name="roi">ROI source</param>
        /// <returns>Rectangle to use</returns>
        public static ImageGear.Core.ImGearRectangle C(
            ImageGear.Core.ImGearDIB image,
            ImageGear.Core.IImGearRectangle roi)
        {
            ImageGear.Core.ImGearRectangle rect = ImageGear.Core.ImGearRectangle.B;

            if (roi == null || roi.IsEmpty())
            {
                rect.Left = 0;
                rect.Top = 0;
                rect.Right = image.Width - 1;
                rect.Bottom = image.Height - 1;
            }
            else
            {
                // A caller's ROI is cast, not clipped. It must be an ImGearRectangle, or an
                // InvalidCastException follows, and it may extend past the image. The default uses
                // inclusive Right and Bottom.
                rect = (ImageGear.Core.ImGearRectangle)roi;
            }

            return (rect);
        }
    }
}
