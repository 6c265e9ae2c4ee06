/*
 * Builds the vector tokens that draw one line-series data point marker, either on the plot or as a
 * legend sample. The constructor fixes the marker style once, reads the marker's shape properties
 * and size, then sizes the bounding box. GenerateMarkerTokenList later switches on that style to
 * one generator per shape. Every generator starts from CreateBindingElement, which turns the
 * marker's line and fill styles into stroke width, dash, stroke colour and fill, and falls back to
 * the series default colour from the chart palette. The X, star and plus shapes can add a filled
 * square behind them and extra line tokens for the stroke.
 */
namespace ImageGear.Formats.Office.OpenXml.Draw.Charts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing.Charts;
    using DocumentFormat.OpenXml.Packaging;

    internal class DataPointMarker : LineSeriesGraphToken
    {
        /// <summary>
        /// Chart that supplies the images, the style used to resolve line colours and the palette
        /// used for fills and default colours.
        /// </summary>
        private readonly ChartDraw          _ownerChart;
        /// <summary>
        /// Series index, which picks both the default marker style and the default colour.
        /// </summary>
        private readonly uint               _index;
        private readonly MarkerStyleValues  _styleOfMarker;
        /// <summary>
        /// A legend marker ignores the explicit marker size, and a legend picture is scaled so its
        /// longer side is 7.
        /// </summary>
        private readonly bool               _inLegend;
        /// <summary>
        /// Edge length of the marker. Construct sets it and the generators use it, with half of it
        /// as the distance from the centre.
        /// </summary>
        private double                      _markerSize;

        public DataPointMarker ( LineSeriesInfo lineInfo )
            : this( lineInfo, false )
        {
        }

        /// <summary>
        /// Order matters: _inLegend must be set before Construct reads it, and the style and size
        /// must be set before UpdateBBox reads them. FillStyle is cleared first so that only what
        /// Construct assigns is seen. With no marker element it stays null, and
        /// CreateBindingElement then fills with the default colour.
        /// </summary>
        public DataPointMarker( LineSeriesInfo lineInfo, bool inLegend )
            : base( lineInfo.OwnerChart.OwnerDocument, lineInfo.OwnerChart.Document )
        {
            this._ownerChart    = lineInfo.OwnerChart;
            this._index         = lineInfo.Index;
            this._inLegend      = inLegend;
            this._styleOfMarker = GetMarkerStyle( lineInfo );

            this.FillStyle      = null;

            this.Construct( lineInfo.Marker );

            this.UpdateBBox();
        }

        /// <summary>
        /// Returns the explicit symbol unless the marker, the symbol or its value is missing or the
        /// value is Auto. In those cases the style cycles by series index. Example: Auto at index 3
        /// gives X.
        /// </summary>
        public static MarkerStyleValues GetMarkerStyle( LineSeriesInfo lineInfo )
        {
            if ( null == lineInfo.Marker )
                return DataPointMarker.GetDefaultStyle( lineInfo.Index );

            if ( null != lineInfo.Marker.Symbol )
                if ( null != lineInfo.Marker.Symbol.Val )
                    if ( MarkerStyleValues.Auto != lineInfo.Marker.Symbol.Val.Value )
                        return lineInfo.Marker.Symbol.Val.Value;

            return DataPointMarker.GetDefaultStyle( lineInfo.Index );
        }

        /// <summary>
        /// Cycle order for default styles. Picture and None are not in it, so a default never
        /// yields them.
        /// </summary>
        private static readonly MarkerStyleValues[] _markerStyles = 
        {
            MarkerStyleValues.Diamond,
            MarkerStyleValues.Square,
            MarkerStyleValues.Triangle,
            MarkerStyleValues.X,
            MarkerStyleValues.Star,
            MarkerStyleValues.Circle,
            MarkerStyleValues.Plus,
            MarkerStyleValues.Dot,
            MarkerStyleValues.Dash
        };

        /// <summary>
        /// Wraps the index with a modulo over the 9 entries. Example: index 10 gives 10 % 9 = 1,
        /// which is Square. A uint index can't go negative, so any value maps to a valid entry.
        /// </summary>
        private static MarkerStyleValues GetDefaultStyle( uint index )
        {
            int number = (int)( index % (uint)_markerStyles.Length );
            return _markerStyles[ number ];
        }

        /// <summary>
        /// Image lookups for picture fills go to the owning chart.
        /// </summary>
        public override ImagePart GetImage( string id )
        {
            return this._ownerChart.GetImage( id );
        }

        /// <summary>
        /// Builds the base path that every generator draws into. The stroke is 0.75 wide by
        /// default, or the line width times InchToPoint when the line style gives a positive width.
        /// </summary>
        public WindowsShape CreateBindingElement( ChartShape chartShape )
        {
            WindowsShape windowsShape = WindowsShape.Create( chartShape, NameOf.shp_v_marker );
            windowsShape.StrokeThickness            = 3.0 / 4.0;
            if ( null != this.LineStyle )
            {
                if ( this.LineStyle.Width > 0.0 )
                    windowsShape.StrokeThickness    = this.LineStyle.Width * TwipsUnitConverter.InchToPoint;

                windowsShape.StrokeDashArray        = this.LineStyle.GetStrokeDashArray();
                Color? strokeColor                  = this.LineStyle.LineColor( this._ownerChart.Style );
                // A null colour on a no-fill line stays null, so no outline is drawn. A null
                // colour on any other line falls back to the series colour.
                windowsShape.Stroke                 = strokeColor.HasValue || this.LineStyle.IsNoFill ? strokeColor : this.GetDefaultStrokeColor();
            }
            else
                windowsShape.Stroke                 = this.GetDefaultStrokeColor();

            // FillColor is cleared first so that only one of picture fill, brush or default colour
            // applies. FillBrush is set only for a non-picture fill style, and the open-shape
            // generators test exactly that.
            windowsShape.FillColor                  = null;
            if ( null != this.FillStyle )
            {
                if ( this.FillStyle.IsPictureFill )
                    this.SetFillPicture( windowsShape );
                else
                {
                    // The brush is laid out in a rectangle at the origin sized to the visual
                    // bounding box. Dash and Dot shrink that box before calling here, so the brush
                    // fits their thinner shape.
                    windowsShape.FillBrush          = this.FillStyle.Fill( this._ownerChart.ObjectRenderingContext.Palette, 
                        new Rect( 0.0, 0.0, this.Visual.BoundingBox.Width, this.Visual.BoundingBox.Height  ), 0.0 );
                }
            }
            else
                windowsShape.FillColor              = this.GetDefaultStrokeColor();

            return windowsShape;
        }

        /// <summary>
        /// Any style without a case, such as None, returns null, so callers must handle a null
        /// list. Auto never arrives here because GetMarkerStyle replaces it.
        /// </summary>
        public ICollection< IGraphToken > GenerateMarkerTokenList( ChartPosition position, ChartShape shape )
        {
            switch ( this._styleOfMarker )
            {
                case MarkerStyleValues.Diamond:
                    return this.GenerateDiamondList( position, shape );

                case MarkerStyleValues.Square:
                    return this.GenerateSquareList( position, shape );

                case MarkerStyleValues.Triangle:
                    return this.GenerateTriangleList( position, shape );

                case MarkerStyleValues.X:
                    return this.GenerateXList( position, shape );

                case MarkerStyleValues.Star:
                    return this.GenerateStarList( position, shape );

                case MarkerStyleValues.Circle:
                    return this.GenerateCircleList( position, shape );

                case MarkerStyleValues.Plus:
                    return this.GeneratePlusList( position, shape );

                case MarkerStyleValues.Dot:
                    return this.GenerateDotList( position, shape );

                case MarkerStyleValues.Dash:
                    return this.GenerateDashList( position, shape );

                case MarkerStyleValues.Picture:
                    return this.GeneratePictureList( position, shape );

                default:
                    return null;
            }
        }

        /// <summary>
        /// Draws the circle as two half-circle arcs with radius half the size. Example: size 8 at
        /// (10,10) moves to (6,10), arcs to (14,10), then arcs back to (6,10).
        /// </summary>
        private ICollection< IGraphToken > GenerateCircleList( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X - halfMarkerSize, position.Y, true );
            path.ArcTo                  ( halfMarkerSize, halfMarkerSize, 0.0, false, false, position.X + halfMarkerSize, position.Y, true );
            path.ArcTo                  ( halfMarkerSize, halfMarkerSize, 0.0, false, false, position.X - halfMarkerSize, position.Y, true );
            path.EndFigure();
            path.Close();

            List< IGraphToken > result  = new List< IGraphToken >();
            result.Add                  ( path );
            return result;
        }

        /// <summary>
        /// Places the vertices at top, right, bottom and left, each half the size from the centre,
        /// so the diamond spans the full marker size on both axes.
        /// </summary>
        private ICollection< IGraphToken > GenerateDiamondList( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X, position.Y - halfMarkerSize, true );
            path.LineTo                 ( position.X + halfMarkerSize, position.Y, true );
            path.LineTo                 ( position.X, position.Y + halfMarkerSize, true );
            path.LineTo                 ( position.X - halfMarkerSize, position.Y, true );
            path.EndFigure();
            path.Close();

            List< IGraphToken > result  = new List< IGraphToken >();
            result.Add                  ( path );
            return result;
        }

        /// <summary>
        /// Draws an axis-aligned square of the full marker size, centred on the point.
        /// </summary>
        private ICollection< IGraphToken > GenerateSquareList( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X - halfMarkerSize, position.Y - halfMarkerSize, true );
            path.LineTo                 ( position.X + halfMarkerSize, position.Y - halfMarkerSize, true );
            path.LineTo                 ( position.X + halfMarkerSize, position.Y + halfMarkerSize, true );
            path.LineTo                 ( position.X - halfMarkerSize, position.Y + halfMarkerSize, true );
            path.EndFigure();
            path.Close();

            List< IGraphToken > result  = new List< IGraphToken >();
            result.Add                  ( path );
            return result;
        }

        /// <summary>
        /// The star is three strokes through the centre: two diagonals like the X plus a vertical
        /// bar. Points 1–2 and 3–4 are the diagonals, and 5–6 is the vertical.
        /// </summary>
        private ICollection< IGraphToken > GenerateStarList( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;
            Point point1                = new Point( position.X + halfMarkerSize, position.Y + halfMarkerSize );
            Point point2                = new Point( position.X - halfMarkerSize, position.Y - halfMarkerSize );
            Point point3                = new Point( position.X - halfMarkerSize, position.Y + halfMarkerSize );
            Point point4                = new Point( position.X + halfMarkerSize, position.Y - halfMarkerSize );
            Point point5                = new Point( position.X, position.Y - halfMarkerSize );
            Point point6                = new Point( position.X, position.Y + halfMarkerSize );

            List< IGraphToken > result  = new List< IGraphToken >();

            WindowsShape path           = this.CreateBindingElement( shape );
            // A non-null FillBrush means a non-picture fill style was set. Because crossing lines
            // can't be filled, a filled square is added first so it sits earlier in the list than
            // the strokes.
            if ( null != path.FillBrush )
            {
                WindowsShape baseShape  = this.CreateBoundingPath( position, shape );
                result.Add              ( baseShape );
            }
            // The stroke path itself is left open and unfilled.
            path.FillBrush              = null;
            path.IsClosed               = false;
            path.BeginFigure();
            path.MoveTo                 ( point1.X, point1.Y, true );
            path.LineTo                 ( point2.X, point2.Y, true );
            // Each MoveTo starts a separate segment, so the three strokes are not joined.
            path.MoveTo                 ( point3.X, point3.Y, true );
            path.LineTo                 ( point4.X, point4.Y, true );
            path.MoveTo                 ( point5.X, point5.Y, true );
            path.LineTo                 ( point6.X, point6.Y, true );
            path.EndFigure();
            path.Close                  ();

            result.Add                  ( path );

            // Adds the line style's extra top and bottom tokens for each stroke, reusing this
            // path's thickness and colour.
            this.AddLineToken           ( point1, point2, path.StrokeThickness, path.Stroke, shape, result );
            this.AddLineToken           ( point3, point4, path.StrokeThickness, path.Stroke, shape, result );
            this.AddLineToken           ( point5, point6, path.StrokeThickness, path.Stroke, shape, result );

            return result;
        }

        /// <summary>
        /// Same scheme as the star without the vertical bar: an optional filled square, then two
        /// open diagonal strokes plus their line tokens.
        /// </summary>
        private ICollection< IGraphToken > GenerateXList( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;
            Point point1                = new Point( position.X + halfMarkerSize, position.Y + halfMarkerSize );
            Point point2                = new Point( position.X - halfMarkerSize, position.Y - halfMarkerSize );
            Point point3                = new Point( position.X - halfMarkerSize, position.Y + halfMarkerSize );
            Point point4                = new Point( position.X + halfMarkerSize, position.Y - halfMarkerSize );

            List< IGraphToken > result  = new List< IGraphToken >();

            WindowsShape path           = this.CreateBindingElement( shape );
            if ( null != path.FillBrush )
            {
                WindowsShape baseShape  = this.CreateBoundingPath( position, shape );
                result.Add              ( baseShape );
            }
            path.FillBrush              = null;
            path.IsClosed               = false;
            path.BeginFigure();
            path.MoveTo                 ( point1.X, point1.Y, true );
            path.LineTo                 ( point2.X, point2.Y, true );
            path.MoveTo                 ( point3.X, point3.Y, true );
            path.LineTo                 ( point4.X, point4.Y, true );
            path.EndFigure();
            path.Close                  ();

            result.Add                  ( path );

            this.AddLineToken           ( point1, point2, path.StrokeThickness, path.Stroke, shape, result );
            this.AddLineToken           ( point3, point4, path.StrokeThickness, path.Stroke, shape, result );
            return result;
        }

        /// <summary>
        /// Does nothing without a line style. Either created token may be null, and AddToken skips
        /// a null token.
        /// </summary>
        private void AddLineToken( Point point1, Point point2, double strokeThickness,
            Color? stroke, ChartShape parentShape, List<IGraphToken> tokenList )
        {
            if ( null == this.LineStyle )
                return;
            
            IGraphToken token1          = this.LineStyle.CreateTopToken( point1, point2, strokeThickness, parentShape, null );
            this.AddToken               ( token1, stroke, tokenList );
            IGraphToken token2          = this.LineStyle.CreateBottomToken( point1, point2, strokeThickness, parentShape, null );
            this.AddToken               ( token2, stroke, tokenList );
        }

        /// <summary>
        /// Apex at top centre with the base along the bottom edge, so the triangle fills the full
        /// marker width and height.
        /// </summary>
        private ICollection< IGraphToken > GenerateTriangleList( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X, position.Y - halfMarkerSize, true );
            path.LineTo                 ( position.X + halfMarkerSize, position.Y + halfMarkerSize, true );
            path.LineTo                 ( position.X - halfMarkerSize, position.Y + halfMarkerSize, true );
            path.EndFigure();
            path.Close();

            List< IGraphToken > result  = new List< IGraphToken >();
            result.Add                  ( path );
            return result;
        }

        /// <summary>
        /// Same scheme as X with a horizontal and a vertical stroke through the centre instead of
        /// diagonals.
        /// </summary>
        private ICollection< IGraphToken > GeneratePlusList( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;
            Point point1                = new Point( position.X - halfMarkerSize, position.Y );
            Point point2                = new Point( position.X + halfMarkerSize, position.Y );
            Point point3                = new Point( position.X, position.Y - halfMarkerSize );
            Point point4                = new Point( position.X, position.Y + halfMarkerSize );

            List< IGraphToken > result  = new List< IGraphToken >();

            WindowsShape path           = this.CreateBindingElement( shape );
            if ( null != path.FillBrush )
            {
                WindowsShape baseShape  = this.CreateBoundingPath( position, shape );
                result.Add              ( baseShape );
            }
            path.FillBrush              = null;
            path.IsClosed               = false;
            path.BeginFigure();
            path.MoveTo                 ( point1.X, point1.Y, true );
            path.LineTo                 ( point2.X, point2.Y, true );
            path.MoveTo                 ( point3.X, point3.Y, true );
            path.LineTo                 ( point4.X, point4.Y, true );
            path.EndFigure();
            path.Close                  ();

            result.Add                  ( path );

            this.AddLineToken           ( point1, point2, path.StrokeThickness, path.Stroke, shape, result );
            this.AddLineToken           ( point3, point4, path.StrokeThickness, path.Stroke, shape, result );
            return result;
        }

        /// <summary>
        /// A flat bar as wide as the marker and one fifth as tall. Example: size 10 gives a 10 × 2
        /// rectangle.
        /// </summary>
        private ICollection< IGraphToken > GenerateDashList( ChartPosition position, ChartShape shape )
        {
            double halfWidth            = this._markerSize / 2.0;
            double halfHeight           = halfWidth / 5.0;

            // The box height is changed before CreateBindingElement so the fill brush matches the
            // bar. The change stays on the visual after this call.
            this.Visual.BoundingBox.Height = halfHeight * 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X - halfWidth, position.Y - halfHeight, true );
            path.LineTo                 ( position.X + halfWidth, position.Y - halfHeight, true );
            path.LineTo                 ( position.X + halfWidth, position.Y + halfHeight, true );
            path.LineTo                 ( position.X - halfWidth, position.Y + halfHeight, true );
            path.EndFigure();
            path.Close();

            List< IGraphToken > result  = new List< IGraphToken >();
            result.Add                  ( path );
            return result;
        }

        /// <summary>
        /// A rectangle half the marker size wide and one fifth of it high, starting at the point's
        /// x and extending right. Example: size 10 gives 5 × 2, from x to x+5.
        /// </summary>
        private ICollection< IGraphToken > GenerateDotList( ChartPosition position, ChartShape shape )
        {
            double linesHalfHeight      = this._markerSize / 2.0;
            double linesHalfWidth       = linesHalfHeight / 5.0;

            // The box is resized before CreateBindingElement so the fill brush matches. Like Dash,
            // this changes the stored box.
            this.Visual.BoundingBox.Width  = linesHalfHeight;
            this.Visual.BoundingBox.Height = linesHalfWidth * 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X, position.Y - linesHalfWidth, true );
            path.LineTo                 ( position.X + linesHalfHeight, position.Y - linesHalfWidth, true );
            path.LineTo                 ( position.X + linesHalfHeight, position.Y + linesHalfWidth, true );
            path.LineTo                 ( position.X, position.Y + linesHalfWidth, true );
            path.EndFigure();
            path.Close();

            List< IGraphToken > result  = new List< IGraphToken >();
            result.Add                  ( path );
            return result;
        }

        /// <summary>
        /// Sized from BBox, not from _markerSize, so the rectangle follows the picture dimensions
        /// that UpdateBBox worked out, centred on the point.
        /// </summary>
        private ICollection< IGraphToken > GeneratePictureList( ChartPosition position, ChartShape shape )
        {
            double halfWidth            = this.BBox.Width / 2.0;
            double halfHeight           = this.BBox.Height / 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X - halfWidth, position.Y - halfHeight, true );
            path.LineTo                 ( position.X + halfWidth, position.Y - halfHeight, true );
            path.LineTo                 ( position.X + halfWidth, position.Y + halfHeight, true );
            path.LineTo                 ( position.X - halfWidth, position.Y + halfHeight, true );
            path.EndFigure();
            path.Close();

            List< IGraphToken > result  = new List< IGraphToken >();
            result.Add                  ( path );
            return result;
        }

        /// <summary>
        /// Skips null tokens. An open WindowsShape gets no fill; a closed shape, or a token that is
        /// not a WindowsShape, is filled with the stroke colour.
        /// </summary>
        private void AddToken( IGraphToken token, Color? stroke, List<IGraphToken> tokenList )
        {
            if ( null == token )
                return;

            token.Stroke                = stroke;
            WindowsShape path           = token as WindowsShape;
            token.FillColor             = ( null != path && ! path.IsClosed ) ? (Color?)null : token.Stroke;
            tokenList.Add               ( token );
        }

        /// <summary>
        /// Square of the full marker size behind the X, star and plus strokes. It keeps the fill
        /// that CreateBindingElement applies.
        /// </summary>
        private WindowsShape CreateBoundingPath( ChartPosition position, ChartShape shape )
        {
            double halfMarkerSize       = this._markerSize / 2.0;

            WindowsShape path           = this.CreateBindingElement( shape );
            path.IsClosed               = true;
            path.BeginFigure();
            path.MoveTo                 ( position.X - halfMarkerSize, position.Y - halfMarkerSize, true );
            path.LineTo                 ( position.X + halfMarkerSize, position.Y - halfMarkerSize, true );
            path.LineTo                 ( position.X + halfMarkerSize, position.Y + halfMarkerSize, true );
            path.LineTo                 ( position.X - halfMarkerSize, position.Y + halfMarkerSize, true );
            path.EndFigure();
            path.Close();

            return path;
        }

        /// <summary>
        /// Uses the same per-series default as LineSeriesInfo, taken from the series index and the
        /// chart palette.
        /// </summary>
        private Color GetDefaultStrokeColor()
        {
            return LineSeriesInfo.GetDefaultStrokeColor( this._index, this._ownerChart.ObjectRenderingContext.Palette );
        }

        /// <summary>
        /// The default size is set before the null check, so a series with no marker element still
        /// gets it. In a legend any explicit size is ignored, so legend samples keep the default.
        /// </summary>
        private void Construct( Marker marker )
        {
            this._markerSize            = 7.0 * TwipsUnitConverter.InchToPoint;
            if ( null == marker )
                return;

            base.Construct              ( marker.ChartShapeProperties );

            if ( ! this._inLegend )
                if ( null != marker.Size )
                    if ( null != marker.Size.Val )
                        this._markerSize = marker.Size.Val.Value * TwipsUnitConverter.InchToPoint;
        }

        /// <summary>
        /// For a picture marker with a picture fill, the image is loaded only to learn its natural
        /// size. Example in a legend: a 28 × 14 picture gives scale 7/28 = 0.25, so the box is 7 ×
        /// 3.5. Outside a legend the natural size is kept. Any other case, including Picture
        /// without a picture fill, uses a square of _markerSize.
        /// </summary>
        private void UpdateBBox()
        {
            if ( MarkerStyleValues.Picture == this._styleOfMarker
                && null != this.FillStyle
                && this.FillStyle.IsPictureFill )
            {
                ImageShape picture      = ImageShape.Create( this.Visual.BindingElement, this.FillStyle.Image.GetStream(), 0, 0,
                    this.FillStyle.BlipFill, this.Document );
                double scale            = 1.0;
                if ( this._inLegend )
                    scale               = 7.0 / Math.Max( picture.BoundingBox.Width, picture.BoundingBox.Height );

                this.Visual.BoundingBox.Width  = picture.BoundingBox.Width * scale;
                this.Visual.BoundingBox.Height = picture.BoundingBox.Height * scale;
                return;
            }

            this.Visual.BoundingBox.Width  = this._markerSize;
            this.Visual.BoundingBox.Height = this._markerSize;
        }
    }
}
