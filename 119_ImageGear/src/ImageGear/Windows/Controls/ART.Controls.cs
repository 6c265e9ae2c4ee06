/*
 * Provides annotation mark controllers for rectangle, text and poly-ruler marks, plus a
 * cardinal-spline helper that draws a smooth WPF Path. For each controller, CreateInProgressMark
 * returns a fresh mark. DrawInProgressMark then reshapes that same mark from the points collected
 * so far, and UpdateBounds, Resize and ManageCursor handle later edits through handles. The
 * rectangle and text controllers share the same pattern: copy the new bounds onto the mark, then
 * normalize negative width or height. CardinalSpline turns a point list into cubic Bezier control
 * points, and GetSpline wraps them in a stroked Path.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ImageGear.Core;
using System;
using System.Windows.Shapes;


namespace ImageGear.Windows.Controls
{
	
	
	#region Rectangle controllers
	
 /// <summary>
 /// Controller for ImGearARTRectangle marks; every method here casts the incoming mark to that
 /// type.
 /// </summary>
 internal class RectangleMarkController : ImGearAnnotatorRectangleController { public RectangleMarkController()
		{ }
	 
		/// <summary>
		/// Copies the edited rectangle onto the mark field by field, then normalizes it so a drag
		/// past the opposite edge does not leave a negative size.
		/// </summary>
		public override void UpdateBounds(
		    ImageGear.ART.ImGearARTMark mark, 
            IImGearRectangle rect)
		{
            ImageGear.ART.ImGearARTRectangle rectMark = mark as ImageGear.ART.ImGearARTRectangle; 
      
            // Each property is written only when it differs from the requested value, so unchanged
            // coordinates are left untouched.
            if(rectMark.X != rect.Left) 
                rectMark.X = rect.Left; 
      
            if(rectMark.Y != rect.Top) 
                rectMark.Y = rect.Top; 

            if(rectMark.Width != rect.Width) 
                rectMark.Width = rect.Width; 

            if(rectMark.Height != rect.Height) 
                rectMark.Height = rect.Height; 

            // Must run after all four fields are assigned, because it reads the combined Bounds of
            // the mark.
            ValidateMarkPropCoord(
                rectMark); 
		}
		/// <summary>
		/// Normalizes a mark whose bounds have a negative width or height by swapping the opposite
		/// edges, then writes Left, Top, Width and Height back onto the rectangle.
		/// </summary>
		private void ValidateMarkPropCoord(ImageGear.ART.ImGearARTMark mark) 
        { 
            ImGearRectangle markBounds = mark.Bounds; 
            // A negative width means the right edge lies left of the left edge, so the two are
            // exchanged.
            if (markBounds.Width < 0) 
            { 
                int temp = markBounds.Right; 
                markBounds.Right = markBounds.Left; 
                markBounds.Left = temp; 
            } 

            // The same correction applied vertically by exchanging Top and Bottom.
            if (markBounds.Height < 0) 
            { 
                int temp = markBounds.Top; 
                markBounds.Top = markBounds.Bottom; 
                markBounds.Bottom = temp; 
            } 

            // Writes the normalized edges back through X, Y, Width and Height, which is what
            // actually changes the mark.
            ImageGear.ART.ImGearARTRectangle rectangle = (ImageGear.ART.ImGearARTRectangle)mark; 
            rectangle.X = markBounds.Left; 
            rectangle.Y = markBounds.Top; 
            rectangle.Width = markBounds.Width; 
            rectangle.Height = markBounds.Height; 
        }

		public override IImGearMarkEditorWindow GetPropertiesWindow()
		{
			return new global::A.NEF();
		}
 
	 	/// <summary>
	 	/// Starts a drag-to-create with the view's default rectangle; DrawInProgressMark then sizes
	 	/// it.
	 	/// </summary>
	 	public override ImageGear.ART.ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
		{
			return View.CreateDefaultRectangle();
		}
 
		/// <summary>
		/// Sets the rectangle from the first two collected points, whichever corner each is. For
		/// example, points (10,20) and (4,25) give X 4, Y 20, Width 7, Height 6.
		/// </summary>
		public override ImageGear.ART.ImGearARTMark DrawInProgressMark(
			ART.ImGearARTMark mark,
			IEnumerable<ImGearPoint> points,
			ImageGear.ART.ImGearARTPresentationState presentationState,
			ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData)
		{
			// Only indexes 0 and 1 are read, so at least two points are required; the +1 below
			// makes both endpoints count as covered pixels.
			ImGearPoint[] arrayPoints = CreatePointsArray(points);

			((ART.ImGearARTRectangle)mark).X = Math.Min(arrayPoints[0].X, arrayPoints[1].X);
			((ART.ImGearARTRectangle)mark).Y = Math.Min(arrayPoints[0].Y, arrayPoints[1].Y);
			((ART.ImGearARTRectangle)mark).Width = Math.Abs(arrayPoints[1].X - arrayPoints[0].X) + 1;
			((ART.ImGearARTRectangle)mark).Height = Math.Abs(arrayPoints[1].Y - arrayPoints[0].Y) + 1;

			return mark;   
		}
    }
	#endregion
	
	
	#region Text controllers
	
 /// <summary>
 /// Controller for ImGearARTText marks: bounds handling like the rectangle controller, plus an
 /// optional callout point that can be dragged on its own.
 /// </summary>
 internal class TextMarkController : ImGearAnnotatorRectangleController { public TextMarkController ()
			{}
	 
		/// <summary>
		/// Assigns all four bounds unconditionally, then normalizes negative width or height.
		/// </summary>
		public override void UpdateBounds(
		    ImageGear.ART.ImGearARTMark mark, 
            IImGearRectangle rect)
		{
            ImageGear.ART.ImGearARTText textMark = mark as ImageGear.ART.ImGearARTText;
            textMark.X = rect.Left;
            textMark.Y = rect.Top;
            textMark.Width = rect.Width;
            textMark.Height = rect.Height;

            ValidateMarkPropCoord(textMark);
		}

        /// <summary>
        /// Same edge-swapping normalization as the rectangle controller, written back onto a text
        /// mark.
        /// </summary>
        private void ValidateMarkPropCoord(ImageGear.ART.ImGearARTMark mark) 
        { 
            ImGearRectangle markBounds = mark.Bounds; 
            if (markBounds.Width < 0) 
            { 
                int temp = markBounds.Right; 
                markBounds.Right = markBounds.Left; 
                markBounds.Left = temp; 
            } 

            if (markBounds.Height < 0) 
            { 
                int temp = markBounds.Top; 
                markBounds.Top = markBounds.Bottom; 
                markBounds.Bottom = temp; 
            } 

            ImageGear.ART.ImGearARTText textMark = (ImageGear.ART.ImGearARTText)mark; 
            textMark.X = markBounds.Left; 
            textMark.Y = markBounds.Top; 
            textMark.Width = markBounds.Width; 
            textMark.Height = markBounds.Height; 
        }

        /// <summary>
        /// Dispatches on the handle being dragged. PointId -1 means the bounding box; any other id
        /// means the callout.
        /// </summary>
        public override void Resize(ART.ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
			ART.ImGearARTText textMark = mark as ART.ImGearARTText;
            // If we are handling the bounding rectangle. ID -1 see MarkPointIDs constants
            if (markControllerData.PointId == -1)
            {
                // let the base class handle the resize of the mark bounds.
                ImGearRectangle origRect = mark.Bounds;
                // GenerateRectangle from the base controller computes the new box from the drag
                // point and the original bounds; UpdateBounds then applies and normalizes it.
                ImGearRectangle rect = GenerateRectangle(point, origRect, markControllerData);
                UpdateBounds(mark, rect);
            }
            else
            {
				// The callout was moved
				if (textMark.Callout != null)
				{
					// Adjust the position of callout.
					textMark.Callout.X = point.X - textMark.X;
					// Callout coordinates are stored relative to the mark origin. For example,
					// dropping at (150,80) on a mark at (100,50) stores the callout as (50,30).
					textMark.Callout.Y = point.Y - textMark.Y;
				}
			}
        }


		public override IImGearMarkEditorWindow GetPropertiesWindow()
		{
			return new global::A.NEF();
		}

		/// <summary>
		/// Runs the base cursor logic first, then tests the callout point; because the callout test
		/// runs last, it overrides whatever handle the base chose.
		/// </summary>
		public override void ManageCursor(ART.ImGearARTMark mark, ImGearDoublePoint mousePoint, ImGearAnnotatorMarkControllerData markControllerData)
		{
			ART.ImGearARTText textMark = mark as ART.ImGearARTText;

			base.ManageCursor (mark, mousePoint, markControllerData);

			// check for callout points
			if (textMark.Callout != null)
			{
				// The callout's stored offset is added to the mark origin to get the absolute
				// point that is compared with the mouse position.
				ImGearPoint[] rectPoints = new ImGearPoint[1];
				rectPoints[0] = new ImGearPoint(textMark.X + textMark.Callout.X, textMark.Y + textMark.Callout.Y);

				if (ImGearAnnotatorMarkController.UpdateCursor(rectPoints[0], mousePoint, markControllerData))
				{
					// Setting PointId to 0 tells Resize that the following drag moves the callout
					// rather than the bounds.
					markControllerData.PointId = 0; // Callout point ID. see MarkPointIDs constants
				}
			}
		}

		public override ImageGear.ART.ImGearARTMark CreateInProgressMark(ImGearAnnotatorCreateMarkData createMarkData)
		{
			return View.CreateDefaultText();
		}

		/// <summary>
		/// Sizes the text box from the first two collected points using the same min/abs+1 rule as
		/// the rectangle controller.
		/// </summary>
		public override ImageGear.ART.ImGearARTMark DrawInProgressMark(
			ART.ImGearARTMark mark,
			IEnumerable<ImGearPoint> points,
			ART.ImGearARTPresentationState presentationState,
			ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData)
		{
			ImGearPoint[] arrayPoints = CreatePointsArray(points);

			((ART.ImGearARTText)mark).X = Math.Min(arrayPoints[0].X, arrayPoints[1].X);
			((ART.ImGearARTText)mark).Y = Math.Min(arrayPoints[0].Y, arrayPoints[1].Y);
			((ART.ImGearARTText)mark).Width = Math.Abs(arrayPoints[1].X - arrayPoints[0].X) + 1;
			((ART.ImGearARTText)mark).Height = Math.Abs(arrayPoints[1].Y - arrayPoints[0].Y) + 1;

			return mark;   
		}
    }
	#endregion
	
	
	#region Poly controllers
	
  /// <summary>
  /// Controller for multi-point ruler marks created point by point and finished with a double
  /// click.
  /// </summary>
  internal class PolyRulerMarkController : ImGearAnnotatorPolyController { public PolyRulerMarkController ()
			{}
	 
		/// <summary>
		/// Moves only the vertex selected by PointId to the drag position; other vertices stay
		/// where they are.
		/// </summary>
		public override void Resize(ART.ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
			ART.ImGearARTPolyRuler polyRulerMark = mark as ART.ImGearARTPolyRuler;
			polyRulerMark.SetPoint(markControllerData.PointId, point);
        }

		public override IImGearMarkEditorWindow GetPropertiesWindow()
		{
			return new global::A.NEF();
		}

 
 
		/// <summary>
		/// Builds a new poly ruler whose measurement scale matches the page, then copies its
		/// styling from the view's default poly ruler.
		/// </summary>
		public override ImageGear.ART.ImGearARTMark CreateInProgressMark(ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData)
		{
			// Starts from the page's image resolution when a page is loaded. If both numerators
			// are still 0, it falls back to 300/1 per inch on both axes.
			ImageGear.Core.ImGearResolution markResolution = new ImageGear.Core.ImGearResolution();
			// Try to set resolution to the resolution of the image we are drawing on
			if (View.MF.Page != null)
			{
				markResolution = new ImGearResolution(View.MF.Page.DIB.ImageResolution.XNumerator, View.MF.Page.DIB.ImageResolution.XDenominator,
					                                   View.MF.Page.DIB.ImageResolution.YNumerator, View.MF.Page.DIB.ImageResolution.YDenominator, View.MF.Page.DIB.ImageResolution.Units);
			}
			// If for any reasons we still dont have the resolution use the default 300 DPI
			if (markResolution.XNumerator == 0 && markResolution.YNumerator == 0)
			{
				markResolution.XNumerator = 300;
				markResolution.YNumerator = 300;
				markResolution.XDenominator = markResolution.YDenominator = 1;
				markResolution.Units = ImageGear.Core.ImGearResolutionUnits.Inch;
			}

            // NO_ABS resolutions carry only an aspect ratio, so they are turned into inches with Y
            // fixed at 300 DPI and X scaled by the X/Y ratio.
            if (markResolution.Units == ImageGear.Core.ImGearResolutionUnits.NO_ABS)
            {
                // Example: X 2/1 and Y 1/1 give XNumerator 600000000 over 1000000, that is 600
                // horizontally against 300 vertically.
                markResolution.XNumerator = (int)(3.0E+8 * ((double)markResolution.XNumerator / markResolution.XDenominator) / ((double)markResolution.YNumerator / markResolution.YDenominator));
                markResolution.XDenominator = 1000000;
                markResolution.YNumerator = (int)(3.0E+8);
                markResolution.YDenominator = 1000000;
                markResolution.Units = ImageGear.Core.ImGearResolutionUnits.Inch;
            }

			// The default mark serves only as a template; its points and properties are copied
			// onto the mark actually returned.
			ImageGear.ART.ImGearARTPolyRuler markForProperties = View.CreateDefaultPolyRuler();

			// Copies the template's selection points into an array because the constructors below
			// take an array.
			System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint> collectionMarkPoints = ((ImageGear.ART.ImGearARTSelection)markForProperties).SelectionPoints;
			ImGearPoint[] pointsArrayMarkProperties = new ImGearPoint[collectionMarkPoints.Count];
			collectionMarkPoints.CopyTo(pointsArrayMarkProperties, 0);

			//if page aspect mode is real and the ART mark units are real,we don't need to handle the resolution.
			ImageGear.ART.ImGearARTPolyRuler oMark = null;

			// On a page whose aspect kind is Real, the ruler is measured in millimetres via fixed
			// aspect ratios, and the computed resolution is not used.
			if (View.MF != null && View.MF.ARTPage != null
				&& View.MF.ARTPage is ImageGear.ART.ImGearARTPage
				&& ((ART.ImGearARTPage) View.MF.ARTPage).AspectKind == ImageGear.ART.ImGearARTAspectKind.Real)
			{
				oMark = new ImageGear.ART.ImGearARTPolyRuler(pointsArrayMarkProperties,
															markForProperties.Color);
				oMark.AspectNumeratorX = ImageGear.ART.ImGearARTMeasurementUnit.Millimeter.AspectNumerator;
				oMark.AspectDenominatorX = ImageGear.ART.ImGearARTMeasurementUnit.Millimeter.AspectDenominator;
				oMark.AspectNumeratorY = ImageGear.ART.ImGearARTMeasurementUnit.Millimeter.AspectNumerator;
				oMark.AspectDenominatorY = ImageGear.ART.ImGearARTMeasurementUnit.Millimeter.AspectDenominator;
			}
			else
			{
				// Otherwise the resolution worked out above gives the ruler its scale.
				oMark = new ImageGear.ART.ImGearARTPolyRuler(pointsArrayMarkProperties,
					markForProperties.Color, (ImageGear.Core.IImGearResolution)markResolution);
			}


			// Carries the template's line, font, precision and display settings across so the new
			// ruler looks like the default one.
			oMark.EndLineLength = markForProperties.EndLineLength;
			oMark.FontDisablePPM = markForProperties.FontDisablePPM;
			oMark.FontName = markForProperties.FontName;
			oMark.FontSize = markForProperties.FontSize;
			oMark.FontStyleART = markForProperties.FontStyleART;
			oMark.Opacity = markForProperties.Opacity;
			oMark.Precision = markForProperties.Precision;
			oMark.StartLineLength = markForProperties.StartLineLength;
			oMark.Style = markForProperties.Style;
			oMark.UserData = markForProperties.UserData;
			oMark.Visible = markForProperties.Visible;
			oMark.Width = markForProperties.Width;

			return oMark;
		}

		/// <summary>
		/// Keeps the mark's vertices in step with the collected points while the user clicks.
		/// </summary>
		public override ImageGear.ART.ImGearARTMark DrawInProgressMark(
			ART.ImGearARTMark mark,
			IEnumerable<ImGearPoint> points,
			ART.ImGearARTPresentationState presentationState,
			ImageGear.Windows.Controls.ImGearAnnotatorCreateMarkData createMarkData)
		{
			ImGearPoint[] arrayPoints = CreatePointsArray(points);

			// If the input holds more points than the mark, the newest point is appended.
			// Otherwise the last two vertices are moved to the last two input points, so the
			// rubber-band segment follows the mouse.
			System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint> collection = ((ImageGear.ART.ImGearARTSelection)mark).SelectionPoints;

			// If we are handling the new point. 
			if (collection.Count < arrayPoints.Length)
			{
				// Only the final collected point is added; earlier points were added on earlier
				// calls.
				ImGearPoint[] tempPoints = new ImGearPoint[1];
				tempPoints[0] = new ImGearPoint(arrayPoints[arrayPoints.Length - 1].X, arrayPoints[arrayPoints.Length - 1].Y);
				((ART.ImGearARTPolyRuler)mark).AddPoint(tempPoints[0]);
			}
			else // Just need to move the selection.
			{
				((ART.ImGearARTPolyRuler)mark).SetPoint(
					(int)collection.Count - 2,
					new ImGearPoint(arrayPoints[arrayPoints.Length - 2].X, arrayPoints[arrayPoints.Length - 2].Y));
				((ART.ImGearARTPolyRuler)mark).SetPoint(
					(int)collection.Count - 1,
					new ImGearPoint(arrayPoints[arrayPoints.Length - 1].X, arrayPoints[arrayPoints.Length - 1].Y));
			}

			return mark;   
		}

		/// <summary>
		/// Creation completes only on a double click with at least three collected points.
		/// </summary>
		public override bool CanCreateMark(IEnumerable<ImGearPoint> points, ImGearAnnotatorCreateMarkData createMarkData)
		{
			ImGearPoint[] arrayPoints = CreatePointsArray(points);

			return createMarkData.IsDoubleClick && arrayPoints.Length >= 3;
		}


	}
	#endregion
	

	#region internal classes
    /// <summary>
    /// Computes a cardinal spline through a point list and expresses it as cubic Bezier control
    /// points.
    /// </summary>
    internal class CardinalSpline
	{
		private ImGearDoublePoint[] _points;
		/// <summary>
		/// Scales the tangents; Evaluate multiplies it by one third to get the offset of each
		/// control point from its anchor.
		/// </summary>
		private double _tension;
		private bool _isClosed;

		/// <summary>
		/// A cardinal spline..
		/// </summary>
		/// <param name="points"></param>
		public CardinalSpline(ImGearDoublePoint[] points)
		{
			CardinalPoints = points;
			Tension = 0.5;
			IsClosed = false;
		}

		/// <summary>
		/// Points
		/// </summary>
		public ImGearDoublePoint[] CardinalPoints
		{
			get
			{
				return _points;
			}
			set
			{
				_points = value;
			}
		}

		/// <summary>
		/// Tension
		/// </summary>
		public double Tension
		{
			get
			{
				return _tension;
			}
			set
			{
				_tension = value;
			}
		}

		/// <summary>
		/// Is Closed
		/// </summary>
		public bool IsClosed
		{
			get
			{
				return _isClosed;
			}
			set
			{
				_isClosed = value;
			}
		}

		/// <summary>
		/// Evaluate the cardinal spline and returns the control points of the bezier curve.
		/// </summary>
		/// <returns></returns>
		public ImGearDoublePoint[] Evaluate()
		{
			int numberOfPoints;
			// With the default tension of 0.5 the constant is 1/6. For each anchor the controls
			// sit at plus and minus 1/6 of the vector from its previous to its next neighbour.
			double bezierConstant = Tension * (1.0 / 3);

			if (IsClosed)
				numberOfPoints = (CardinalPoints.Length + 1) * 3 - 2; // Because last and first points must meet they are joined, but the controls points must be added.
			else
				numberOfPoints = CardinalPoints.Length * 3 - 2;		  // The last and first points don't meet.

			// Output layout is anchor, control, control, anchor and so on. Three open points give
			// 7 entries: P0, c, c, P1, c, c, P2.
			ImGearDoublePoint[] bezierPoints = new ImGearDoublePoint[numberOfPoints];		
	
			// An open curve starts at P0 with a control one constant-step toward P1.
			if (!IsClosed)
			{
				// First segment is a line
				bezierPoints[0] = CardinalPoints[0];
				bezierPoints[1] = ConsecutivePoint(CardinalPoints[0], CardinalPoints[1], bezierConstant);
			}

			// Each pass fills the two controls around anchor i+1 plus the anchor itself. In the
			// closed case the final pass wraps to point 0 through the modulo.
			for (int i = 0; i < CardinalPoints.Length - ((IsClosed) ? 1 : 2); i++)
			{
				// In the loop you can't use the last and first point as a group
				// because they need to be joined together. So the i = length - 2
				// as the last point in the group but when it reach the last 2 points
				// this doesn't work.
				ImGearDoublePoint[] tempPoints = { CardinalPoints[i],
												   CardinalPoints[i + 1],
												   CardinalPoints[(i + 2) % (CardinalPoints.Length)] };

				// The neighbours of anchor i+1 are points i and i+2, and both controls lie on the
				// line parallel to them.
				ImGearDoublePoint[] Controls = CalcControlPoints(tempPoints, bezierConstant);

				// Insert control point.
				bezierPoints[3 * i + 2] = Controls[0];
				// Insert cardinal point.
				bezierPoints[3 * i + 3] = CardinalPoints[i + 1];
				// Insert control point.
				bezierPoints[3 * i + 4] = Controls[1];
			}

			// A closed curve also needs the controls around point 0, using the last point and
			// point 1 as neighbours.
			if (IsClosed)
			{
				// The last point and the first point need to be joined together.
				ImGearDoublePoint[] tempPoints = { CardinalPoints[CardinalPoints.Length - 1],
												   CardinalPoints[0],
												   CardinalPoints[1] };

				ImGearDoublePoint[] Controls = CalcControlPoints(tempPoints, bezierConstant);

				// Add the control points at the start and end.
				bezierPoints[numberOfPoints - 2] = Controls[0];
				// Index 0 is written here and then copied into the last slot, so the curve ends
				// exactly where it began.
				bezierPoints[0] = CardinalPoints[0];
				bezierPoints[1] = Controls[1];
				bezierPoints[numberOfPoints - 1] = bezierPoints[0];
			}
			else
			{
				// The last point has an extra control point.
				bezierPoints[numberOfPoints - 2] = ConsecutivePoint(CardinalPoints[CardinalPoints.Length - 1],
																	CardinalPoints[CardinalPoints.Length - 2],
																	bezierConstant);
				bezierPoints[numberOfPoints - 1] = CardinalPoints[CardinalPoints.Length - 1];
			}

			return bezierPoints;
		}


		/// <summary>
		/// Returns a point that is A + constant * (B - A)
		/// </summary>
		/// <param name="Point1"></param>
		/// <param name="Point2"></param>
		/// <param name="constant"></param>
		/// <returns></returns>
		static ImGearDoublePoint ConsecutivePoint(
														 ImGearDoublePoint Point1,
														 ImGearDoublePoint Point2,
														 double constant)
		{
			// Linear interpolation: a constant of 0 returns Point1 and a constant of 1 returns
			// Point2.
			return new ImGearDoublePoint(
										constant * (Point2.X - Point1.X) + Point1.X,
										constant * (Point2.Y - Point1.Y) + Point1.Y
										);
		}

		/// <summary>
		/// Calculate Bezier Control Points
		/// </summary>
		static ImGearDoublePoint[] CalcControlPoints(
															ImGearDoublePoint[] points,
															double bezierConstant)
		{
			double dx, dy;

			// dx and dy are the chord from the previous to the next neighbour, which sets the
			// tangent direction at the middle point.
			dx = points[2].X - points[0].X;
			dy = points[2].Y - points[0].Y;

			ImGearDoublePoint[] thisControl = new ImGearDoublePoint[2];

			// The first control lies before the anchor and the second lies after it, with the
			// anchor at their midpoint.
			thisControl[0] = new ImGearDoublePoint( points[1].X - bezierConstant * dx ,
													points[1].Y - bezierConstant * dy );

			thisControl[1] = new ImGearDoublePoint( points[1].X + bezierConstant * dx ,
													points[1].Y + bezierConstant * dy );

			return thisControl;
		}

		/// <summary>
		/// Converts an ImGearDoublePoint to a WPF point.
		/// </summary>
		/// <param name="imGearPoint"></param>
		/// <returns></returns>
		static private Point ConvertImGearToWPFPoint(IImGearDoublePoint imGearPoint)
		{
			return new Point(imGearPoint.X, imGearPoint.Y);
		}

		/// <summary>
		/// Creates a Path that draws a cardinal spline through the points.
		/// </summary>
		/// <param name="points"></param>
		/// <param name="tension"></param>
		/// <param name="color"></param>
		/// <returns></returns>
		static public Path GetSpline(ImGearPoint[] points, double tension, Color color)
		{
			// Consecutive duplicates are removed before evaluation. Evaluate reads the second
			// point, so at least two distinct points must remain.
			CardinalSpline myCardinal = new CardinalSpline(RemovePoints(points));
			myCardinal.Tension = tension;
			myCardinal.IsClosed = false;

			ImGearDoublePoint[] splinePoints = myCardinal.Evaluate();
			
			Path spline;
			spline = new Path();
			PathGeometry ANPathGeometry = new PathGeometry();
			PathFigure ANFigure = new PathFigure();
			// Starts at index 1 and steps by three, so each segment takes control, control, end;
			// the start point comes from index 0 below.
			for (int i = 1; i < splinePoints.Length; i = i + 3)
			{
				BezierSegment ANBezier = new BezierSegment();
				ANBezier.Point1 = ConvertImGearToWPFPoint(splinePoints[i]);
				ANBezier.Point2 = ConvertImGearToWPFPoint(splinePoints[i + 1]);
				ANBezier.Point3 = ConvertImGearToWPFPoint(splinePoints[i + 2]);
				ANFigure.Segments.Add(ANBezier);
			}
			ANFigure.IsClosed = false;
			ANFigure.IsFilled = false;
			ANFigure.StartPoint = ConvertImGearToWPFPoint(splinePoints[0]);
			ANPathGeometry.Figures.Add(ANFigure);
			spline.Data = ANPathGeometry;
			spline.Stroke = new System.Windows.Media.SolidColorBrush(color);
			spline.StrokeThickness = 1;
			
			return spline;
		}

		/// <summary>
		/// Remove all contiguous duplicates for a cubic bezier spline.
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		static private ImGearDoublePoint[] RemovePoints(ImGearPoint[] points)
		{
			// First pass counts consecutive duplicate pairs so the result array can be sized
			// exactly.
			int index = 0;
			ImGearDoublePoint[] resultPoints = null;

			// get number of duplicated points
			for (int i = 1; i < points.Length; i++)
			{
				if(points[i].X == points[i - 1].X && points[i].Y == points[i - 1].Y)
					index++;
			}

			// remove duplicated points from array
			if (index > 0)
			{
				// Example: (0,0),(0,0),(5,5) has one duplicate, so the result holds 2 points.
				resultPoints = new ImGearDoublePoint[points.Length - index];
				int j;

				// A point is copied only when the next point differs from it; the last point of
				// every run of duplicates is carried forward by this or the final copy.
				for (j = 1,index = 0; j < points.Length; j++)
				{
					if(points[j].X == points[j - 1].X && points[j].Y == points[j - 1].Y)
						continue;

					// At this point index counts the points written so far, not duplicates.
					resultPoints[index++] = new ImGearDoublePoint((double)points[j - 1].X, (double)points[j - 1].Y);
				}

				//insert last point
				resultPoints[index++] = new ImGearDoublePoint((double)points[j - 1].X, (double)points[j - 1].Y);
			}
			else
			{
				// With no duplicates, each point is simply converted to double coordinates.
				resultPoints = new ImGearDoublePoint[points.Length];
				for(int i = 0; i < points.Length; i++)
				{
					resultPoints[i] = new ImGearDoublePoint((double)points[i].X, (double)points[i].Y);
				}
			}

			return resultPoints;
		} 
	}
	#endregion
}
