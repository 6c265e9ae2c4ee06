/*
 * Builds annotation marks from the points gathered while a user drags or clicks with a creation
 * tool. Draw is called repeatedly during the gesture and asks the WpfCreator to paint a preview.
 * Complete converts the final points to image coordinates and builds a mark of the chosen type
 * with fixed colors. It lets the annotator cancel the mark, then adds it to the page, selects it
 * and raises CreateMark. EditProcessor creates one instance per creation gesture and calls
 * Complete through ResetAction when the gesture ends.
 */
using System;
using System.IO;

using ImageGear.ART.Windows.Controls;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Windows.Controls;
using Microsoft.Win32;

namespace ImageGear.ART.Windows.Controls
{
	internal class CreateAction : Action
	{
		/// <summary>
		/// Shared opacity passed to each mark constructor below that takes one: line, polyline,
		/// text, rectangle, ellipse, polygon, curve and point; rulers, protractor and image marks
		/// get none.
		/// </summary>
		const int Opacity = 127;

		/// <summary>
		/// Pen width for outlines and borders, and the size given to point marks.
		/// </summary>
		const int PointSize = 1;
		/// <summary>
		/// Font settings applied only to new text marks.
		/// </summary>
		const string FontName = "Arial";
		const float FontSize = 11.25f;
		const ImGearARTFontStyles FontStyle = ImGearARTFontStyles.Normal;

		/// <summary>
		/// Paints the in-progress preview for this mark type; it is built from the annotator
		/// settings and cleared at the end of Complete.
		/// </summary>
		WpfCreator _creator;
		ImGearARTMarkType _markType;
		internal delegate void CreateMarkEventHandler(object sender, CreateMarkEventArgs e);
		/// <summary>
		/// Complete raises this directly after a mark is added, so a handler must be attached
		/// before Complete runs; EditProcessor attaches one in BeginCreation.
		/// </summary>
		internal event CreateMarkEventHandler CreateMark;
		private MeasurementUnitCollection _measurementUnits = null;

		public ImGearARTMarkType MarkType
		{
			get
			{
				return _markType;
			}
		}

		/// <summary>
		/// These types take any number of clicks, so EditProcessor keeps the gesture open for them
		/// until a double-click.
		/// </summary>
		public bool IsPolymark
		{
			get
			{
				return _markType == ImGearARTMarkType.Polygon ||
				_markType == ImGearARTMarkType.Polyline ||
				_markType == ImGearARTMarkType.PolyRuler ||
				_markType == ImGearARTMarkType.Curve;
			}
		}

		public bool IsFreeLine
		{
			get
			{
				return _markType == ImGearARTMarkType.FreeLine;
			}
		}

		public bool IsProtractor
		{
			get
			{
				return _markType == ImGearARTMarkType.Protractor;
			}
		}

		/// <summary>
		/// When this is true, EditProcessor passes false to UpdateAnnotations after creation.
		/// </summary>
		public bool IsImage
		{
			get
			{
				return _markType == ImGearARTMarkType.Image;
			}
		}

		/// <summary>
		/// Each instance is bound to one mark type; a new action is built for every creation
		/// gesture.
		/// </summary>
		public CreateAction(Annotator annotator, ImGearARTPage page, ImGearARTMarkType markType)
			: base(annotator, page)
		{
			_markType = markType;
			_creator = new WpfCreator(markType, annotator.Settings);
			_measurementUnits = new MeasurementUnitCollection();
		}

		/// <summary>
		/// Only the first point is checked, in image coordinates, against the allowed area, and if
		/// it lies outside nothing is drawn. The preview itself is drawn from the device points
		/// after they pass through InteractionLimiter.EvaluateD.
		/// </summary>
		public override void Draw(ImGearPoint[] points)
		{
			ImGearPoint[] iPoints = ConvertToImage(points);

			if (InteractionLimiter.IsPointOutOfArea(iPoints[0]))
			{
				return;
			}

			ImGearPoint[] _points = InteractionLimiter.EvaluateD(points);
			_creator.Draw(_annotator.PageView, _points);
		}

		public override void Complete(ImGearPoint[] points)
		{
			// With fewer than two points no mark is built.
			if (points.Length < 2)
				return;

			ImGearARTMark mark = null;

			ImGearPoint[] imagePoints = ConvertToImage(points);

			// A gesture that began outside the allowed area creates nothing.
			if (InteractionLimiter.IsPointOutOfArea(imagePoints[0]))
			{
				return;
			}

			// This runs before the rectangle and the marks are built from imagePoints, so any
			// limit it applies to the array reaches every mark.
			InteractionLimiter.Evaluate(imagePoints);

			// Normalized box over the first two points with both ends included: (10,20) and (4,25)
			// give X 4, Y 20, width 7, height 6. Text, rectangle, ellipse and image marks use it.
			ImGearRectangle rectangle = new ImGearRectangle(
				Math.Min(imagePoints[0].X, imagePoints[1].X),
				Math.Min(imagePoints[0].Y, imagePoints[1].Y),
				System.Math.Abs(imagePoints[1].X - imagePoints[0].X) + 1,
				System.Math.Abs(imagePoints[1].Y - imagePoints[0].Y) + 1
				);

			ImGearRGBQuad lineColor;
			ImGearRGBQuad frameColor;
			ImGearRGBQuad textColor;
			ImGearResolution resolution;

			// Each case picks fixed colors. Types without a case, and a protractor with fewer than
			// three points, leave mark null, so nothing is added.
			switch (_markType)
			{
				case ImGearARTMarkType.Line:
					lineColor = new ImGearRGBQuad(255, 0, 255);
					mark = new ImGearARTLine(imagePoints[0], imagePoints[1], lineColor, ImGearARTPenStyle.PS_SOLID, PointSize, Opacity);
					break;

				case ImGearARTMarkType.Polyline:
					lineColor = new ImGearRGBQuad(0, 255, 0);
					// The polyline is closed when auto-close is on and the last point ends near
					// the first; MustClosePolyMark measures the untransformed device points.
					mark = new ImGearARTPolyline(imagePoints, lineColor, ImGearARTPenStyle.PS_SOLID, PointSize, Opacity, MustClosePolyMark(points));
					break;

				case ImGearARTMarkType.FreeLine:
					lineColor = new ImGearRGBQuad(0, 255, 255);
					// A free line is stored as a polyline too, with the same closing rule.
					mark = new ImGearARTPolyline(imagePoints, lineColor, ImGearARTPenStyle.PS_SOLID, PointSize, Opacity, MustClosePolyMark(points));
					break;

				case ImGearARTMarkType.Text:
					textColor = new ImGearRGBQuad(255, 255, 0);
					frameColor = new ImGearRGBQuad(0, 0, 0);
					lineColor = new ImGearRGBQuad(0, 0, 0);
					// The text starts empty; EditProcessor opens a text editor for it when
					// CreateMark is raised.
					mark = new ImGearARTText(
						rectangle,
						"",
						lineColor,
						ImGearARTTextType.Text,
						-1,
						textColor,
						new ImGearARTBorder(frameColor, PointSize, ImGearARTPenStyle.PS_SOLID),
						false,
						Opacity,
						FontName,
						FontSize,
						FontStyle,
						null,
						null);
					break;

				case ImGearARTMarkType.Rectangle:
					lineColor = new ImGearRGBQuad(255, 0, 0);
					frameColor = new ImGearRGBQuad(0, 0, 0);
					mark = new ImGearARTRectangle(
						rectangle,
						lineColor,
						frameColor,
						ImGearARTPenStyle.PS_SOLID,
						PointSize,
						Opacity);
					break;

				case ImGearARTMarkType.Ellipse:
					lineColor = new ImGearRGBQuad(255, 255, 0);
					frameColor = new ImGearRGBQuad(0, 0, 0);
					mark = new ImGearARTEllipse(rectangle, lineColor, frameColor, ImGearARTPenStyle.PS_SOLID, PointSize, Opacity);
					break;

				case ImGearARTMarkType.Polygon:
					lineColor = new ImGearRGBQuad(0, 0, 255);
					frameColor = new ImGearRGBQuad(0, 0, 0);
					mark = new ImGearARTPolygon(
						imagePoints,
						lineColor,
						frameColor,
						ImGearARTPenStyle.PS_SOLID,
						PointSize,
						Opacity);
					break;

				case ImGearARTMarkType.PolyRuler:
					lineColor = new ImGearRGBQuad(255, 255, 0);
					//  Get resolution from the the image if stored there

					resolution = new ImGearResolution();
					if (_annotator.PageView.Page != null)
					{
						resolution = new ImGearResolution(_annotator.PageView.Page.DIB.ImageResolution.XNumerator,
														 _annotator.PageView.Page.DIB.ImageResolution.XDenominator,
														 _annotator.PageView.Page.DIB.ImageResolution.YNumerator,
														 _annotator.PageView.Page.DIB.ImageResolution.YDenominator,
														 _annotator.PageView.Page.DIB.ImageResolution.Units);
					}

					// With no stored resolution, 300 per inch is assumed on both axes. A per-meter
					// resolution is rewritten as Y = 300 per inch and X = 300 times the X/Y ratio,
					// both as fractions over 1000000. For example, 3780/1 on both axes gives X
					// 300000000/1000000, which is 300.
					if (resolution.XNumerator == 0 && resolution.YNumerator == 0)
					{
						resolution.XNumerator = 300;
						resolution.YNumerator = 300;
						resolution.XDenominator = resolution.YDenominator = 1;
						resolution.Units = ImGearResolutionUnits.Inch;
					}
					else if (resolution.Units == ImGearResolutionUnits.Meter)
					{
						// Convert resolution to Inches
						resolution.XNumerator = (int)(300000000.0 * ((double)resolution.XNumerator / resolution.XDenominator) / ((double)resolution.YNumerator / resolution.YDenominator));
						resolution.XDenominator = 1000000;
						resolution.YNumerator = 300000000;
						resolution.YDenominator = 1000000;
						resolution.Units = ImGearResolutionUnits.Inch;
					}

					mark = new ImGearARTPolyRuler(
						imagePoints,
						lineColor,
						resolution);
					break;

				case ImGearARTMarkType.Curve:
					lineColor = new ImGearRGBQuad(255, 255, 255);
					mark = new ImGearARTCurve(imagePoints, lineColor, ImGearARTPenStyle.PS_SOLID, PointSize, 0.6f, Opacity);
					break;

				case ImGearARTMarkType.Point:
					lineColor = new ImGearRGBQuad(128, 0, 0);
					// Only the last point becomes the point mark; earlier points are ignored.
					mark = new ImGearARTPoint(imagePoints[imagePoints.Length - 1], lineColor, PointSize, Opacity);
					break;

				case ImGearARTMarkType.Image:
					// The mark is built from its bounds alone; its picture is loaded after the
					// mark is on the page.
					mark = new ImGearARTImage(rectangle);
					break;

				case ImGearARTMarkType.Ruler:
					lineColor = new ImGearRGBQuad(255, 255, 0);
					//  Get resolution from the the image if stored there

					resolution = new ImGearResolution();
					if (_annotator.PageView.Page != null)
					{
						resolution = new ImGearResolution(_annotator.PageView.Page.DIB.ImageResolution.XNumerator,
														 _annotator.PageView.Page.DIB.ImageResolution.XDenominator,
														 _annotator.PageView.Page.DIB.ImageResolution.YNumerator,
														 _annotator.PageView.Page.DIB.ImageResolution.YDenominator,
														 _annotator.PageView.Page.DIB.ImageResolution.Units);
					}

					// This uses the same defaulting and per-meter rewrite as the PolyRuler case.
					if (resolution.XNumerator == 0 && resolution.YNumerator == 0)
					{
						resolution.XNumerator = 300;
						resolution.YNumerator = 300;
						resolution.XDenominator = resolution.YDenominator = 1;
						resolution.Units = ImGearResolutionUnits.Inch;
					}
					else if (resolution.Units == ImGearResolutionUnits.Meter)
					{
						// Convert resolution to Inches
						resolution.XNumerator = (int)(300000000.0 * ((double)resolution.XNumerator / resolution.XDenominator) / ((double)resolution.YNumerator / resolution.YDenominator));
						resolution.XDenominator = 1000000;
						resolution.YNumerator = 300000000;
						resolution.YDenominator = 1000000;
						resolution.Units = ImGearResolutionUnits.Inch;
					}

					mark = new ImGearARTRuler(imagePoints[0], imagePoints[1], lineColor, resolution);
					break;

				case ImGearARTMarkType.Protractor:
					lineColor = new ImGearRGBQuad(255, 0, 0);
					// A protractor needs start, head and end points; with only two, mark stays
					// null.
					if (imagePoints.Length > 2)
					{
						mark = new ImGearARTProtractor(
							imagePoints[0],
							imagePoints[1],
							imagePoints[2],
							lineColor);
					}
					break;
			}

			if (mark != null)
			{
				// The annotator's pre-create handling may set Cancel, which drops the mark so that
				// only the preview is cleared.
				PreCreateMarkEventArgs args = new PreCreateMarkEventArgs(mark);
				_annotator.HandlePreCreateMarkEvent(args);
				if (!args.Cancel)
				{
					// The mark is added in image coordinates because every point above was
					// converted. It is then fetched again by id, so selection and the event use
					// what the page returns.
					int markId = _page.AddMark(mark, ImGearARTCoordinatesType.Image);
					mark = _page.MarkGet(markId);

					_annotator.SelectMark(mark, true);
					bool imageFailed = false;
					// For an image mark the file is chosen after the mark exists. A cancelled
					// dialog or a null loaded page keeps an empty mark; a load exception removes
					// it.
					if (_markType == ImGearARTMarkType.Image)
					{
						const string filter = "All Files (*.*)|*.*";
						const int filterIndex = 1;
						OpenFileDialog dlg = new OpenFileDialog();
						dlg.Filter = filter;
						dlg.FilterIndex = filterIndex;
						bool? result = dlg.ShowDialog();
						if ((result != null) && ((bool)result))
						{
							// The stream is disposed in finally, even when loading throws.
							Stream imageStream = dlg.OpenFile();
							try
							{
								// Loads page index 0 of the chosen file.
								ImGearPage page = ImGearFileFormats.LoadPage(imageStream, 0);

								if (page != null)
								{
									ImGearARTImage markImage = mark as ImGearARTImage;
									markImage.Page = page;
								}
							}
							catch (Exception)
							{
								imageFailed = true;
							}
							finally
							{
								if (imageStream != null)
									imageStream.Dispose();
							}
						}
					}

					// Raised for every mark that was added, including an image mark whose file
					// dialog was cancelled; an image mark whose file failed to load is removed.
					if (imageFailed)
						_page.MarkRemove(markId);
					else
						CreateMark(this, new CreateMarkEventArgs(mark));
				}
			}

			// Removes the preview drawn by Draw. Every path past the early returns reaches this,
			// including cancelled and removed marks.
			_creator.Clear(_annotator.PageView);
		}

		/// <summary>
		/// Returns true only when auto-close is enabled, more than three points exist, and the last
		/// point lies within PolyMarkPointRadiusThreshold of the first. For example, from (0,0) to
		/// (3,4) the distance is 5, so a threshold of 5 closes the mark and 4.9 does not.
		/// </summary>
		internal bool MustClosePolyMark(ImGearPoint[] points)
		{
			bool retVal = false;
			if (_annotator.Settings.IsPolylineAutoCloseEnabled && points.Length > 3)
			{
				double x = points[points.Length - 1].X - points[0].X;
				double y = points[points.Length - 1].Y - points[0].Y;
				double distance = Math.Sqrt(x * x + y * y);
				if (distance <= _annotator.Settings.PolyMarkPointRadiusThreshold)
					retVal = true;
			}

			return retVal;
		}
	}
}
