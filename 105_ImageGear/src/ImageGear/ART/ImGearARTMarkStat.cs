/*
 * Provides bounding-box statistics for a mark, plus a factory that picks the statistics class for
 * a mark's type. Create checks the license, then maps each listed type to a shape, line or point
 * statistics subclass. SELECT and unrecognized types yield null, and unrecognized types are
 * reported as a warning first. An instance keeps the mark and recomputes area and perimeter from
 * the mark's current Bounds on every read. The protected static helpers compute ellipse and
 * polygon area and perimeter for subclasses.
 */
using ImageGear.Core;
using System;

namespace ImageGear.ART
{
#region public abstract class ImGearARTMarkStat
[Obsolete("This class will be removed from the public API in a future release. Please use the ImGearARTMarkStatistics class instead.")]
public abstract class ImGearARTMarkStat
{
    #region The Constructor
    internal ImGearARTMarkStat(ImGearARTMark mark)
    {
        this._mark = mark;
    }
    #endregion

    #region public ImGearARTMark Mark { get; }
    public ImGearARTMark Mark
    {
        get { return _mark; }
    }
    #endregion

    #region public double BoundsArea { get; }
    /// <summary>
    /// Returns the area of the rectangle that bounds the mark.
    /// Specifically, this property returns the width of the mark
    /// bounds multiplied by its height.
    /// </summary>
    public double BoundsArea
    {
        get
        {
            ImGearRectangle boundingRect = _mark.Bounds;
            // Bounds is read on each access, so the result follows the mark's current size; a 10
            // by 4 bounding rectangle returns 40.
            return boundingRect.Width * _mark.Bounds.Height;
        }
    }
    #endregion

    #region public double BoundsPerimeter { get; }
    /// <summary>
    /// Returns the perimeter of the rectangle that bounds the mark.
    /// Specifically, this property returns the width of the mark
    /// bounds multiplied by 2, plus its height multiplied by 2.
    /// </summary>
    public double BoundsPerimeter
    {
        // For a 10 by 4 bounding rectangle this gives 2 * (10 + 4) = 28.
        get { return 2 * (_mark.Bounds.Width + _mark.Bounds.Height); }
    }
    #endregion
	
	#region public static ImGearARTMarkStat Create(ImGearARTMark mark)
	public static ImGearARTMarkStat Create(ImGearARTMark mark)
	{
	    ImGearART.CheckLicense();

		// A null mark throws NullReferenceException here, after the license check.
		switch (mark.Type)
		{
		case ImGearARTMarkType.SELECT:
			// A selection mark has no statistics, so null is returned without a warning.
			return null;

		case ImGearARTMarkType.IMAGE_EMBEDDED:
		case ImGearARTMarkType.IMAGE_REFERENCE:
		case ImGearARTMarkType.HOLLOW_RECTANGLE:
		case ImGearARTMarkType.FILLED_RECTANGLE:
		case ImGearARTMarkType.TYPED_TEXT:
		case ImGearARTMarkType.TEXT_FROM_FILE:
		case ImGearARTMarkType.TEXT_STAMP:
		case ImGearARTMarkType.ATTACH_A_NOTE:
		case ImGearARTMarkType.FILLED_POLYGON:
		case ImGearARTMarkType.HOLLOW_POLYGON:
		case ImGearARTMarkType.AUDIO:
		case ImGearARTMarkType.FILLED_ELLIPSE:
		case ImGearARTMarkType.HOLLOW_ELLIPSE:
		case ImGearARTMarkType.HOTSPOT:
		case ImGearARTMarkType.REDACTION:
		case ImGearARTMarkType.ENCRYPTION:
		case ImGearARTMarkType.BUTTON:
        case ImGearARTMarkType.PIN_UP_TEXT:
        case ImGearARTMarkType.HIGHLIGHTER:
        case ImGearARTMarkType.RICH_TEXT:
        case ImGearARTMarkType.CALLOUT:
		case ImGearARTMarkType.RECTANGLE:
		case ImGearARTMarkType.ELLIPSE:
		case ImGearARTMarkType.POLYGON:
        case ImGearARTMarkType.TEXT:
        case ImGearARTMarkType.IMAGE:
			return new ImGearARTShapeMarkStat(mark);

		case ImGearARTMarkType.LINE:
		case ImGearARTMarkType.FREEHAND_LINE:
		case ImGearARTMarkType.POLYLINE:
		case ImGearARTMarkType.ARROW:
		case ImGearARTMarkType.RULER:
		case ImGearARTMarkType.PROTRACTOR:
        case ImGearARTMarkType.CURVE:
        case ImGearARTMarkType.POLYRULER:
			return new ImGearARTLineMarkStat(mark);

		case ImGearARTMarkType.POINT:
			return new ImGearARTPointMarkStat(mark);

		default:
			// Any type not listed above is reported as a bad parameter and gets null.
			ImGearWarning.D(ImGearErrorCodes.BAD_PARAMETER,
				"ImGearARTMarkStat.Create(): Mark cannot be transformed. " +
				"mark.Type=" + mark.Type.ToString());
			return null;
		}
	}
	#endregion

    #region protected double EllipseArea()
    [Obsolete("EllipseArea is an internal method which will be removed from the public API in a future release.")]
    protected static double EllipseArea(double width, double height)
    {
        // Width and height are the full axes, so this equals pi times the two semi-axes. A 4 by 2
        // ellipse gives pi * 4 * 2 / 4 ≈ 6.28.
        return Math.PI * width * height / 4;
    }
    #endregion

    #region protected double EllipsePerimeter()
    [Obsolete("EllipsePerimeter is an internal method which will be removed from the public API in a future release.")]
    protected static double EllipsePerimeter(double width, double height)
    {
        // Estimate perimeter using a power-mean approximation

        double halfWidth = width / 2;
        double halfHeight = height / 2;

        // This is a power mean of the semi-axes with exponent k = ELLIPSE_PERIMETER_CONSTANT. For
        // a circle of diameter 2, the halves are 1 and 1, so h = 2, h^(1/k) = pi/2, and
        // multiplying by 4 gives 2*pi, the exact circumference.
        double h = Math.Pow(halfWidth, ELLIPSE_PERIMETER_CONSTANT) +
            Math.Pow(halfHeight, ELLIPSE_PERIMETER_CONSTANT);
        return 4 * Math.Pow(h, 1 / ELLIPSE_PERIMETER_CONSTANT);
    }
    #endregion

    #region protected double PolygonArea(ImGearPoint[] points
    [Obsolete("PolygonArea is an internal method which will be removed from the public API in a future release.")]
    protected static double PolygonArea(ImGearPoint[] points)
    {
        // Summation-based method for polygons
        double area = 0;
        for (int i = 0; i < points.Length; i++)
        {
            // j wraps to 0 on the last point, so the closing edge is included.
            int j = (i + 1) % points.Length;
            double delta1 = points[i].X;
            double delta2 = points[j].X;
            double deltaY = points[i].Y - points[j].Y;
            // Each edge adds (yi - yj) * (xi + xj) / 2. For the unit square
            // (0,0),(1,0),(1,1),(0,1) the terms are 0, -1, 0 and 0; the sum of -1 gives an area of
            // 1.
            double product = deltaY * (delta1 + delta2) / 2;
            area += product;
        }
        // Abs makes the result independent of point order, whether clockwise or counter-clockwise;
        // an empty array gives 0.
        return Math.Abs(area);
    }
    #endregion

    #region protected double PolygonPerimeter(ImGearPoint[] points, bool isClosed)
    [Obsolete("PolygonPerimeter is an internal method which will be removed from the public API in a future release.")]
    protected static double PolygonPerimeter(ImGearPoint[] points, bool isClosed)
    {
        // Measure length by every interval
        double length = 0;
        // Adds the length of the difference point for each consecutive pair; fewer than two points
        // add nothing here.
        for (int i = 1; i < points.Length; i++)
        {
            ImGearPoint deltaPoint = new ImGearPoint(points[i], points[i - 1]);
            length += deltaPoint.Length;
        }

        // Adds the closing segment from the last point back to the first. With isClosed set and an
        // empty array, indexing points[-1] throws.
        if (isClosed)
        {
            ImGearPoint deltaPoint = new ImGearPoint(
                points[points.Length - 1],
                points[0]);
            length += deltaPoint.Length;
        }

        return length;
    }
    #endregion

    #region protected ImGearARTMark _mark
    [Obsolete("_mark is an internal property which will be removed from the public API in a future release.")]
    protected ImGearARTMark _mark;
    #endregion

    #region protected static double ELLIPSE_PERIMETER_CONSTANT
    [Obsolete("ELLIPSE_PERIMETER_CONSTANT is an internal property which will be removed from the public API in a future release.")]
    protected static double ELLIPSE_PERIMETER_CONSTANT = Math.Log(2) /
        Math.Log(1.5707963267948966);
    #endregion
}
#endregion
}
