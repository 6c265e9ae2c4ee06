/*
 * Turns a DrawingML custom geometry into VKD paths. The constructor passes each named ShapeGuide
 * formula to Formula.D. R checks the shape size, sets T from the text Rectangle, and for each Path
 * in the PathList computes the scaleX and scaleY fields before BuildPath walks that path's
 * commands. ToX, ToY and the arc radii read those fields, so they give the right coordinates only
 * while R holds the values for the path being built.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
	internal class NFD : OQC
	{
		/// <summary>
		/// Optional text box from the geometry; when it is null, R makes none of the T assignments.
		/// </summary>
		private readonly Rectangle textRectangle;

		private readonly PathList pathList;

		/// <summary>
		/// Shared state between R and BuildPath, ToX and ToY: R sets it for each path as the shape
		/// width divided by that path's own width.
		/// </summary>
		private double scaleX;

		private double scaleY;

		public NFD(ESC shape, Transform transform, ShapeGuideList guides, AdjustValueList adjustValues, Rectangle rectangle, PathList paths, SCD options)
			: base(shape, transform, adjustValues, options)
		{
			textRectangle = rectangle;
			pathList = paths;
			if (guides != null)
			{
				// Guides are passed in document order. Elements that are not ShapeGuide, or that
				// lack a name or a formula, are skipped.
				foreach (OpenXmlElement element in guides.Elements())
				{
					ShapeGuide shapeGuide = element as ShapeGuide;
					if (shapeGuide != null)
					{
						if (shapeGuide.Name != null && shapeGuide.Formula != null)
						{
							Formula.D(shapeGuide.Name.Value, shapeGuide.Formula.Value);
						}
					}
				}
			}
		}

		protected override ICollection<VKD> R(ICollection<OPC> sites)
		{
			if (pathList == null)
			{
				return null;
			}
			double width = Formula.E(WLD.B(6225));
			double height = Formula.E(WLD.B(7777));
			// A zero or negative size returns null rather than an empty list, the same result as a
			// missing PathList.
			if (width <= 0.0 || height <= 0.0)
			{
				return null;
			}
			// The text box is given in shape space, so it is scaled by 1 before the loop below
			// sets the scale of each path.
			scaleX = 1.0;
			scaleY = 1.0;
			if (textRectangle != null)
			{
				// Each side is optional, and a missing one leaves that T edge unassigned. Unlike
				// the fixed shapes in this folder, Right and Bottom are stored as read and not
				// subtracted from Width or Height.
				if (textRectangle.Left != null)
				{
					T.Left = scaleX * Formula.E(textRectangle.Left.Value);
				}
				if (textRectangle.Top != null)
				{
					T.Top = scaleY * Formula.E(textRectangle.Top.Value);
				}
				if (textRectangle.Right != null)
				{
					T.Right = scaleX * Formula.E(textRectangle.Right.Value);
				}
				if (textRectangle.Bottom != null)
				{
					T.Bottom = scaleY * Formula.E(textRectangle.Bottom.Value);
				}
			}
			List<VKD> result = new List<VKD>(2);
			foreach (OpenXmlElement element in pathList.Elements())
			{
				DocumentFormat.OpenXml.Drawing.Path path = element as DocumentFormat.OpenXml.Drawing.Path;
				if (path != null)
				{
					// A path without its own width or height falls back to the shape's, which
					// gives a scale of 1. For example, width 200 with a path width of 100 gives
					// scaleX 2, so an x of 50 maps to StartX + 100.
					double pathWidth = path.Width != null ? path.Width.Value : width;
					double pathHeight = path.Height != null ? path.Height.Value : height;
					scaleX = width / pathWidth;
					scaleY = height / pathHeight;
					YUC geometry = BuildPath(path);
					// Stroke defaults to true and fill to Norm when the Path omits them. Elements
					// other than Path add nothing, so the list can come back empty.
					VKD item = new VKD(geometry, path.Stroke != null ? path.Stroke.Value : true, path.Fill != null ? path.Fill.Value : PathFillModeValues.Norm);
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// Collects the Point children of a curve element in document order and ignores any other
		/// child, so callers can check the count.
		/// </summary>
		private static IList<Point> GetPoints(OpenXmlCompositeElement parent)
		{
			List<Point> points = new List<Point>(3);
			foreach (OpenXmlElement element in parent.Elements())
			{
				Point point = element as Point;
				if (point != null)
				{
					points.Add(point);
				}
			}
			return points;
		}

		/// <summary>
		/// With StartX 10, scaleX 2 and a formula value of 50, the result is 110.
		/// </summary>
		private double ToX(string formula)
		{
			double value = Formula.E(formula);
			return StartX + scaleX * value;
		}

		private double ToY(string formula)
		{
			double value = Formula.E(formula);
			return StartY + scaleY * value;
		}

		private YUC BuildPath(DocumentFormat.OpenXml.Drawing.Path source)
		{
			YUC geometry = YUC.AG(Shape.BindingElement, WLD.B(28108));
			// Read once and reused for every arc in this path.
			double rotation = X();
			// Commands are applied in document order, and elements of any other type are ignored.
			foreach (OpenXmlElement element in source.Elements())
			{
				MoveTo moveTo = element as MoveTo;
				if (moveTo != null)
				{
					double x = ToX(moveTo.Point.X);
					double y = ToY(moveTo.Point.Y);
					geometry.CE(x, y, true);
				}
				else
				{
					LineTo lineTo = element as LineTo;
					if (lineTo != null)
					{
						double lineX = ToX(lineTo.Point.X);
						double lineY = ToY(lineTo.Point.Y);
						geometry.LH(lineX, lineY, true);
					}
					else
					{
						QuadraticBezierCurveTo quadraticCurve = element as QuadraticBezierCurveTo;
						if (quadraticCurve != null)
						{
							IList<Point> list = GetPoints(quadraticCurve);
							// A quadratic curve needs exactly two points (control, then end) and a
							// cubic exactly three. Any other count drops the command without an
							// error.
							if (list.Count == 2)
							{
								double controlX = ToX(list[0].X);
								double controlY = ToY(list[0].Y);
								double endX = ToX(list[1].X);
								double endY = ToY(list[1].Y);
								geometry.NH(controlX, controlY, endX, endY, true);
							}
						}
						else
						{
							CubicBezierCurveTo cubicCurve = element as CubicBezierCurveTo;
							if (cubicCurve != null)
							{
								IList<Point> list2 = GetPoints(cubicCurve);
								if (list2.Count == 3)
								{
									double control1X = ToX(list2[0].X);
									double control1Y = ToY(list2[0].Y);
									double control2X = ToX(list2[1].X);
									double control2Y = ToY(list2[1].Y);
									double endX = ToX(list2[2].X);
									double endY = ToY(list2[2].Y);
									geometry.MH(control1X, control1Y, control2X, control2Y, endX, endY, true);
								}
							}
							else
							{
								ArcTo arcTo = element as ArcTo;
								if (arcTo != null)
								{
									// The radii are scaled like coordinates, but the start and
									// swing angles are used unscaled.
									double radiusX = scaleX * Formula.E(arcTo.WidthRadius);
									double radiusY = scaleY * Formula.E(arcTo.HeightRadius);
									double startAngle = Formula.E(arcTo.StartAngle);
									double swingAngle = Formula.E(arcTo.SwingAngle);
									// The arc end point is found from the start angle plus the
									// swing; a negative swing turns the arc the other way, and a
									// swing beyond 180 degrees takes the large arc.
									AB(startAngle + swingAngle, radiusX, radiusY, out double arcEndX, out double arcEndY);
									// A swing of -270 sets the large-arc argument to true and the
									// direction argument to false. A swing of exactly 0 counts as
									// non-negative.
									geometry.OH(radiusX, radiusY, rotation, System.Math.Abs(swingAngle) > 180.0, swingAngle >= 0.0, arcEndX, arcEndY, true);
								}
								else
								{
									CloseShapePath closePath = element as CloseShapePath;
									if (closePath != null)
									{
										// This marks the whole geometry closed, not only the
										// commands before it, wherever the close element appears.
										geometry.IsClosed = true;
									}
								}
							}
						}
					}
				}
			}
			geometry.KH(ShapeTransform);
			geometry.JH();
			geometry.ZD();
			return geometry;
		}
	}
}
