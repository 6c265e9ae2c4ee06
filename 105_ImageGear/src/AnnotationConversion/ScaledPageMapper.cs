/*
 * Converts annotation coordinates between a logical space and device space for a zoomed, oriented
 * page. ToDevice multiplies by the zoom factor, applies the annotation-page orientation through
 * ConvertView and RotatePointsForward, then passes the points to the page display's
 * ConvertCoordinates. ToLogical runs the same three steps in reverse order with the opposite modes
 * and divides by the zoom. The single-point, rectangle and distance overloads wrap these array
 * conversions, and the rectangle and point ToDevice forms also subtract the scroll position stored
 * at construction. Orientation transforms use the width and height of the annotation page's mark
 * bounds, fetched again on every call.
 */
using System;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART;

namespace AnnotationConversion
{
    /// <summary>
    /// Maps coordinates between a zoomed, oriented page display and its drawing target.
    /// </summary>
    internal class ScaledPageMapper : UnitConverter
    {
        // This data member holds the ScrollableView for this coordinate system.
        private IImGearScrollableView m_pView;

        // This data member holds the PageDisplay for this coordinate system.
        private ImGearPageDisplay m_pPageDisplay;

        // This data member holds the AnnPage for this coordinate system.
        private ImGearARTPage m_pAnnPage;

        // This data member holds the scroll position when the coordinate system 
        //  was constructed.
        private ImGearPoint m_scrollPos;

        // This data member holds the page number of this coordinate system.
        private int m_page;

        // This data member holds the visual index of this coordinate system.
        private int m_index;

        // This data member holds the zoom factor of this coordinate system.
        private double m_dblZoomFactor = 1.0;

        /// <summary>
        /// Stores the view, page display and annotation page that every conversion reads; the
        /// scroll position is set here to a new default point and is not reassigned anywhere in
        /// this class.
        /// </summary>
        public ScaledPageMapper(
				   IImGearScrollableView pView, 
				   ImGearPageDisplay pPageDisplay,
				   ImGearARTPage pAnnPage,
				   IDrawTarget pDestIOP, 
				   int nPage, 
				   int nIndex, 
				   double dblZoomFactor
				   ) : 
                   base(pDestIOP)
        {
            m_pView        = pView;        
            m_pPageDisplay = pPageDisplay; 
            m_pAnnPage     = pAnnPage;     
            m_scrollPos    = new ImGearPoint();
            m_page         = nPage;        
            m_index        = nIndex;       
            // A zero or negative zoom is replaced by 1.0, so the divisions in ToLogical never
            // divide by zero or flip the sign of coordinates.
            if (dblZoomFactor <= 0.0)
                dblZoomFactor = 1.0;      
            m_dblZoomFactor = dblZoomFactor;
        }
        #region Methods
        /// <summary>
        /// Maps only the two opposite corners, so the result is the box spanned by those corners
        /// after scaling, orientation and the page display conversion.
        /// </summary>
        public override IImGearRectangle ToDevice(IImGearRectangle rectangle)
        {
            double temp;

            // convert_iop_to_dib
            ImGearPoint[] cPoints = new ImGearPoint[2];
            // Each scaled coordinate is clamped to the Int32 range because Convert.ToInt32 throws
            // OverflowException outside it; Convert.ToInt32 also rounds halves to even, so with
            // zoom 1.5 a Left of 3 gives 4.5 and becomes 4.
            temp = (double)rectangle.Left * m_dblZoomFactor;
            if (temp < Int32.MinValue)
                temp = Int32.MinValue;
            if (temp > Int32.MaxValue)
                temp = Int32.MaxValue;
            cPoints[0].X = Convert.ToInt32(temp);

            temp = (double)rectangle.Top * m_dblZoomFactor;
            if (temp < Int32.MinValue)
                temp = Int32.MinValue;
            if (temp > Int32.MaxValue)
                temp = Int32.MaxValue;
            cPoints[0].Y = Convert.ToInt32(temp);

            temp = (double)rectangle.Right * m_dblZoomFactor;
            if (temp < Int32.MinValue)
                temp = Int32.MinValue;
            if (temp > Int32.MaxValue)
                temp = Int32.MaxValue;
			cPoints[1].X = Convert.ToInt32(temp);

            temp = (double)rectangle.Bottom * m_dblZoomFactor;
            if (temp < Int32.MinValue)
                temp = Int32.MinValue;
            if (temp > Int32.MaxValue)
                temp = Int32.MaxValue;
            cPoints[1].Y = Convert.ToInt32(temp);

            // dib_to_page
            ConvertView(m_pPageDisplay.Page, m_pView, ImGearCoordConvModes.DEVICE_TO_IMAGE, cPoints);

			// page_to_dev_ScrollabelView
			m_pPageDisplay.ConvertCoordinates(
                m_pView,
                Host != null ? Host.GetGraphics() : null,
                ImGearCoordConvModes.DEVICE_TO_IMAGE,
                cPoints);
            // Orientation mapping can mirror or swap the corners, so the edges are rebuilt from
            // min and max; the +1 makes the size inclusive: corners (70,10) and (20,40) give left
            // 20, top 10, width 51, height 31.
            int left = System.Math.Min(cPoints[0].X, cPoints[1].X);
            int top = System.Math.Min(cPoints[0].Y, cPoints[1].Y);
            int right = System.Math.Max(cPoints[0].X, cPoints[1].X);
            int bottom = System.Math.Max(cPoints[0].Y, cPoints[1].Y);
            
            // The stored scroll position shifts only the origin; the width and height are
            // unaffected.
            ImGearRectangle result = new ImGearRectangle(
                left - m_scrollPos.X, 
                top - m_scrollPos.Y, 
                right - left + 1, 
                bottom - top + 1);

            return result;
        }

        /// <summary>
        /// Sends both corners through the array ToLogical and rebuilds an inclusive box; the
        /// variables named right and bottom hold spans plus one, not edge coordinates, and unlike
        /// ToDevice no scroll offset is applied.
        /// </summary>
        public override IImGearRectangle ToLogical(IImGearRectangle rectangle)
        {
            ImGearPoint[] cPoints = {new ImGearPoint(rectangle.Left, rectangle.Top), 
										 new ImGearPoint(rectangle.Right, rectangle.Bottom)};

            ToLogical(cPoints);
            int left = System.Math.Min(cPoints[0].X, cPoints[1].X);
            int top = System.Math.Min(cPoints[0].Y, cPoints[1].Y);
            int right = System.Math.Abs(cPoints[0].X-cPoints[1].X) + 1;
            int bottom = System.Math.Abs(cPoints[0].Y-cPoints[1].Y) + 1;

            ImGearRectangle result = new ImGearRectangle(left, top, right, bottom);

			return result;
		}

		/// <summary>
		/// Converts in place, so the caller's array holds the device values afterwards.
		/// </summary>
		public override void ToDevice(System.Array points)
		{
			// At zoom 1.0 the scaling step is skipped entirely; integer points are clamped and
			// rounded as in the rectangle overload, while double points are multiplied without
			// rounding or clamping. Arrays of any other element type are not scaled but are still
			// handed to the two conversions below.
			if (m_dblZoomFactor != 1.0)
			{
				if (points is ImGearPoint[])
				{
					ImGearPoint[] pts = points as ImGearPoint[];
					for (int i=0; i<pts.Length; i++) 
					{
						double temp = (double)pts[i].X * m_dblZoomFactor;
						if (temp < Int32.MinValue)
							temp = Int32.MinValue;
						if (temp > Int32.MaxValue)
							temp = Int32.MaxValue;
						pts[i].X = Convert.ToInt32(temp);

						temp = (double)pts[i].Y * m_dblZoomFactor;
						if (temp < Int32.MinValue)
							temp = Int32.MinValue;
						if (temp > Int32.MaxValue)
							temp = Int32.MaxValue;
						pts[i].Y = Convert.ToInt32(temp);
					}
				}
				else if (points is ImGearDoublePoint[])
				{
					ImGearDoublePoint[] pts = points as ImGearDoublePoint[];
					for (int i=0; i<pts.Length; i++) 
					{
						pts[i].X *= m_dblZoomFactor;
						pts[i].Y *= m_dblZoomFactor;
					}
				}
			}

            // dib_to_page
            ConvertView(m_pPageDisplay.Page, m_pView, ImGearCoordConvModes.DEVICE_TO_IMAGE, points);

            // page_to_dev_ScrollabelView
			m_pPageDisplay.ConvertCoordinates(
                m_pView,
                Host != null ? Host.GetGraphics() : null,
                ImGearCoordConvModes.DEVICE_TO_IMAGE,
                points);
		}

		/// <summary>
		/// Runs the steps of the array ToDevice in reverse order: the page display conversion
		/// first, then the orientation through ConvertView, then the zoom division, all in place on
		/// the caller's array.
		/// </summary>
		public override void ToLogical(System.Array points)
		{
			// dev_ScrollabelView_to_page
			m_pPageDisplay.ConvertCoordinates(
                m_pView,
                Host != null ? Host.GetGraphics() : null,
                ImGearCoordConvModes.IMAGE_TO_DEVICE,
                points);

			// page_to_dib
            ConvertView(m_pPageDisplay.Page, m_pView, ImGearCoordConvModes.IMAGE_TO_DEVICE, points);

			// Converting back to raw pixels implies adjusting according to the
			//  zoom factor (if any).
			if (m_dblZoomFactor != 1.0)
			{
				if (points is ImGearPoint[])
				{
					ImGearPoint[] pts = points as ImGearPoint[];
					for (int i=0; i<pts.Length; i++) 
					{
						// Dividing by a zoom below 1 enlarges values, so the same clamping guards
						// Convert.ToInt32: with zoom 0.5, 1,500,000,000 becomes 3,000,000,000 and
						// is clamped to Int32.MaxValue.
						double temp = (double)pts[i].X / m_dblZoomFactor;
						if (temp < Int32.MinValue)
							temp = Int32.MinValue;
						if (temp > Int32.MaxValue)
							temp = Int32.MaxValue;
                        pts[i].X = Convert.ToInt32(temp);

						temp = (double)pts[i].Y / m_dblZoomFactor;
						if (temp < Int32.MinValue)
							temp = Int32.MinValue;
						if (temp > Int32.MaxValue)
							temp = Int32.MaxValue;
                        pts[i].Y = Convert.ToInt32(temp);
                    }
                }
				else if (points is ImGearDoublePoint[])
				{
					ImGearDoublePoint[] pts = points as ImGearDoublePoint[];
					for (int i=0; i<pts.Length; i++) 
					{
						pts[i].X /= m_dblZoomFactor;
						pts[i].Y /= m_dblZoomFactor;
					}
				}
			}
		}

        /// <summary>
        /// Single-point form of the rectangle overload: scales and clamps, applies orientation and
        /// the page display conversion to a one-element array, then subtracts the scroll position.
        /// </summary>
        public override IImGearPoint ToDevice(IImGearPoint point)
        {
            double temp;

            // convert_iop_to_dib
            ImGearPoint[] cPoints = new ImGearPoint[1];            

            temp = (double)point.X * m_dblZoomFactor;
            if (temp < Int32.MinValue)
                temp = Int32.MinValue;
            if (temp > Int32.MaxValue)
                temp = Int32.MaxValue;
            cPoints[0].X = Convert.ToInt32(temp);

            temp = (double)point.Y * m_dblZoomFactor;
            if (temp < Int32.MinValue)
                temp = Int32.MinValue;
            if (temp > Int32.MaxValue)
                temp = Int32.MaxValue;
            cPoints[0].Y = Convert.ToInt32(temp);

            // dib_to_page
            ConvertView(m_pPageDisplay.Page, m_pView, ImGearCoordConvModes.DEVICE_TO_IMAGE, cPoints);

            // page_to_dev_ScrollabelView
            m_pPageDisplay.ConvertCoordinates(
                m_pView,
                Host != null ? Host.GetGraphics() : null,
                ImGearCoordConvModes.DEVICE_TO_IMAGE,
                cPoints);

            int x = cPoints[0].X - m_scrollPos.X;
            int y = cPoints[0].Y - m_scrollPos.Y;
            ImGearPoint result = new ImGearPoint(x, y);

            return result;
        }

        /// <summary>
        /// Wraps the point in a one-element array for the array ToLogical and returns that element;
        /// no scroll position is added back, unlike the subtraction in the point ToDevice.
        /// </summary>
        public override IImGearPoint ToLogical(IImGearPoint point)
        {
            ImGearPoint[] cPoints = {new ImGearPoint(point)};

            ToLogical(cPoints);
            return cPoints[0];
        }

		/// <summary>
		/// Converts a single distance, taking the zoom factor into account.
		/// </summary>
		/// <param name="dblSize">The distance to convert.</param>
		/// <returns>The converted distance, at least 1, or 0 for a negligible distance.</returns>
        public override double ToDevice(double dblSize)
        {
			// The sign is dropped first, and any distance under 0.0001 returns 0 without mapping.
			dblSize = Math.Abs(dblSize);
			if (dblSize < 0.0001)
				return 0.0;

            // The distance is measured as the span between mapped (0,0) and (s,s), taking the
            // larger of the two axis spans; a result below 1 is raised to 1, so a mapped span of
            // 0.6 on both axes is returned as 1.0.
            ImGearDoublePoint[] cSizes = {new ImGearDoublePoint(0.0,0.0), new ImGearDoublePoint(dblSize,dblSize)};
            ToDevice(cSizes);
            double horzSize = Math.Abs(cSizes[1].X - cSizes[0].X);
            double vertSize = Math.Abs(cSizes[1].Y - cSizes[0].Y);

            double result = Math.Max(Math.Max(horzSize,vertSize),1.0);
            return result;
        }
		
		/// <summary>
		/// Converts a single distance back, taking the zoom factor into account.
		/// </summary>
		/// <param name="dblSize">The distance to convert.</param>
		/// <returns>The converted distance, at least 1, or 0 for a negligible distance.</returns>
        public override double ToLogical(double dblSize)
        {
			dblSize = Math.Abs(dblSize);
			if (dblSize < 0.0001)
				return 0.0;

            ImGearDoublePoint[] cSizes = {new ImGearDoublePoint(0.0,0.0), new ImGearDoublePoint(dblSize,dblSize)};
            // Same span measurement in the logical direction, so the result is 0 only when the
            // input was below 0.0001 and otherwise at least 1.
            ToLogical(cSizes);
            double horzSize = Math.Abs(cSizes[1].X - cSizes[0].X);
            double vertSize = Math.Abs(cSizes[1].Y - cSizes[0].Y);

            double result = Math.Max(Math.Max(horzSize,vertSize),1.0);
            return result;
        }

		/// <summary>
		/// ConvertView orients only ImGearPoint arrays, so double points receive the zoom and the
		/// page display conversion but no orientation mapping.
		/// </summary>
		public override IImGearDoublePoint ToDevice(IImGearDoublePoint point)
		{
			ImGearDoublePoint[] cPoints = {new ImGearDoublePoint(point)};
			ToDevice(cPoints);
			return cPoints[0];
		}

		public override IImGearDoublePoint ToLogical(IImGearDoublePoint point)
		{
			ImGearDoublePoint[] cPoints = {new ImGearDoublePoint(point)};
			ToLogical(cPoints);
			return cPoints[0];
		}
		
		/// <summary>
        /// Scales a size according to the page resolution and the given resolution.
		/// </summary>
		/// <param name="dblAngle"></param>
		/// <returns></returns>
        public override float Adjust(float dblAngle, float dblSweep)
        {
            // This zoom-scaled value is replaced in both branches below. With DisablePPM set, the
            // input is scaled by SourceDpi/TargetDpi: 10 with SourceDpi 300 and TargetDpi 150
            // gives 20.
            float result = dblAngle * Convert.ToSingle(m_dblZoomFactor);
			if (ImGearART.DisablePPM == true)
				result = dblAngle * ((float)SourceDpi/(float)TargetDpi);
			else
			{
				// Otherwise the value is rescaled from TargetDpi to the page resolution, passed
				// through the distance ToDevice (so it is at least 1 unless under 0.0001), then
				// divided by dblSweep/SourceDpi when that ratio is non-zero; resolution 200, value
				// 15 and TargetDpi 100 give 30 before the mapping.
				int dNorm = GetResolution();
				result = (float) (dNorm * dblAngle / (float)TargetDpi);
				result = (float) (ToDevice((double)result));
				float denom = ((float) dblSweep / (float)SourceDpi);
				
				if (0.0 != denom)
					result /= denom;

                return result;
			}

            return result;
        }
		#region Methods

		/// <summary>
		/// Returns the DIB's J() value when it is positive, and falls back to SourceDpi when it is
		/// zero or negative or when the page display or its page is null.
		/// </summary>
		internal int GetResolution()
		{
			if (null != m_pPageDisplay)
			{
                if (null != m_pPageDisplay.Page)
				{
                    int dDPI = m_pPageDisplay.Page.DIB.J();
					if (dDPI > 0)
						return dDPI;

					return (int)SourceDpi;
				}

				return (int)SourceDpi;
			}

			return (int)SourceDpi; // The Page Display couldn't be referenced.
		}

        /// <summary>
        /// Converts coordinates between client and page coordinates for an ImageGearPage with specified orientation.
        /// </summary>
        /// <param name="page">ImageGearPage with specified orientation for which perform conversion.</param>
        /// <param name="view">ImageGearScrollableView to define device resources.</param>
        /// <param name="convModes">Conversion direction</param>
        /// <param name="points">Contains array of Points to convert.</param>
        protected override void ConvertView(ImGearPage page, IImGearScrollableView view, ImGearCoordConvModes convModes, System.Array points)
        {
            // Only integer point arrays are oriented; other element types and any other mode leave
            // the points unchanged. DEVICE_TO_IMAGE, which the ToDevice overloads pass, selects
            // the forward mapping, and IMAGE_TO_DEVICE, from ToLogical, selects the backward one.
            if (points is ImGearPoint[])
            {
                ImGearPoint[] p = (ImGearPoint[])points;
                switch (convModes)
                {
                    case ImGearCoordConvModes.DEVICE_TO_IMAGE:
						RotatePointsForward(page, view, convModes, p);
						break;

					case ImGearCoordConvModes.IMAGE_TO_DEVICE:
						RotatePointsBackward(page, view, convModes, p);
						break;
				}
			}
		}

		/// <summary>
		/// Mirrors or transposes each point in place within the annotation page's mark bounds,
		/// according to BaseOrientation.
		/// </summary>
		internal void RotatePointsForward(ImGearPage page, IImGearScrollableView view, ImGearCoordConvModes convModes, ImGearPoint[] points)
		{
            ImGearOrientationModes orient = this.BaseOrientation;
            ImGearRectangle rect = m_pAnnPage.GetMarkBounds(page, view);
            int width=rect.Width;
            int height=rect.Height;

            for (int i = 0; i < points.Length; ++i)
            {
                int x = points[i].X;
                int y = points[i].Y;

                switch (orient)
                {
                    case ImGearOrientationModes.TOP_LEFT:
                        // x, y unchanged;
                        break;

                    case ImGearOrientationModes.TOP_RIGHT:
                        // Mirror across the bounds: with width 100, x = 30 becomes 70.
                        x = width - x;
                        break;

                    case ImGearOrientationModes.BOTTOM_RIGHT:
                        x = width - x;
                        y = height - y;
                        break;

                    case ImGearOrientationModes.BOTTOM_LEFT:
                        y = height - y;
                        break;

                    // With width 100 and height 50, (10, 20) becomes (80, 40); the RIGHT_BOTTOM
                    // case in RotatePointsBackward maps it back to (10, 20).
                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        // Transpose
                        int n0 = width - y;
                        int n1 = -x + height;
                        x = n0;
                        y = n1;
                        break;

                    case ImGearOrientationModes.RIGHT_TOP:
                        // Transpose
                        int m0 = -y + width;
                        int m1 = x;
                        x = m0;
                        y = m1;
                        break;

                    case ImGearOrientationModes.LEFT_TOP:
                        // Transpose
                        int w0 = y;
                        int w1 = x;
                        x = w0;
                        y = w1;
                        break;

                    case ImGearOrientationModes.LEFT_BOTTOM:
                        // Transpose
                        int z0 = y;
                        int z1 = (-x + height);
                        x = z0;
                        y = z1;
                        break;

                    // An unrecognized orientation returns at the first point, before anything is
                    // written, so the whole array is left unchanged.
                    default:
                        return;
                }
                points[i].X = x;
                points[i].Y = y;
            }
        }

        /// <summary>
        /// Applies the inverse of each RotatePointsForward case, given the same mark bounds;
        /// TOP_RIGHT, BOTTOM_RIGHT, BOTTOM_LEFT and LEFT_TOP are their own inverses, so only the
        /// other three transposing cases differ from the forward code.
        /// </summary>
        private void RotatePointsBackward(ImGearPage page, IImGearScrollableView view, ImGearCoordConvModes convModes, ImGearPoint[] points)
        {
            ImGearOrientationModes orient = this.BaseOrientation;

            ImGearRectangle rect = m_pAnnPage.GetMarkBounds(page, view);
            int width=rect.Width;
            int height=rect.Height;

            for (int i = 0; i < points.Length; ++i)
            {
                int x = points[i].X;
                int y = points[i].Y;

                switch (orient)
                {
                    case ImGearOrientationModes.TOP_LEFT:
                        // x, y unchanged;
                        break;

                    case ImGearOrientationModes.TOP_RIGHT:
                        x = width - x;
                        break;

                    case ImGearOrientationModes.BOTTOM_RIGHT:
                        x = width - x;
                        y = height - y;
                        break;

                    case ImGearOrientationModes.BOTTOM_LEFT:
                        y = height - y;
                        break;

                    // Undoes forward RIGHT_TOP, which sends (x, y) to (width - y, x): with width
                    // 100, (10, 20) goes to (80, 10) and comes back here to (10, 20).
                    case ImGearOrientationModes.RIGHT_TOP:
                        // Transpose
                        int n0 = y;
                        int n1 = (-x + width);
                        x = n0;
                        y = n1;
                        break;

                    case ImGearOrientationModes.RIGHT_BOTTOM:
                        // Transpose
                        int m0 = -y + height;
                        int m1 = -x + width;
                        x = m0;
                        y = m1;
                        break;

                    case ImGearOrientationModes.LEFT_TOP:
                        // Transpose
                        int w0 = y;
                        int w1 = x;
                        x = w0;
                        y = w1;
                        break;

                    // Undoes forward LEFT_BOTTOM, which sends (x, y) to (y, height - x): with
                    // height 50, (10, 20) goes to (20, 40) and comes back here to (10, 20).
                    case ImGearOrientationModes.LEFT_BOTTOM:
                        // Transpose
                        int z0 = -y + height;
                        int z1 = x;
                        x = z0;
                        y = z1;   
                        break;

                    default:
                        return;
                }
                points[i].X = x;
                points[i].Y = y;
            }
        }


        /// <summary>
        /// Both rotate methods read this property on every call, so the orientation they apply
        /// follows the annotation page's current Orientation value.
        /// </summary>
        public override ImGearOrientationModes BaseOrientation
        {
            get
            {
                // Combine's result is assigned here, as in SourceOrientation;
                // base orientation therefore comes from the annotation page orientation.
                ImGearOrientation orient = new ImGearOrientation(ImGearOrientationModes.TOP_LEFT);

                if (null != m_pAnnPage)
                    orient = ImGearOrientation.Combine(orient, m_pAnnPage.Orientation);

                return orient.Value;
            }
        }

        /// <summary>
        /// Combines the annotation page orientation and then the page display orientation onto
        /// TOP_LEFT, skipping whichever owner is null.
        /// </summary>
        public override ImGearOrientationModes SourceOrientation
        {
            get
            {
                ImGearOrientation orient = new ImGearOrientation(ImGearOrientationModes.TOP_LEFT);

                if (null != m_pAnnPage)
                    orient = ImGearOrientation.Combine(orient, m_pAnnPage.Orientation);

                if (null != m_pPageDisplay)
                    orient = ImGearOrientation.Combine(orient, m_pPageDisplay.Orientation);

                return orient.Value;
            }
        }

		/// <summary>
		/// Returns the orientation of the ImageGearPage.
		/// </summary>
		public override ImGearOrientationModes TargetOrientation
        {
            // Falls back to TOP_LEFT when either the page display or its page is null.
            get
            {
                if (null != m_pPageDisplay)
                {
                    if (null != m_pPageDisplay.Page)
                        return m_pPageDisplay.Page.Orientation.Value; 
                }

                return ImGearOrientationModes.TOP_LEFT;
            }
        }
        #endregion
    }
        #endregion
}
