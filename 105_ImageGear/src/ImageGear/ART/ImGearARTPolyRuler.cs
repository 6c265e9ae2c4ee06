/*
 * Implements a polyline ruler annotation mark that keeps every setting and its vertex list in a
 * single XML data object, and serialization hands that same object out. Property setters check
 * access rights, write to the XML object, and raise PropertyChanged only when the value changes.
 * Point edits raise PointAdded, PointChanged or PointsRemoved through lock-free event accessors.
 * Length adds up the segment lengths, scaled by the X and Y aspect ratios and, on absolute-aspect
 * pages, by the page resolution; MeasurementUnit maps between those ratios and a named unit.
 * Drawing first sizes a screen rectangle with CalculateRect, then Render draws the polyline, end
 * ticks and length label into an offscreen bitmap, and Draw blends that bitmap onto the target at
 * the mark's opacity.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Text;
using System.Globalization;

using AnnotationConversion;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;



namespace ImageGear.ART
{

    #region ImGearARTPolyRuler Class

    /// <summary>
    /// A polyline ruler mark. The constructors need a non-empty point array because they seed the
    /// bounds from points[0]. GetRenderBounds, Render and DrawLineHead read the second and
    /// second-to-last vertex, so drawing expects at least two points. Everything persistent lives
    /// in P_ImGearARTPolyRulerXML; only the event delegates and the legacy flag are held outside
    /// it.
    /// </summary>
    public class ImGearARTPolyRuler : ImGearARTMark, IImGearARTPolyRuler
    {

        #region Private Variables

        /// <summary>
        /// Single backing store for all of the mark's data: vertices, bounds, line, font, label and
        /// aspect ratios. The public constructors start from the converter's default ruler data and
        /// overwrite the points, the bounds and selected settings. Any setting they do not touch,
        /// such as CapStyle and JoinStyle, keeps its default value. GetXmlData returns this same
        /// object, not a copy.
        /// </summary>
        private ImGearARTPolyRulerXML P_ImGearARTPolyRulerXML = ArtPageConverter.CreateXmlDefaultPolyRuler();

        /// <summary>
        /// Delegate chains behind the three point events. They are read and replaced only through
        /// the CompareExchange loops in the event accessors and are invoked by the matching On
        /// methods.
        /// </summary>
        private ImGearARTMarkPointEventHandler PointAddedEventHandlers;
        private ImGearARTMarkPointEventHandler PointChangedEventHandlers;
        private ImGearARTMarkEventHandler PointsRemovedEventHandlers;

        /// <summary>
        /// Captured once from the global ImGearART setting when the mark is created, so changing
        /// the global afterwards does not affect existing marks. When true, Render passes
        /// StartLineLength and EndLineLength to DrawLineHead as they are; when false, it converts
        /// them with ToPixelLength first.
        /// </summary>
        private bool legacyRulerAppearanceModeEnabled = ImGearART.IsLegacyRulerAppearanceModeEnabled;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a ruler with default styling and the default label. An empty array throws when
        /// points[0] is read.
        /// </summary>
        public ImGearARTPolyRuler(ImGearPoint[] points, IImGearRGBQuad color) :
            base(ImGearARTMarkType.POLYRULER)
        {
            P_ImGearARTPolyRulerXML.Points = new ImGearARTXMLpoint[points.Length];

            // The bounds rectangle starts as a zero-size box on the first vertex and is passed to
            // Join for every vertex, including the first.
            ImGearRectangle rect = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);
            for (int i = 0; i < points.Length; i++)
            {
                P_ImGearARTPolyRulerXML.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                rect.Join(points[i]);
            }

            P_ImGearARTPolyRulerXML.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            this.Color = color;
            // The default label comes from the string table; only the fully specified constructor
            // takes the label as a parameter instead.
            Label = StringTable.GetString(1206);
        }

        /// <summary>
        /// Same as the first constructor, then sets the aspect ratios from the supplied resolution
        /// so that measured lengths are scaled.
        /// </summary>
        public ImGearARTPolyRuler(ImGearPoint[] points, IImGearRGBQuad color, IImGearResolution resolution) :
            base(ImGearARTMarkType.POLYRULER)
        {
            P_ImGearARTPolyRulerXML.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle rect = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);
            for (int i = 0; i < points.Length; i++)
            {
                P_ImGearARTPolyRulerXML.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                rect.Join(points[i]);
            }

            P_ImGearARTPolyRulerXML.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            this.Color = color;
            Label = StringTable.GetString(1206);

            // ConvertUnits is called with METERS on the passed-in object itself, before its
            // numerators and denominators are read below.
            resolution.ConvertUnits(ImGearResolutionUnits.METERS);
            // Each numerator is fixed at 1000 and each denominator is the rounded resolution ratio
            // for its axis. Example: a ratio of 11811/1 gives numerator 1000 and denominator
            // 11811, so an 11811-pixel horizontal segment measures 11811 * 1000 / 11811 = 1000 in
            // CalculateLength, before any resolution factor. A measurementScale of 1 leaves the
            // denominators as rounded.
            int resolutionScale = 1000;
            int measurementScale = 1;
            AspectNumeratorX = AspectNumeratorY = resolutionScale;
            AspectDenominatorX = measurementScale * (int)Math.Round((double)resolution.XNumerator / resolution.XDenominator);
            AspectDenominatorY = measurementScale * (int)Math.Round((double)resolution.YNumerator / resolution.YDenominator);
        }

        /// <summary>
        /// Fully specified constructor. It copies the points and bounds as the others do, then
        /// assigns every style, aspect and font value through the public setters. Each assignment
        /// therefore passes the Edit access check and raises PropertyChanged when it differs from
        /// the default.
        /// </summary>
        public ImGearARTPolyRuler(ImGearPoint[] points, IImGearRGBQuad color, ImGearARTPenStyle style, int width,
            int opacity, int aspectNumeratorX, int aspectDenominatorX, int aspectNumeratorY, int aspectDenominatorY,
            int startLineLength, int endLineLength, int precision, string label, string fontName, float fontSize,
            ImGearARTFontStyles fontStyle) :
            base(ImGearARTMarkType.POLYRULER)
        {
            P_ImGearARTPolyRulerXML.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle rect = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);
            for (int i = 0; i < points.Length; i++)
            {
                P_ImGearARTPolyRulerXML.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                rect.Join(points[i]);
            }

            P_ImGearARTPolyRulerXML.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            this.Color = color;
            this.Width = width;
            this.Style = style;
            this.Opacity = opacity;
            this.AspectNumeratorX = aspectNumeratorX;
            this.AspectDenominatorX = aspectDenominatorX;
            this.AspectNumeratorY = aspectNumeratorY;
            this.AspectDenominatorY = aspectDenominatorY;
            this.StartLineLength = startLineLength;
            this.EndLineLength = endLineLength;
            this.Precision = precision;
            this.Label = label;
            this.FontName = fontName;
            this.FontSize = fontSize;
            this.FontStyleART = fontStyle;
        }
        #endregion

        #region Constructors used for serialization

        /// <summary>
        /// Used when loading. It adopts the given XML object as the backing store, shared with the
        /// caller, without copying it or recomputing bounds.
        /// </summary>
        internal ImGearARTPolyRuler(ImGearARTPolyRulerXML xmlFieldPolyRuler)
            : base(ImGearARTMarkType.POLYRULER)
        {
            P_ImGearARTPolyRulerXML = xmlFieldPolyRuler;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The event accessors are lock-free. Each pass reads the current delegate chain, builds
        /// the combined or reduced chain, and publishes it with CompareExchange only if the field
        /// still holds the chain that was read. If another thread changed the field in between, the
        /// returned value differs and the loop retries with the fresh chain, so concurrent
        /// subscriptions are not lost.
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointAdded
        {
            add
            {
                ImGearARTMarkPointEventHandler PointAddedEventHandlersIn;
                ImGearARTMarkPointEventHandler PointAddedEventHandlersOut;
                do
                {
                    PointAddedEventHandlersIn = this.PointAddedEventHandlers;
                    ImGearARTMarkPointEventHandler PointAddedEventHandlersTemp = PointAddedEventHandlersIn + value;
                    PointAddedEventHandlersOut = System.Threading.Interlocked.CompareExchange(
                        ref this.PointAddedEventHandlers, PointAddedEventHandlersTemp, PointAddedEventHandlersIn);
                }
                while (PointAddedEventHandlersOut != PointAddedEventHandlersIn);
            }
            remove
            {
                ImGearARTMarkPointEventHandler PointAddedEventHandlersIn;
                ImGearARTMarkPointEventHandler PointAddedEventHandlersOut;
                do
                {
                    PointAddedEventHandlersIn = this.PointAddedEventHandlers;
                    ImGearARTMarkPointEventHandler PointAddedEventHandlersTemp = PointAddedEventHandlersIn - value;
                    PointAddedEventHandlersOut = System.Threading.Interlocked.CompareExchange(
                        ref this.PointAddedEventHandlers, PointAddedEventHandlersTemp, PointAddedEventHandlersIn);
                }
                while (PointAddedEventHandlersOut != PointAddedEventHandlersIn);
            }
        }
        /// <summary>
        /// Raised by AddPoint after the new vertex is stored, so handlers already see the increased
        /// NumberOfPoints.
        /// </summary>
        protected void OnPointAdded(ImGearARTMarkPointEventArgs e)
        {
            if (this.PointAddedEventHandlers != null)
            {
                this.PointAddedEventHandlers(this, e);
            }
        }

        /// <summary>
        /// Uses the same CompareExchange retry pattern as PointAdded.
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointChanged
        {
            add
            {
                ImGearARTMarkPointEventHandler PointChangedEventHandlersIn;
                ImGearARTMarkPointEventHandler PointChangedEventHandlersOut;
                do
                {
                    PointChangedEventHandlersIn = this.PointChangedEventHandlers;
                    ImGearARTMarkPointEventHandler PointChangedEventHandlersTemp = PointChangedEventHandlersIn + value;
                    PointChangedEventHandlersOut = System.Threading.Interlocked.CompareExchange(
                        ref this.PointChangedEventHandlers, PointChangedEventHandlersTemp, PointChangedEventHandlersIn);
                }
                while (PointChangedEventHandlersOut != PointChangedEventHandlersIn);
            }
            remove
            {
                ImGearARTMarkPointEventHandler PointChangedEventHandlersIn;
                ImGearARTMarkPointEventHandler PointChangedEventHandlersOut;
                do
                {
                    PointChangedEventHandlersIn = this.PointChangedEventHandlers;
                    ImGearARTMarkPointEventHandler PointChangedEventHandlersTemp = PointChangedEventHandlersIn - value;
                    PointChangedEventHandlersOut = System.Threading.Interlocked.CompareExchange(
                        ref this.PointChangedEventHandlers, PointChangedEventHandlersTemp, PointChangedEventHandlersIn);
                }
                while (PointChangedEventHandlersOut != PointChangedEventHandlersIn);
            }
        }
        /// <summary>
        /// Raised by SetPoint, and therefore once per vertex during Scale, with the index and both
        /// the old and the new position.
        /// </summary>
        protected void OnPointChanged(ImGearARTMarkPointEventArgs e)
        {
            if (this.PointChangedEventHandlers != null)
            {
                this.PointChangedEventHandlers(this, e);
            }
        }

        /// <summary>
        /// Uses the same CompareExchange retry pattern as PointAdded.
        /// </summary>
        public event ImGearARTMarkEventHandler PointsRemoved
        {
            add
            {
                ImGearARTMarkEventHandler PointsRemovedEventHandlersIn;
                ImGearARTMarkEventHandler PointsRemovedEventHandlersOut;
                do
                {
                    PointsRemovedEventHandlersIn = this.PointsRemovedEventHandlers;
                    ImGearARTMarkEventHandler PointsRemovedEventHandlersTemp = PointsRemovedEventHandlersIn + value;
                    PointsRemovedEventHandlersOut = System.Threading.Interlocked.CompareExchange(
                        ref this.PointsRemovedEventHandlers, PointsRemovedEventHandlersTemp, PointsRemovedEventHandlersIn);
                }
                while (PointsRemovedEventHandlersOut != PointsRemovedEventHandlersIn);
            }
            remove
            {
                ImGearARTMarkEventHandler PointsRemovedEventHandlersIn;
                ImGearARTMarkEventHandler PointsRemovedEventHandlersOut;
                do
                {
                    PointsRemovedEventHandlersIn = this.PointsRemovedEventHandlers;
                    ImGearARTMarkEventHandler PointsRemovedEventHandlersTemp = PointsRemovedEventHandlersIn - value;
                    PointsRemovedEventHandlersOut = System.Threading.Interlocked.CompareExchange(
                        ref this.PointsRemovedEventHandlers, PointsRemovedEventHandlersTemp, PointsRemovedEventHandlersIn);
                }
                while (PointsRemovedEventHandlersOut != PointsRemovedEventHandlersIn);
            }
        }
        /// <summary>
        /// Raised by RemovePoints after the shortened array is in place. The arguments carry the
        /// start index and the removed points.
        /// </summary>
        protected void OnPointsRemoved(ImGearARTMarkEventArgs e)
        {
            if (this.PointsRemovedEventHandlers != null)
            {
                this.PointsRemovedEventHandlers(this, e);
            }
        }

        #endregion

        #region Properties

        #region Public, Read/Write

        /// <summary>
        /// The property setters in this class share one shape: check Edit rights, compare with the
        /// stored value, read the old value through the getter (which also checks View rights),
        /// write the XML field, then raise PropertyChanged. Setting an unchanged value raises
        /// nothing.
        /// </summary>
        public override Boolean Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.Mark.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Mark.Visible != value)
                {
                    Boolean oldValue = Visible;
                    P_ImGearARTPolyRulerXML.Mark.Visible = value;
                    OnPropertyChanged("Visible", oldValue, value);
                }
            }
        }
        #endregion

        #region Public, Read-only

        /// <summary>
        /// Read from the XML mark data, which InitializeType writes.
        /// </summary>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTMarkType)P_ImGearARTPolyRulerXML.Mark.Type;
            }
        }

        /// <summary>
        /// Computed from the current vertices on each call rather than from the stored XML bounds,
        /// which only the constructors, Move and Refresh update. The box starts as a zero-size
        /// rectangle at vertex 0, and each later vertex is joined in. With no vertices, GetPoint(0)
        /// throws.
        /// </summary>
        public override ImGearRectangle Bounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                ImGearPoint point = GetPoint(0);
                ImGearRectangle rect = new ImGearRectangle(point.X, point.Y, 0, 0);

                for (int i = 1; i < NumberOfPoints; i++)
                {
                    rect.Join(GetPoint(i));
                }

                return rect;
            }
        }

        /// <summary>
        /// Each read builds a new array converted from the XML points, so changes to the returned
        /// array do not affect the mark. GetRenderBounds, Render, CalculateRect and CalculateLength
        /// read this property many times, and each read allocates a fresh copy.
        /// </summary>
        [Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTPolyRuler.SelectionPoints property instead.")]
        public ImGearPoint[] Points
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                ImGearPoint[] pts = new ImGearPoint[NumberOfPoints];
                for (int i = 0; i < pts.GetLength(0); ++i)
                {
                    pts[i] = ArtPageConverter.PointFromCoords(P_ImGearARTPolyRulerXML.Points[i].X, P_ImGearARTPolyRulerXML.Points[i].Y);
                }

                return pts;
            }
        }

        /// <summary>
        /// Appends one vertex at the end. Array.Resize replaces the XML array with one that is a
        /// slot longer, and NumberOfPoints is read again afterwards, so NumberOfPoints - 1 is the
        /// new last slot. With 3 vertices, the array grows to 4 and the point is written at index
        /// 3. Bounds are not recomputed here.
        /// </summary>
        public void AddPoint(ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Edit);
            Array.Resize(ref P_ImGearARTPolyRulerXML.Points, this.NumberOfPoints + 1);
            P_ImGearARTPolyRulerXML.Points[this.NumberOfPoints - 1] = ArtPageConverter.XmlPointFromPoint(point);
            OnPointAdded(new ImGearARTMarkPointEventArgs(point, this));
        }

        /// <summary>
        /// Deletes count vertices starting at index by building a new array. The prefix before
        /// index is copied unchanged, and the tail after the removed range is shifted down by
        /// count. Example: 5 vertices, index 1, count 2 give [p0, p3, p4] and report [p1, p2] as
        /// removed.
        /// </summary>
        public void RemovePoints(int index, int count)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            // Rejects a range that runs past the end; for example, index 3 with count 3 on 5
            // vertices throws.
            if (index + count > NumberOfPoints)
            {
                ImGearException.ThrowError(ImGearErrorCodes.VALUE_OUT_OF_RANGE, StringTable.GetString(2000));
            }

            int newNumberOfPoints = NumberOfPoints - count;
            ImGearARTXMLpoint[] newPoints = new ImGearARTXMLpoint[newNumberOfPoints];

            int k;
            for (k = 0; k < index; k++)
            {
                newPoints[k] = P_ImGearARTPolyRulerXML.Points[k];
            }

            for (k = index + count; k < P_ImGearARTPolyRulerXML.Points.Length; k++)
            {
                newPoints[k - count] = P_ImGearARTPolyRulerXML.Points[k];
            }

            // The removed points are read from the old array, which stays in place until the
            // assignment below, so this step must come before the swap.
            ImGearPoint[] removedPoints = new ImGearPoint[count];
            for (int i = 0; i < count; i++)
            {
                removedPoints[i] = ArtPageConverter.PointFromXml(P_ImGearARTPolyRulerXML.Points[i + index]);
            }

            P_ImGearARTPolyRulerXML.Points = newPoints;

            OnPointsRemoved(new PointsRemovedArgs(index, removedPoints, this));
        }

        [Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTPolyRuler.SelectionPoints.Count property instead.")]
        public int NumberOfPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                // The count is the length of the XML point array.
                return P_ImGearARTPolyRulerXML.Points.GetLength(0);
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
            }
        }

        /// <summary>
        /// Stored in the XML line data as an XML RGB value. Each read converts it back into a new
        /// IImGearRGBQuad.
        /// </summary>
        public IImGearRGBQuad Color
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ArtPageConverter.RgbQuadFromXml(P_ImGearARTPolyRulerXML.Line.Color));
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                ImGearARTXMLrgb color = ArtPageConverter.XmlRgbFromQuad(value);
                if (!ReferenceEquals(P_ImGearARTPolyRulerXML.Line.Color, color))
                {
                    IImGearRGBQuad oldValue = Color;
                    P_ImGearARTPolyRulerXML.Line.Color = color;
                    OnPropertyChanged("Color", oldValue, value);
                }
            }
        }

        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.Line.Width;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Line.Width != value)
                {
                    int oldValue = Width;
                    P_ImGearARTPolyRulerXML.Line.Width = value;
                    OnPropertyChanged("Width", oldValue, value);
                }
            }
        }

        public ImGearARTPenStyle Style
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTPenStyle)P_ImGearARTPolyRulerXML.Line.Style;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Line.Style != (int)value)
                {
                    ImGearARTPenStyle oldValue = Style;
                    P_ImGearARTPolyRulerXML.Line.Style = (int)value;
                    OnPropertyChanged("Style", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Stored as given. Draw divides it by 255 to get the alpha multiplier, so 255 is fully
        /// opaque and 0 is invisible.
        /// </summary>
        public int Opacity
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.Opacity;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Opacity != value)
                {
                    int oldValue = Opacity;
                    P_ImGearARTPolyRulerXML.Opacity = value;
                    OnPropertyChanged("Opacity", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The four aspect values form two ratios, numerator over denominator for each axis, which
        /// CalculateLength multiplies into the raw pixel deltas. When all four are zero, lengths
        /// are raw pixel distances.
        /// </summary>
        public int AspectNumeratorX
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.AspectNumeratorX;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.AspectNumeratorX != value)
                {
                    int oldValue = AspectNumeratorX;
                    P_ImGearARTPolyRulerXML.AspectNumeratorX = value;
                    OnPropertyChanged("AspectNumeratorX", oldValue, value);
                }
            }
        }

        public int AspectDenominatorX
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.AspectDenominatorX;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.AspectDenominatorX != value)
                {
                    int oldValue = AspectDenominatorX;
                    P_ImGearARTPolyRulerXML.AspectDenominatorX = value;
                    OnPropertyChanged("AspectDenominatorX", oldValue, value);
                }
            }
        }

        public int AspectNumeratorY
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.AspectNumeratorY;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.AspectNumeratorY != value)
                {
                    int oldValue = AspectNumeratorY;
                    P_ImGearARTPolyRulerXML.AspectNumeratorY = value;
                    OnPropertyChanged("AspectNumeratorY", oldValue, value);
                }
            }
        }

        public int AspectDenominatorY
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.AspectDenominatorY;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.AspectDenominatorY != value)
                {
                    int oldValue = AspectDenominatorY;
                    P_ImGearARTPolyRulerXML.AspectDenominatorY = value;
                    OnPropertyChanged("AspectDenominatorY", oldValue, value);
                }
            }
        }

        public int StartLineLength
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.StartLineLength;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.StartLineLength != value)
                {
                    int oldValue = StartLineLength;
                    P_ImGearARTPolyRulerXML.StartLineLength = value;
                    OnPropertyChanged("StartLineLength", oldValue, value);
                }
            }
        }

        public int EndLineLength
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.EndLineLength;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.EndLineLength != value)
                {
                    int oldValue = EndLineLength;
                    P_ImGearARTPolyRulerXML.EndLineLength = value;
                    OnPropertyChanged("EndLineLength", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Number of decimals in the drawn length. Render caps it at 10, and CalculateRect also
        /// treats negative values as 0.
        /// </summary>
        public int Precision
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.Precision;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Precision != value)
                {
                    int oldValue = Precision;
                    P_ImGearARTPolyRulerXML.Precision = value;
                    OnPropertyChanged("Precision", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Unit text shown after the length. Before display, Render, CalculateRect and
        /// GetRenderBounds remove one string-table token from it and replace another, so the stored
        /// text and the drawn text can differ.
        /// </summary>
        public string Label
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.Label;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Label != value)
                {
                    string oldValue = Label;
                    P_ImGearARTPolyRulerXML.Label = value;
                    OnPropertyChanged("Label", oldValue, value);
                }
            }
        }

        public string FontName
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.Font.Name;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Font.Name != value)
                {
                    string oldValue = FontName;
                    P_ImGearARTPolyRulerXML.Font.Name = value;
                    OnPropertyChanged("FontName", oldValue, value);
                }
            }
        }

        public float FontSize
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (float)P_ImGearARTPolyRulerXML.Font.Size;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Font.Size != value)
                {
                    float oldValue = FontSize;
                    P_ImGearARTPolyRulerXML.Font.Size = value;
                    OnPropertyChanged("FontSize", oldValue, value);
                }
            }
        }

        public ImGearARTFontStyles FontStyleART
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTFontStyles)P_ImGearARTPolyRulerXML.Font.Style;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Font.Style != (int)value)
                {
                    ImGearARTFontStyles oldValue = FontStyleART;
                    P_ImGearARTPolyRulerXML.Font.Style = (int)value;
                    OnPropertyChanged("FontStyleART", oldValue, value);
                }
            }
        }

        public bool FontDisablePPM
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.Font.DisablePPM;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.Font.DisablePPM != value)
                {
                    Boolean oldValue = FontDisablePPM;
                    P_ImGearARTPolyRulerXML.Font.DisablePPM = value;
                    OnPropertyChanged("FontDisablePPM", oldValue, value);
                }
            }
        }

        /// <summary>
        /// When false, Render skips the label, and CalculateRect and GetRenderBounds reserve no
        /// room for it.
        /// </summary>
        public Boolean IsLabelVisible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return P_ImGearARTPolyRulerXML.IsLabelVisible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (P_ImGearARTPolyRulerXML.IsLabelVisible != value)
                {
                    Boolean oldValue = IsLabelVisible;
                    P_ImGearARTPolyRulerXML.IsLabelVisible = value;
                    OnPropertyChanged("IsLabelVisible", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Selection handles follow the vertex list rather than a bounding box.
        /// </summary>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ImGearARTSelectionType.PointList;
            }
        }

        /// <summary>
        /// Copies the vertices into a new list and wraps it as read-only. The collection is a
        /// snapshot and does not follow later edits.
        /// </summary>
        public override ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                List<ImGearPoint> points = new List<ImGearPoint>(this.Points);
                return points.AsReadOnly();
            }
        }

        /// <summary>
        /// Render maps only Flat and Round onto the GDI+ pen; other values leave the pen's caps as
        /// created. GetRenderBounds passes the value to AnnotationGeometry unchanged.
        /// </summary>
        public ImGearARTCapStyle CapStyle
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTCapStyle)P_ImGearARTPolyRulerXML.CapStyle;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                int capStyle = (int)value;
                if (P_ImGearARTPolyRulerXML.CapStyle != capStyle)
                {
                    ImGearARTCapStyle oldValue = CapStyle;
                    P_ImGearARTPolyRulerXML.CapStyle = capStyle;
                    OnPropertyChanged("CapStyle", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Render maps only Miter and Round onto the pen's LineJoin; other values leave the pen's
        /// join as created.
        /// </summary>
        public ImGearARTJoinStyle JoinStyle
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTJoinStyle)P_ImGearARTPolyRulerXML.JoinStyle;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                int joinStyle = (int)value;
                if (P_ImGearARTPolyRulerXML.JoinStyle != joinStyle)
                {
                    ImGearARTJoinStyle oldValue = JoinStyle;
                    P_ImGearARTPolyRulerXML.JoinStyle = joinStyle;
                    OnPropertyChanged("JoinStyle", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Requires the mark to belong to a group on a page, otherwise it throws. On an
        /// absolute-aspect page, the page resolution is passed to CalculateLength, and a missing
        /// resolution throws. On other pages, only the aspect ratios apply.
        /// </summary>
        public double Length
        {
            get
            {
                if (this.ParentGroup == null || this.ParentGroup.ParentPage == null)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_TYPE, StringTable.GetString(5640));
                }

                IImGearResolution resolution = null;
                if (this.ParentGroup.ParentPage.AspectKind == ImGearARTAspectKind.Absolute)
                {
                    resolution = this.ParentGroup.ParentPage.Resolution;
                    if (resolution == null)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, StringTable.GetString(927));
                    }
                }

                return this.CalculateLength(resolution);
            }
        }

        /// <summary>
        /// Maps the current aspect ratios to a named unit, with the same parent-page requirement as
        /// Length.
        /// </summary>
        public ImGearARTMeasurementUnit MeasurementUnit
        {
            get
            {
                if (this.ParentGroup == null || this.ParentGroup.ParentPage == null)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_TYPE, StringTable.GetString(5640));
                }

                // Differing X and Y ratios have no single unit, so a placeholder unit named
                // Undefined is returned. It carries the larger numerator and the larger
                // denominator; for example, 1/10 and 2/5 give 2/10.
                if ((this.AspectNumeratorX != this.AspectNumeratorY) || (this.AspectDenominatorX != this.AspectDenominatorY))
                {
                    return new ImGearARTMeasurementUnit("Undefined", string.Empty, Math.Max(this.AspectNumeratorX, this.AspectNumeratorY),
                        Math.Max(this.AspectDenominatorX, this.AspectDenominatorY));
                }

                // On absolute-aspect pages, the denominator is divided by the rounded X resolution
                // ratio before lookup. A denominator of 600 with a resolution of 300/1 becomes 2,
                // so Find is called with (AspectNumeratorX, 2). A resolution that rounds to 0
                // leaves the denominator unchanged instead of dividing by zero.
                int aspectDenominator = this.AspectDenominatorX;
                if (this.ParentGroup.ParentPage.AspectKind == ImGearARTAspectKind.Absolute)
                {
                    IImGearResolution resolution = this.ParentGroup.ParentPage.Resolution;
                    if (resolution == null)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, StringTable.GetString(927));
                    }

                    ScaleCalibration calibration = new ScaleCalibration();
                    calibration.Resolution = resolution;
                    int units = (int) Math.Round((double) calibration.Resolution.XNumerator / calibration.Resolution.XDenominator);
                    if (units != 0)
                    {
                        aspectDenominator /= units;
                    }
                }

                return ImGearARTMeasurementUnit.Find(this.AspectNumeratorX, aspectDenominator);
            }
            // Needs a parent page for its aspect kind. The change is applied through
            // ApplyMeasurementUnit, which raises its own property changes, and then one
            // MeasurementUnit change notice is raised.
            set
            {
                if (this.ParentGroup == null || this.ParentGroup.ParentPage == null)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_TYPE, StringTable.GetString(5737));
                }

                ApplyMeasurementUnit(value, this.ParentGroup.ParentPage.AspectKind);
                OnPropertyChanged("MeasurementUnit");
            }
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts one stored vertex to an ImGearPoint. An index outside 0 to NumberOfPoints - 1
        /// throws from the array access.
        /// </summary>
        public ImGearPoint GetPoint(int index)
        {
            CheckAccess(ImGearARTAccessRights.View);
            return ArtPageConverter.PointFromXml(P_ImGearARTPolyRulerXML.Points[index]);
        }

        /// <summary>
        /// Moving one vertex needs Resize rights, not Edit. The old value is read before the
        /// overwrite so that PointChanged can report both positions. Bounds are not updated here.
        /// </summary>
        public void SetPoint(int index, ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Resize);
            ImGearPoint oldValue = GetPoint(index);
            P_ImGearARTPolyRulerXML.Points[index] = ArtPageConverter.XmlPointFromPoint(point);
            OnPointChanged(new PointChangedArgs(index, oldValue, point, this));
        }

        /// <summary>
        /// Shifts the stored XML bounds and every vertex by the offset. The XML points are changed
        /// in place through the loop variable, which compiles only because they are reference
        /// objects, so no array rebuild is needed.
        /// </summary>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);
            P_ImGearARTPolyRulerXML.Bounds.X += offsetX;
            P_ImGearARTPolyRulerXML.Bounds.Y += offsetY;

            // Enumerate the point array and change the values of x and y for every one.
            foreach (ImGearARTXMLpoint point in P_ImGearARTPolyRulerXML.Points)
            {
                point.X += offsetX;
                point.Y += offsetY;
            }

            // Raises one generic Points change instead of a PointChanged per vertex, followed by
            // the mark-moved notice.
            OnPropertyChanged("Points");
            OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Rotates every vertex about center by replacing each XML point with its rotated value.
        /// The stored XML bounds stay as they were until Refresh recomputes them.
        /// </summary>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            for (int i = 0; i < P_ImGearARTPolyRulerXML.Points.Length; i++)
            {
                ImGearPoint rotatedPoint = RotatePoint(center, ArtPageConverter.PointFromXml(P_ImGearARTPolyRulerXML.Points[i]), rotationAngle);
                P_ImGearARTPolyRulerXML.Points[i] = ArtPageConverter.XmlPointFromPoint(rotatedPoint);
            }

            OnPropertyChanged("Points");
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Mirrors every vertex about center in the same way as Rotate, again leaving the stored
        /// XML bounds for Refresh.
        /// </summary>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            for (int i = 0; i < P_ImGearARTPolyRulerXML.Points.Length; i++)
            {
                ImGearPoint flippedPoint = FlipPoint(center, ArtPageConverter.PointFromXml(P_ImGearARTPolyRulerXML.Points[i]), flipMode);
                P_ImGearARTPolyRulerXML.Points[i] = ArtPageConverter.XmlPointFromPoint(flippedPoint);
            }

            OnPropertyChanged("Points");
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Scales the vertices and sizes. Tick lengths and line width go through ScaleSizeCeiling,
        /// while font size uses ScaleSize. Every change goes through SetPoint or a property setter,
        /// so each one raises its own event; the history grouping around them collects them
        /// together.
        /// </summary>
        public override void Scale(double scaleX, double scaleY)
        {
            // TryBeginGroupingHistory reports whether this call opened a group, and the group is
            // closed below only in that case. A group already opened by a caller is left for that
            // caller to end.
            bool groupingStarted = TryBeginGroupingHistory();

            for (int i = 0; i < P_ImGearARTPolyRulerXML.Points.Length; i++)
            {
                SetPoint(i, ScalePoint(ArtPageConverter.PointFromXml(P_ImGearARTPolyRulerXML.Points[i]), scaleX, scaleY));
            }

            StartLineLength = ScaleSizeCeiling(P_ImGearARTPolyRulerXML.StartLineLength, scaleX, scaleY);
            EndLineLength = ScaleSizeCeiling(P_ImGearARTPolyRulerXML.EndLineLength, scaleX, scaleY);
            FontSize = ScaleSize(P_ImGearARTPolyRulerXML.Font.Size, scaleX, scaleY);

            // Width is scaled only when line data exists, and it is read from the XML directly.
            if (P_ImGearARTPolyRulerXML.Line != null)
            {
                Width = ScaleSizeCeiling(P_ImGearARTPolyRulerXML.Line.Width, scaleX, scaleY);
            }

            if (groupingStarted)
            {
                TryEndGroupingHistory();
            }

            OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// Computes the screen extent with AnnotationGeometry. It adds a line cap at each end
        /// vertex, a line join at each interior vertex, slash heads at both ends, the optional
        /// label and the selection outline, then returns what GetBounds reports.
        /// </summary>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            AnnotationGeometry calc = new AnnotationGeometry(pageDisplay);

            // pointCount is the last index, not the count. With 4 vertices it is 3, so index 0
            // gets a cap toward vertex 1, index 3 gets a cap toward vertex 2, and indices 1 and 2
            // get joins.
            int pointCount = Points.Length - 1;

            ImGearPoint firstPoint = Points[0];
            ImGearPoint lastPoint = Points[pointCount];

            for (int i = 0; i <= pointCount; i++)
            {
                if (i == 0)
                {
                    calc.AddLineCap(Points[i], Points[i + 1], Width, CapStyle);
                }
                else if (i == pointCount)
                {
                    calc.AddLineCap(Points[i], Points[i - 1], Width, CapStyle);
                }
                else
                {
                    calc.AddLineJoin(Points[i], Points[i - 1], Points[i + 1], Width, JoinStyle);
                }
            }

            // Slash heads at 90 degrees, sized by StartLineLength and EndLineLength, account for
            // the end ticks that DrawLineHead draws in Render.
            calc.AddLineHead(Points[0], Points[1], ImGearARTLineHeadType.SLASH, StartLineLength, 90, Width, CapStyle, JoinStyle);
            calc.AddLineHead(Points[pointCount], Points[pointCount - 1], ImGearARTLineHeadType.SLASH, EndLineLength, 90,
                Width, CapStyle, JoinStyle);

            // The label anchor is the end vertex with the larger Y (the last vertex on a tie),
            // moved by 5 on both axes. First (10,50) and last (80,20) give (15,55). Render picks
            // the same anchor.
            if (IsLabelVisible)
            {
                ImGearPoint newPoint = new ImGearPoint(5, 5);
                if (firstPoint.Y > lastPoint.Y)
                {
                    newPoint.X += firstPoint.X;
                    newPoint.Y += firstPoint.Y;
                }
                else
                {
                    newPoint.X += lastPoint.X;
                    newPoint.Y += lastPoint.Y;
                }

                // A resolution is used only when the display shows an ART page with absolute
                // aspect and has an image page. Otherwise the length comes from the aspect ratios
                // alone.
                IImGearResolution resolution = null;
                if (pageDisplay != null)
                {
                     ImGearARTPage artPage = pageDisplay.ARTPage as ImGearARTPage;

                    if (artPage != null)
                    {
                        if ((artPage.AspectKind == ImGearARTAspectKind.Absolute) && (pageDisplay.Page != null))
                        {
                            resolution = pageDisplay.Page.DIB.ImageResolution;
                        }
                    }
                }

                double length = CalculateLength(resolution);
                // The label text gets the same token substitutions as in Render, plus a
                // string-table prefix. The geometry helper receives the length and Precision
                // separately.
                calc.AddTextLabel(newPoint, length, P_ImGearARTPolyRulerXML.Font, Precision,
                    StringTable.GetString(1185) + Label.Replace(StringTable.GetString(1175), "").Replace(StringTable.GetString(1180), StringTable.GetString(1185)));
            }

            calc.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);

            return calc.GetBounds();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Draws one end tick. Two GetArrowPoints calls, with index arguments 0 and 1, each supply
        /// one point of a two-point segment built from the input points and horizCap. Turning that
        /// segment by plus and minus a quarter turn with length size / 2 gives the two ends of the
        /// tick, which DrawLines joins. size is halved by integer division, so 9 gives 4.
        /// </summary>
        internal static void DrawLineHead(Graphics g, Pen pen, int horizCap, ImGearPoint[] points, int size)
        {
            ImGearPoint[] tempPoints = ImGearARTLine.GetArrowPoints(points, 0.0, 0, horizCap);

            //convert these points to type System.Drawing.Point
            Point[] arPoints = new Point[2];

            arPoints[0].X = tempPoints[0].X;
            arPoints[0].Y = tempPoints[0].Y;

            tempPoints = ImGearARTLine.GetArrowPoints(points, 0.0, 1, horizCap);

            arPoints[1].X = tempPoints[1].X;
            arPoints[1].Y = tempPoints[1].Y;

            // The assembled segment is written back into tempPoints because GetArrowPoints takes
            // an ImGearPoint array.
            tempPoints[0].X = arPoints[0].X;
            tempPoints[0].Y = arPoints[0].Y;
            tempPoints[1].X = arPoints[1].X;
            tempPoints[1].Y = arPoints[1].Y;

            ImGearPoint[] lineEndPoints = 
                ImGearARTLine.GetArrowPoints(tempPoints, Math.PI / 2, 0, size / 2);

            arPoints[1].X = lineEndPoints[0].X;
            arPoints[1].Y = lineEndPoints[0].Y;

            lineEndPoints = 
                ImGearARTLine.GetArrowPoints(tempPoints, -(Math.PI / 2), 0, size / 2);

            arPoints[0].X = lineEndPoints[0].X;
            arPoints[0].Y = lineEndPoints[0].Y;

            g.DrawLines(pen, arPoints);
        }

        /// <summary>
        /// Returns the live backing object, not a copy, so callers that change it change the mark.
        /// </summary>
        internal ImGearARTPolyRulerXML GetXmlData()
        {
            return P_ImGearARTPolyRulerXML;
        }

        /// <summary>
        /// Storage uses the same live XML object.
        /// </summary>
        internal override object GetStorageValue()
        {
            return (GetXmlData());
        }

        /// <summary>
        /// Entry point for drawing onto a view. In White fill mode, the ruler is rendered straight
        /// onto g with no offset and no opacity blending. Otherwise it is rendered into a bitmap
        /// that covers only the ruler's screen rectangle, then drawn onto g with alpha scaled by
        /// Opacity.
        /// </summary>
        internal override void Draw(ViewState clientData, Graphics g)
        {
            if (clientData.FillModeSetting == ViewState.FillMode.White)
            {
                Render(clientData, g, new Point(0,0), g);
                return;
            }

            //figure out the size of the bitmap that this label will be drawn into
            Rectangle destRect = CalculateRect(clientData, g);
            // destOffset is the screen position of the bitmap's top-left corner. Render subtracts
            // it from every point so that screen (destRect.Left, destRect.Top) lands at bitmap
            // (0,0).
            Point destOffset = new Point(destRect.Left, destRect.Top);

            // When the view supplies a clip rectangle, the bitmap is cut down to the part that
            // overlaps it, and nothing is drawn if there is no overlap. destOffset moves with the
            // clipped rectangle so that points still land correctly inside the smaller bitmap.
            if (clientData.Handle != -1 &&
                    clientData.Bounds != null)
            {
                Rectangle srcRectLocal = new Rectangle(clientData.Bounds.Left,
                        clientData.Bounds.Top, clientData.Bounds.Width,
                        clientData.Bounds.Height);

                //test for overlap...if none...don't draw anything...just bail.
                if (!destRect.IntersectsWith(srcRectLocal))
                {
                    return;
                }

                destRect.Intersect(srcRectLocal);
                destOffset.X = destRect.Left;
                destOffset.Y = destRect.Top;
            }

            using (Bitmap polyRulerBitmap = new Bitmap(destRect.Width, destRect.Height))
            {
                using (Graphics bitmapGraphics = Graphics.FromImage(polyRulerBitmap))
                {
                    //initialize image attribute for setting the render opacity
                    ColorMatrix colorMatrix = new ColorMatrix();
                    // Matrix33 scales the alpha channel: Opacity 128 gives about 0.502, and 255
                    // gives 1.
                    colorMatrix.Matrix33 = (float)this.Opacity / 255.0f;

                    ImageAttributes imageAttributes = new ImageAttributes();
                    imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                    // Both graphics objects are passed in. Drawing goes to the bitmap, while g is
                    // used to measure the label and to create the text bitmap, so the sizes match
                    // the final target.
                    Render(clientData, bitmapGraphics, destOffset, g);

                    g.DrawImage(polyRulerBitmap, destRect, 0, 0, destRect.Width,
                                destRect.Height, GraphicsUnit.Pixel, imageAttributes);
                }
            }
        }
        /// <summary>
        /// Draws the polyline, its two end ticks and the optional length label onto bitmapGraphics,
        /// subtracting offset from every screen point.
        /// </summary>
        private void Render(ViewState clientData, Graphics bitmapGraphics, Point offset,
                Graphics g)
        {
            ImGearPoint P_Point1 = Points[0];
            ImGearPoint P_Point2 = Points[Points.Length - 1];

            // Each loop pass writes slots i and i + 1, so with two or more vertices every slot is
            // filled. The overlapping writes store the same value.
            Point[] destPoints = new Point[P_ImGearARTPolyRulerXML.Points.Length];

            // create points for the polyline with an offset to draw it into a new bitmap
            for (int i = 0; i < P_ImGearARTPolyRulerXML.Points.Length - 1; i++)
            {
                ImGearPoint pt = ArtPageConverter.PointFromCoords(P_ImGearARTPolyRulerXML.Points[i].X, P_ImGearARTPolyRulerXML.Points[i].Y);
                ImGearPoint pt2 = ArtPageConverter.PointFromCoords(P_ImGearARTPolyRulerXML.Points[i + 1].X, P_ImGearARTPolyRulerXML.Points[i + 1].Y);
                destPoints[i] = PointOffset(clientData.Owner, offset, pt);
                destPoints[i + 1] = PointOffset(clientData.Owner, offset, pt2);
            }

            // Width is converted to device pixels. The tick argument is half of (width + 1), at
            // least 1, and truncated; width 6 gives 3.
            float penWidthInInch = clientData.Owner.ToPixelLength(Width);
            int horizCapSize = (int) Math.Max(1.0f, (penWidthInInch + 1.0f) / 2.0f);
            // The color is resolved through the view state with full alpha, and opacity is applied
            // later by Draw. The same color fills the label brush.
            Color brushColor = clientData.ResolveColor(255, (int)Color.Red, (int)Color.Green, (int)Color.Blue);
            Pen rulerPen = new Pen(brushColor, penWidthInInch);

            //set border type
            ImGearARTBorder.ApplyDashStyle(rulerPen, Style);

            switch (CapStyle)
            {
                case ImGearARTCapStyle.Flat:
                    rulerPen.StartCap = LineCap.Flat;
                    rulerPen.EndCap = LineCap.Flat;
                    rulerPen.DashCap = DashCap.Flat;
                    break;

                case ImGearARTCapStyle.Round:
                    rulerPen.StartCap = LineCap.Round;
                    rulerPen.EndCap = LineCap.Round;
                    rulerPen.DashCap = DashCap.Round;
                    break;
            }

            switch (JoinStyle)
            {
                case ImGearARTJoinStyle.Miter:
                    rulerPen.LineJoin = LineJoin.Miter;
                    break;

                case ImGearARTJoinStyle.Round:
                    rulerPen.LineJoin = LineJoin.Round;
                    break;
            }

            // Draw the polyline.
            bitmapGraphics.DrawLines(rulerPen, destPoints);

            //Draw the start and end horiz caps on the ruler polyline
            ImGearPoint[] points = new ImGearPoint[2];
            // The start tick uses vertices 0 and 1, and the end tick uses the last and
            // second-to-last, so each tick takes its direction from its own end segment.
            points[0].X = destPoints[0].X;
            points[0].Y = destPoints[0].Y;
            points[1].X = destPoints[1].X;
            points[1].Y = destPoints[1].Y;
            // The tick length is converted from page units to pixels unless the legacy flag is
            // set, in which case the stored value is passed unchanged.
            DrawLineHead(bitmapGraphics, rulerPen, horizCapSize, points,
                     (legacyRulerAppearanceModeEnabled ? StartLineLength : clientData.Owner.ToPixelLength(StartLineLength)));

            points[0].X = destPoints[destPoints.Length - 1].X;
            points[0].Y = destPoints[destPoints.Length - 1].Y;
            points[1].X = destPoints[destPoints.Length - 2].X;
            points[1].Y = destPoints[destPoints.Length - 2].Y;
            DrawLineHead (bitmapGraphics, rulerPen, horizCapSize, points,
                     (legacyRulerAppearanceModeEnabled ? EndLineLength : clientData.Owner.ToPixelLength(EndLineLength)));

            if (IsLabelVisible)
            {
                ImGearPoint newPoint;
                newPoint = new ImGearPoint();
                // Picks the label anchor in page coordinates. Y is always the larger of the two
                // end Ys, and the X branches end up choosing the X of that same end vertex, using
                // the last vertex on a Y tie. Example: (10,50) and (80,20) give (10,50), and
                // adding 5 below gives (15,55).
                newPoint.X = Math.Max((Int32)P_Point1.X, (Int32)P_Point2.X);
                if (P_Point1.X > P_Point2.X)
                {
                    if (P_Point1.Y > P_Point2.Y)
                    {
                        newPoint.Y = Math.Max((Int32)P_Point1.Y, (Int32)P_Point2.Y);
                    }
                    else
                    {
                        newPoint.Y = Math.Max((Int32)P_Point1.Y, (Int32)P_Point2.Y);
                        newPoint.X = Math.Min((Int32)P_Point1.X, (Int32)P_Point2.X);
                    }
                }
                else
                {
                    if (P_Point1.Y > P_Point2.Y)
                    {
                        newPoint.Y = Math.Max((Int32)P_Point1.Y, (Int32)P_Point2.Y);

                        if (P_Point1.X < P_Point2.X)
                        {
                            newPoint.X = Math.Min((Int32)P_Point1.X, (Int32)P_Point2.X);
                        }
                    }
                    else
                    {
                        newPoint.Y = Math.Max((Int32)P_Point1.Y, (Int32)P_Point2.Y);
                    }
                }

                newPoint.Y += 5;
                newPoint.X += 5;
                // The anchor is converted to screen coordinates and shifted into bitmap space, in
                // the same way as the vertices.
                Point textPoint = PointOffset(clientData.Owner, offset, newPoint);

                // Only an absolute-aspect view state supplies a resolution to CalculateLength.
                IImGearResolution resolution = null;
                if (clientData != null)
                {
                    if (clientData.AspectKind == ImGearARTAspectKind.Absolute)
                    {
                        resolution = clientData.Resolution;
                    }
                }

                double length = CalculateLength(resolution);
                StringFormat format = new StringFormat(StringFormat.GenericDefault);
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                // The font is scaled by the view, so the label grows and shrinks with the zoom.
                Font textFont = clientData.Owner.ScaleFont(P_ImGearARTPolyRulerXML.Font);
                SolidBrush brush = new SolidBrush(brushColor);

                string lengthString;
                // The numeric format starts from one string-table entry and appends another entry
                // once per decimal, up to 10. A negative Precision appends nothing because the
                // loop condition fails at once.
                string lengthLimitString = StringTable.GetString(582);
                int i;
                for (i = Math.Min(Precision, 10); i-- > 0; lengthLimitString += StringTable.GetString(587));
                lengthString = length.ToString(lengthLimitString, CultureInfo.CurrentCulture);

                string label = Label;
                label = label.Replace(StringTable.GetString(1175), string.Empty);
                label = label.Replace(StringTable.GetString(1180), StringTable.GetString(1185));
                // The final text joins the formatted number and the cleaned label through a
                // string-table format string, using the current culture.
                lengthString = string.Format(CultureInfo.CurrentCulture, StringTable.GetString(1188), lengthString, label);

                SizeF sizeArea = new SizeF();
                // Measured with the target graphics g, not the bitmap graphics, so the size
                // reflects the output device.
                sizeArea = g.MeasureString(lengthString, textFont);

                // Moves the anchor so that text drawn under the view's orientation keeps its
                // origin.
                SizeF offsetSize = CalculateTransparentTextOrientationOffset(sizeArea, clientData.Owner.Orientation);
                textPoint.X += (int)Math.Round(offsetSize.Width);
                textPoint.Y += (int)Math.Round(offsetSize.Height);

                RectangleF textImageRectangle = new RectangleF(0, 0, sizeArea.Width, sizeArea.Height);
                // InflateForDpi enlarges the text rectangle for the graphics DPI before the text
                // bitmap is sized from it.
                textImageRectangle = ImGearARTMark.InflateForDpi(textImageRectangle, g);

                //orientation adjustments
                Bitmap textBitmap = new Bitmap((int)textImageRectangle.Width, (int)textImageRectangle.Height, g);

                Graphics adjGraphics = Graphics.FromImage(textBitmap);

                float finalImageW;
                float finalImageH;

                // For orientations where ZB is true, the destination width and height are
                // exchanged, as CalculateRect does when reserving space. The text bitmap itself
                // goes through RotateFlip below.
                if (ImGearPageDisplay.ZB(clientData.Owner.Orientation))
                {
                    finalImageW = textImageRectangle.Height;
                    finalImageH = textImageRectangle.Width;
                }
                else
                {
                    finalImageW = textImageRectangle.Width;
                    finalImageH = textImageRectangle.Height;
                }

                adjGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                // Text is drawn at the bitmap origin with near alignment and anti-aliasing, before
                // the bitmap is rotated or flipped.
                adjGraphics.DrawString(lengthString, textFont, brush, 0, 0, format);

                RotateFlipType flipType = ImGearPageDisplay.AC(clientData.Owner.Orientation);

                //flip the text image
                textBitmap.RotateFlip(flipType);

                //Offset is at originOffset point...DO NOT orientation adjust this because the text is already
                //rotated if necessary!!! And the label's orientation/rotation is relative to the LABEL, not the page!!!
                Rectangle textRect = new Rectangle(textPoint.X, textPoint.Y, (int)finalImageW, (int)finalImageH);

                bitmapGraphics.DrawImage(textBitmap, textRect, 0, 0, (int)finalImageW,
                    (int)finalImageH, GraphicsUnit.Pixel);

                // The helper graphics and the text bitmap are not in using blocks, so they are
                // disposed here after the copy.
                adjGraphics.Dispose();
                textBitmap.Dispose();
            }
        }

        /// <summary>
        /// Computes the screen rectangle Draw renders into: the box around all vertices in screen
        /// coordinates, padded by twice the pen width, plus room for the label when it is visible.
        /// The left and top edges are never below 0.
        /// </summary>
        private Rectangle CalculateRect(ViewState data, Graphics g)
        {
            int minX, minY, maxX, maxY;
            minX = int.MaxValue;
            minY = int.MaxValue;
            maxX = int.MinValue;
            maxY = int.MinValue;

            // Make a list of all the points to consider for the loop
            foreach (ImGearPoint P_Point in Points)
            {
                minX = (P_Point.X < minX ? P_Point.X : minX);
                maxX = (P_Point.X > maxX ? P_Point.X : maxX);
                minY = (P_Point.Y < minY ? P_Point.Y : minY);
                maxY = (P_Point.Y > maxY ? P_Point.Y : maxY);
            }

            // Only the two corners are converted. The converted corners can come out reversed, for
            // example when an axis is mirrored, so the swaps below restore min <= max.
            Point pt = data.Owner.ToScreenPoint(new ImGearPoint(minX, minY));
            minX = pt.X;
            minY = pt.Y;
            pt = data.Owner.ToScreenPoint(new ImGearPoint(maxX, maxY));
            maxX = pt.X;
            maxY = pt.Y;

            if (minX > maxX)
            {
                int temp = maxX;
                maxX = minX;
                minX = temp;
            }

            if (minY > maxY)
            {
                int temp = maxY;
                maxY = minY;
                minY = temp;
            }

            // We need to make an area to draw into that is big enough for the line.
            // Height of the area = Line width * 2
            int linelengthh = (data.Owner.ToPixelLength(Width) * 2);
            minX = Math.Max(0, (minX - linelengthh));
            minY = Math.Max(0, (minY - linelengthh));
            // Padding is twice the pen width in pixels on every side, so a pen width of 3 adds 6.
            // minX and minY are clamped at 0 above.
            maxX += linelengthh;
            maxY += linelengthh;

            if (IsLabelVisible == true)
            {
                Font textFont = data.Owner.ScaleFont(P_ImGearARTPolyRulerXML.Font);
                // The label room is sized for a worst-case string: int.MaxValue, a decimal point
                // and Precision zeros. The reserved area therefore does not depend on the current
                // length. Precision is clamped to 0 to 10 here.
                string lengthString = int.MaxValue.ToString(CultureInfo.InvariantCulture) + ".";

                int i;
                for (i = Math.Max(0, Math.Min(Precision, 10)); i-- > 0; lengthString += "0") ;

                string label = Label;
                label = label.Replace(StringTable.GetString(1175), "");
                label = label.Replace(StringTable.GetString(1180), StringTable.GetString(1185));
                lengthString = string.Format(StringTable.GetString(1188), lengthString, label);

                SizeF sizeArea = new SizeF();
                sizeArea = g.MeasureString(lengthString, textFont);

                RectangleF textImageRect = ImGearARTMark.InflateForDpi(new RectangleF(0, 0, sizeArea.Width, sizeArea.Height), g);

                Rectangle textRect;
                // Width and height are exchanged under the same ZB test that Render uses for the
                // final text rectangle.
                if (ImGearPageDisplay.ZB(data.Owner.Orientation))
                {
                    textRect = new Rectangle(0, 0, (int)textImageRect.Height, (int)textImageRect.Width);
                }
                else
                {
                    textRect = new Rectangle(0, 0, (int)textImageRect.Width, (int)textImageRect.Height);
                }

                SizeF transOffset = CalculateTransparentTextOrientationOffset(sizeArea, data.Owner.Orientation);
                int adjustmentW = (int)Math.Round(transOffset.Width);
                int adjustmentH = (int)Math.Round(transOffset.Height);

                // The rectangle grows by the full text size on each side, shifted by the
                // orientation offset, because the label anchor can be either end vertex.
                minX = Math.Max(0, (minX - textRect.Width) + adjustmentW);
                minY = Math.Max(0, (minY - textRect.Height) + adjustmentH);
                maxX = maxX + textRect.Width + adjustmentW;
                maxY = maxY + textRect.Height + adjustmentH;

                // adjustmentH is reused as the swap temporary; its offset value is no longer
                // needed at this point.
                if (minX > maxX)
                {
                    adjustmentH = maxX;
                    maxX = minX;
                    minX = adjustmentH;
                }

                if (minY > maxY)
                {
                    adjustmentH = maxY;
                    maxY = minY;
                    minY = adjustmentH;
                }
            }

            // Width and height include both edges, so minX 10 and maxX 20 give a width of 11.
            return new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
        }

        /// <summary>
        /// Converts a page point to screen coordinates and makes it relative to offset, the screen
        /// position of the bitmap's top-left corner.
        /// </summary>
        private static Point PointOffset(ViewTransform transform, Point offset, ImGearPoint point)
        {
            Point pt = transform.ToScreenPoint(point);
            pt.X -= offset.X;
            pt.Y -= offset.Y;
            return pt;
        }

        /// <summary>
        /// Function to calculate the offset to add to the final x and y positions
        /// to keep transparent text located at its original x and y origin.
        /// </summary>
        /// <param name="scaledSize">Size of the measured text</param>
        /// <param name="orientationMode">Specifies the orientation at which the image is to be rendered</param>
        /// <returns>The offset to add to the X and Y position for the final transparent text bitmap</returns>
        private static SizeF CalculateTransparentTextOrientationOffset(SizeF scaledSize,
                        ImGearOrientationModes orientationMode)
        {
            // Examples for a 40 x 12 text size: BOTTOM_LEFT gives (0, -12), BOTTOM_RIGHT gives
            // (-40, -12), LEFT_BOTTOM gives (0, -40), and RIGHT_BOTTOM gives (-12, -40). The left
            // and right orientations use width and height crosswise, and unlisted values fall
            // through to no offset.
            switch (orientationMode)
            {
                default:
                case ImGearOrientationModes.TOP_LEFT:
                    return new SizeF(0, 0);
                case ImGearOrientationModes.BOTTOM_LEFT:
                    return new SizeF(0, -scaledSize.Height);
                case ImGearOrientationModes.BOTTOM_RIGHT:
                    return new SizeF(-scaledSize.Width, -scaledSize.Height);
                case ImGearOrientationModes.LEFT_BOTTOM:
                    return new SizeF(0, -scaledSize.Width);
                case ImGearOrientationModes.RIGHT_BOTTOM:
                    return new SizeF(-scaledSize.Height, -scaledSize.Width);
                case ImGearOrientationModes.RIGHT_TOP:
                    return new SizeF(-scaledSize.Height, 0);
                case ImGearOrientationModes.TOP_RIGHT:
                    return new SizeF(-scaledSize.Width, 0);
            }
        }

        /// <summary>
        /// Adds up the length of every segment. Each axis delta is multiplied by its aspect ratio;
        /// with a resolution, it is also divided by the resolution ratio and by 39.37. Example: a
        /// segment from (0,0) to (300,400) with 1/1 ratios measures 500, and with a 300/1
        /// resolution it becomes 500 / 300 / 39.37, about 0.0423. A single vertex gives 0.
        /// </summary>
        private double CalculateLength(IImGearResolution resolution)
        {
            double runningTotal = 0.0;

            for (int i = 0; i < (Points.Length - 1); i++)
            {
                double deltaX;
                double deltaY;

                // When all four aspect values are zero, the raw pixel deltas are used unscaled.
                if (this.AspectNumeratorX == 0 &&
                    AspectDenominatorX == 0 &&
                    AspectNumeratorY == 0 &&
                    AspectDenominatorY == 0)
                {
                    deltaX = Math.Abs(Points[i].X - Points[i + 1].X);
                    deltaY = Math.Abs(Points[i].Y - Points[i + 1].Y);
                }
                else
                {
                    deltaX = Math.Abs(Points[i].X - Points[i + 1].X) * (double)this.AspectNumeratorX / this.AspectDenominatorX;
                    deltaY = Math.Abs(Points[i].Y - Points[i + 1].Y) * (double)this.AspectNumeratorY / this.AspectDenominatorY;

                    if (resolution != null)
                    {
                        // NormalizeResolution works on a copy and substitutes 300 dpi when both
                        // numerators are zero, so the divisions below are not by zero in that
                        // case.
                        ImGearResolution newResolution = NormalizeResolution(resolution);
                        deltaX *= (double)newResolution.XDenominator / newResolution.XNumerator;
                        deltaY *= (double)newResolution.YDenominator / newResolution.YNumerator;
                        //Convert from inches to meters.
                        deltaX /= 39.37;
                        deltaY /= 39.37;
                    }
                }

                double hypotenuse = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                runningTotal += hypotenuse;
            }

            return runningTotal;
        }

        /// <summary>
        /// Drawing through a visitor hands this mark to it; a null visitor draws nothing.
        /// </summary>
        internal override void Draw(MarkVisitor visitor, MarkBase mark, UnitConverter converter)
        {
            if (visitor != null)
            {
                visitor.Visit(this, mark, converter);
            }
        }

        /// <summary>
        /// Stores the mark type in the XML data, where the Type getter reads it.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType type)
        {
            P_ImGearARTPolyRulerXML.Mark.Type = (int)type;
        }

        /// <summary>
        /// Applies a unit by setting all four aspect values and setting Label to the unit's
        /// abbreviation. Callers must make sure the mark has a parent group and page. When history
        /// is enabled and no group is open, the five changes are wrapped in one history group; a
        /// group that is already open is left as it is.
        /// </summary>
        internal void ApplyMeasurementUnit(ImGearARTMeasurementUnit unit, ImGearARTAspectKind kind)
        {
            bool historyStateChanged = false;
            // Absolute pages take the unit's ratio directly, because Length applies the page
            // resolution separately on those pages.
            if (kind == ImGearARTAspectKind.Absolute)
            {
                historyStateChanged = this.ParentGroup.ParentPage.History.IsEnabled && (!this.ParentGroup.ParentPage.History.IsGroupingHistoryOn);
                if (historyStateChanged)
                {
                    this.ParentGroup.ParentPage.History.BeginGroupingHistory();
                }

                this.AspectNumeratorX = unit.AspectNumerator;
                this.AspectDenominatorX = unit.AspectDenominator;
                this.AspectNumeratorY = unit.AspectNumerator;
                this.AspectDenominatorY = unit.AspectDenominator;
                this.Label = unit.Abbreviation;

                if (historyStateChanged)
                {
                    this.ParentGroup.ParentPage.History.EndGroupingHistory();
                }

                return;
            }

            // Other pages fold the resolution into the ratios. ScaleCalibration gets the page
            // resolution and the unit, UpdatePixelDimensions runs, and its aspect and pixel values
            // become the numerators and denominators. A missing resolution throws before anything
            // changes.
            IImGearResolution resolution = this.ParentGroup.ParentPage.Resolution;
            if (resolution == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, StringTable.GetString(927));
            }

            ScaleCalibration calibration = new ScaleCalibration();
            calibration.Resolution = resolution;
            calibration.MeasurementUnit = unit;
            calibration.UpdatePixelDimensions();

            historyStateChanged = this.ParentGroup.ParentPage.History.IsEnabled && (!this.ParentGroup.ParentPage.History.IsGroupingHistoryOn);
            if (historyStateChanged)
            {
                this.ParentGroup.ParentPage.History.BeginGroupingHistory();
            }

            AspectNumeratorX = calibration.XAspect;
            AspectDenominatorX = calibration.XPixels;
            AspectNumeratorY = calibration.YAspect;
            AspectDenominatorY = calibration.YPixels;
            Label = unit.Abbreviation;

            if (historyStateChanged)
            {
                this.ParentGroup.ParentPage.History.EndGroupingHistory();
            }
        }

        /// <summary>
        /// Hit testing is delegated to the page-wide defaults object; without one, every point
        /// counts as outside.
        /// </summary>
        internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint fedPoint, MarkBase mark, UnitConverter converter, bool fSelectionForClick)
        {
            if (ImGearARTPage.Defaults != null)
            {
                return ImGearARTPage.Defaults.HitTest(this, fedPoint, mark, converter, fSelectionForClick);
            }

            return ImGearARTMarkHitTest.OUTSIDE;
        }

        /// <summary>
        /// Brings the stored data up to date before saving: the XML bounds are recomputed from the
        /// vertices, and the user data and attributes are written into the XML mark.
        /// </summary>
        internal override void Refresh()
        {
            //Update XML Bounds
            if (P_ImGearARTPolyRulerXML != null)
            {
                P_ImGearARTPolyRulerXML.Bounds = ArtPageConverter.XmlRectFromRectangle(this.Bounds);
            }

            if (P_ImGearARTPolyRulerXML != null && P_ImGearARTPolyRulerXML.Mark != null)
            {
                P_ImGearARTPolyRulerXML.Mark.UserData = SerializeUserData();

                SaveAttributes(P_ImGearARTPolyRulerXML.Mark);
            }
        }

        /// <summary>
        /// Restores runtime state after loading. User data is cleared first, then reloaded only
        /// from a non-empty stored value, and attributes are loaded from the XML mark.
        /// </summary>
        internal override void Attach(LoadEventsHolder holder)
        {
            userDataValue = null;

            if (P_ImGearARTPolyRulerXML != null && P_ImGearARTPolyRulerXML.Mark != null)
            {
                if (P_ImGearARTPolyRulerXML.Mark.UserData != null && P_ImGearARTPolyRulerXML.Mark.UserData.Length > 0)
                {
                    SetUserDataText(P_ImGearARTPolyRulerXML.Mark.UserData);
                }

                LoadAttributes(P_ImGearARTPolyRulerXML.Mark);
            }

        }

        /// <summary>
        /// Copies the given resolution, using a default of 300 dots per inch when it has none.
        /// </summary>
        /// <param name="resolution">The resolution to copy.</param>
        /// <returns>The copied resolution.</returns>
        internal static ImGearResolution NormalizeResolution(IImGearResolution resolution)
        {
            ImGearResolution newResolution = new ImGearResolution(resolution);
            // The default applies only when both numerators are zero; a resolution with just one
            // zero numerator is copied unchanged.
            if ((newResolution.XNumerator == 0) && (newResolution.YNumerator == 0))
            {
                newResolution.XNumerator = 300;
                newResolution.YNumerator = 300;
                newResolution.XDenominator = newResolution.YDenominator = 1;
                newResolution.Units = ImGearResolutionUnits.INCHES;
            }

            return newResolution;
        }

        #endregion

    }
    #endregion
}
