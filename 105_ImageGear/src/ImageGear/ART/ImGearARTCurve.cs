/*
 * Represents a curve annotation mark whose whole state lives in one curve XML object: the points,
 * the stored bounds, and the line color, width, pen style, cap style, tension and opacity. A curve
 * can be built from that XML object, from a MarkData record whose point list is relative to the
 * record's bounds, or from caller points. Point and property edits check access rights on the base
 * mark and raise point or property-changed events, while the geometry operations rewrite the XML
 * points in place. SaveData writes the reverse of the MarkData constructor. Draw renders a GDI+
 * cardinal spline, and GetRenderBounds estimates the painted area by sampling each spline segment.
 */
using AnnotationConversion;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART.XML;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ImageGear.ART
{
    public class ImGearARTCurve : ImGearARTMark, IImGearARTCurve
    {
        public event ImGearARTMarkPointEventHandler PointAdded;

        /// <summary>
        /// Raising with no subscribers does nothing, because the handler is checked for null first;
        /// the other two raisers work the same way.
        /// </summary>
        protected void OnPointAdded(ImGearARTMarkPointEventArgs e)
        {
            if (PointAdded != null)
                PointAdded(this, e);
        }

        public event ImGearARTMarkPointEventHandler PointChanged;

        protected void OnPointChanged(ImGearARTMarkPointEventArgs e)
        {
            if (PointChanged != null)
                PointChanged(this, e);
        }

        public event ImGearARTMarkEventHandler PointsRemoved;

        protected void OnPointsRemoved(ImGearARTMarkEventArgs e)
        {
            if (PointsRemoved != null)
                PointsRemoved(this, e);
        }

        #region Member variables

        /// <summary>
        /// Every property reads from and writes to this XML object. The XML constructor replaces
        /// it, while the other constructors fill in this default one.
        /// </summary>
        private ImGearARTCurveXML m_curve = ArtPageConverter.CreateXmlDefaultCurve();

        #endregion Member variables

        #region Constructors

        /// <summary>
        /// Wraps the given XML curve as it is, so later edits change that same object.
        /// </summary>
        internal ImGearARTCurve(ImGearARTCurveXML curveXml)
            : base(ImGearARTMarkType.CURVE)
        {
            m_curve = curveXml;
        }

        /// <summary>
        /// Two placeholder points are set first, so the mark still has points if the record holds
        /// no PointList2 value.
        /// </summary>
        internal ImGearARTCurve(MarkData reader)
            : base(ImGearARTMarkType.CURVE)
        {

            m_curve.Bounds = ArtPageConverter.XmlRectFromRectangle(reader.Bounds);
            m_curve.Points = new ImGearARTXMLpoint[2];
            m_curve.Points[0] = ArtPageConverter.CreateXmlPoint();
            m_curve.Points[1] = ArtPageConverter.CreateXmlPoint();

            // These assignments go through the property setters, so access checks run and
            // PropertyChanged events may be raised during construction too.
            Color = reader.Color;
            Width = reader.Width;
            Style = (ImGearARTPenStyle)reader.Style;

            // Any nonzero stored opacity becomes the highlighter value and zero keeps the default
            // opacity; SaveData writes the flag back as 1 whenever Opacity is below 255.
            if (reader.Opacity != 0)
                Opacity = MarkData.HighlighterOpacity;

            // walk through the objects
            ImGearRectangle curveBounds = reader.Bounds;
            foreach (NamedValue obj in reader.Values)
            {
                if (obj.Value is PointList2)
                {
                    PointList2 curveCommand = (PointList2)obj.Value;
                    // The record's points are relative to its bounds, so each is shifted by the
                    // bounds' top-left: a stored (5, 3) inside bounds at left 100, top 40 becomes
                    // (105, 43). If several PointList2 values appear, the last one wins.
                    m_curve.Points = new ImGearARTXMLpoint[curveCommand.Count];
                    for (int i = 0; i < curveCommand.Count; i++)
                    {
                        ImGearPoint p = curveCommand.Points[i];
                        p.Offset(curveBounds.Left, curveBounds.Top);
                        // SetPoint raises PointChanged once for each point, even here during
                        // construction.
                        SetPoint(i, p);
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least one point, because the starting rectangle sits at points[0] with zero
        /// size and is grown by Join over every point.
        /// </summary>
        public ImGearARTCurve(ImGearPoint[] points, IImGearRGBQuad color)
            : base(ImGearARTMarkType.CURVE)
        {
            m_curve.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle r = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);

            for (int i = 0; i < points.Length; i++)
            {
                m_curve.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                r.Join(points[i]);
            }

            m_curve.Bounds = ArtPageConverter.XmlRectFromRectangle(r);

            Color = color;
        }

        /// <summary>
        /// Uses the same point and bounds setup as the two-argument constructor, then sets each
        /// line property through its setter.
        /// </summary>
        public ImGearARTCurve(ImGearPoint[] points, IImGearRGBQuad color, ImGearARTPenStyle style, int width, float tension, int opacity)
            : base(ImGearARTMarkType.CURVE)
        {
            m_curve.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle r = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);

            for (int i = 0; i < points.Length; i++)
            {
                m_curve.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                r.Join(points[i]);
            }

            m_curve.Bounds = ArtPageConverter.XmlRectFromRectangle(r);

            Color = color;
            Style = style;
            Width = width;
            Tension = tension;
            Opacity = opacity;

        }
        #endregion

        #region Public properties

        /// <summary>
        /// Curves are selected as a list of points rather than as a rectangle.
        /// </summary>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return ImGearARTSelectionType.PointList;
            }
        }


        public override ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                // Copies the points into a new list, so the returned collection does not follow
                // later point edits.
                List<ImGearPoint> list = new List<ImGearPoint>(this.Points);
                return new ReadOnlyCollection<ImGearPoint>(list);
            }
        }

        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_curve.Mark.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                // The value changes only on a real difference, and the old value is captured
                // before the write so the event carries both values. The other property setters
                // follow the same pattern.
                if (m_curve.Mark.Visible != value)
                {
                    bool old = Visible;
                    m_curve.Mark.Visible = value;
                    OnPropertyChanged("Visible", old, value);
                }
            }
        }

        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTMarkType)m_curve.Mark.Type;
            }
        }

        /// <summary>
        /// Computed from the points on each read rather than taken from the stored XML bounds, so
        /// at least one point must exist. Refresh copies this result into the stored bounds.
        /// </summary>
        public override ImGearRectangle Bounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                ImGearPoint firstPoint = GetPoint(0);
                ImGearRectangle bounds = new ImGearRectangle(firstPoint.X, firstPoint.Y, 0, 0);

                for (int index = 1; index < NumberOfPoints; index++)
                {
                    bounds.Join(GetPoint(index));
                }

                return bounds;
            }
        }

        #region Points

        public ImGearPoint GetPoint(int index)
        {
            CheckAccess(ImGearARTAccessRights.View);

            return ArtPageConverter.PointFromXml(m_curve.Points[index]);
        }

        /// <summary>
        /// Needs Resize rights rather than Edit. The old point is read before it is overwritten, so
        /// the event reports both points.
        /// </summary>
        public void SetPoint(int index, ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Resize);

            ImGearPoint old = GetPoint(index);
            m_curve.Points[index] = ArtPageConverter.XmlPointFromPoint(point);
            OnPointChanged(new PointChangedArgs(index, old, point, this));
        }

        [Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTCurve.SelectionPoints property instead.")]
        public ImGearPoint[] Points
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                // Builds a fresh array on every read, so writing into the result leaves the mark
                // unchanged.
                ImGearPoint[] points = new ImGearPoint[NumberOfPoints];
                for (int i = 0; i < points.GetLength(0); i++)
                    points[i] = ArtPageConverter.PointFromCoords(m_curve.Points[i].X, m_curve.Points[i].Y);

                return points;
            }
        }

        public void AddPoint(ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            // After the resize, NumberOfPoints already counts the new slot, so the write at
            // NumberOfPoints - 1 fills the last entry: 3 points grow to 4 and index 3 gets the new
            // point.
            Array.Resize<ImGearARTXMLpoint>(ref m_curve.Points, NumberOfPoints + 1);
            m_curve.Points[NumberOfPoints - 1] = ArtPageConverter.XmlPointFromPoint(point);
            OnPointAdded(new ImGearARTMarkPointEventArgs(point, this));
        }

        public void RemovePoints(int index, int count)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            if (index + count > NumberOfPoints)
            {
                ImGearException.ThrowError(ImGearErrorCodes.EINVAL, "Removing more points than there are.");
            }

            // Removing 2 points at index 1 from 5 keeps the old entries 0, 3 and 4, with 3 and 4
            // shifted down by count.
            int remainingPointsCount = NumberOfPoints - count;
            ImGearARTXMLpoint[] remainingPoints = new ImGearARTXMLpoint[remainingPointsCount];

            for (int i = 0; i < index; i++)
            {
                remainingPoints[i] = m_curve.Points[i];
            }
            for (int i = index + count; i < NumberOfPoints; i++)
            {
                remainingPoints[i - count] = m_curve.Points[i];
            }

            // The removed points are read from the old array before it is replaced, so the event
            // can report them.
            ImGearPoint[] removedPoints = new ImGearPoint[count];
            for (int i = 0; i < count; i++)
            {
                removedPoints[i] = ArtPageConverter.PointFromXml(m_curve.Points[i + index]);
            }

            m_curve.Points = remainingPoints;

            OnPointsRemoved(new PointsRemovedArgs(index, removedPoints, this));

        }

        [Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTCurve.SelectionPoints.Count property instead.")]
        public int NumberOfPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_curve.Points.GetLength(0);
            }
        }

        #endregion Points

        public IImGearRGBQuad Color
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ArtPageConverter.RgbQuadFromXml(m_curve.Line.Color);
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                ImGearARTXMLrgb xmlrgb = ArtPageConverter.XmlRgbFromQuad(value);
                // Casting to object makes this a reference comparison, so an equal color held in a
                // different XML object still counts as a change.
                if ((object)m_curve.Line.Color != (object)xmlrgb)
                {
                    IImGearRGBQuad old = Color;
                    m_curve.Line.Color = xmlrgb;
                    OnPropertyChanged("Color", old, value);
                }
            }
        }

        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_curve.Line.Width;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_curve.Line.Width != value)
                {
                    int old = Width;
                    m_curve.Line.Width = value;
                    OnPropertyChanged("Width", old, value);
                }
            }
        }

        public ImGearARTPenStyle Style
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTPenStyle)m_curve.Line.Style;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_curve.Line.Style != (int)value)
                {
                    ImGearARTPenStyle old = Style;
                    m_curve.Line.Style = (int)value;
                    OnPropertyChanged("Style", old, value);
                }
            }
        }

        public float Tension
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_curve.Tension;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_curve.Tension != value)
                {
                    float old = Tension;
                    m_curve.Tension = value;
                    OnPropertyChanged("Tension", old, value);
                }
            }
        }

        public int Opacity
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_curve.Opacity;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_curve.Opacity != value)
                {
                    int old = Opacity;
                    m_curve.Opacity = value;
                    OnPropertyChanged("Opacity", old, value);
                }
            }
        }

        public ImGearARTCapStyle CapStyle
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTCapStyle)m_curve.CapStyle;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                int intValue = (int)value;

                if (m_curve.CapStyle != intValue)
                {
                    ImGearARTCapStyle old = CapStyle;
                    m_curve.CapStyle = intValue;
                    OnPropertyChanged("CapStyle", old, value);
                }
            }
        }

        #endregion Public properties


        #region Public methods

        /// <summary>
        /// Writes the stored XML bounds, but offsets each point by the top-left of the computed
        /// Bounds, which reverses the shift done in the MarkData constructor. Refresh sets the
        /// stored bounds from the computed ones.
        /// </summary>
        internal override void SaveData(MarkData gw)
        {
            gw.Bounds = ArtPageConverter.RectangleFromXml(m_curve.Bounds);
            gw.Color = new ImGearRGBQuad(Color);
            gw.Width = Width;
            gw.Style = (int)Style;
            if (Opacity < 255)
                gw.Opacity = 1;
            PointList2 curveCommand = new PointList2(m_curve.Points.Length);
            ImGearRectangle bounds = Bounds;
            for (int i = 0; i < NumberOfPoints; i++)
            {
                curveCommand.Points[i] = GetPoint(i);
                curveCommand.Points[i].Offset(-bounds.Left, -bounds.Top);
            }
            gw.AddValue(ImGearARTWrapper.ART_OBJECT_CURVE, curveCommand);
        }

        internal ImGearARTCurveXML GetCurveXML()
        {
            return m_curve;
        }

        internal override Object GetStorageValue()
        {
            return GetCurveXML();
        }


        internal override void Draw(ViewState renderer, Graphics graphics)
        {
            // Width is in image units and is converted here to a pen width in pixels for the
            // current view.
            float width = renderer.Owner.ToPixelLength(Width);
            if ((Color != null))
            {
                // The view state combines Opacity and the RGB channels into the GDI+ color.
                Color color = renderer.ResolveColor((int)Opacity, (int)Color.Red, (int)Color.Green, (int)Color.Blue);

                Pen pen = new Pen(color, width);
                ImGearARTBorder.ApplyDashStyle(pen, (ImGearARTPenStyle)Style);

                Point[] points = new Point[m_curve.Points.Length];

                for (int i = 0; i < m_curve.Points.Length; i++)
                {
                    ImGearPoint p = ArtPageConverter.PointFromCoords(m_curve.Points[i].X, m_curve.Points[i].Y);
                    points[i] = renderer.Owner.ToScreenPoint(p);
                }

                // Only Flat and Round change the pen; any other cap style keeps the pen's default
                // caps.
                switch (CapStyle)
                {
                    case ImGearARTCapStyle.Flat:
                        pen.StartCap = LineCap.Flat;
                        pen.EndCap = LineCap.Flat;
                        pen.DashCap = DashCap.Flat;
                        break;
                    case ImGearARTCapStyle.Round:
                        pen.StartCap = LineCap.Round;
                        pen.EndCap = LineCap.Round;
                        pen.DashCap = DashCap.Round;
                        break;
                }

                // DrawCurve draws a cardinal spline through all the screen points using the stored
                // tension.
                graphics.DrawCurve(pen, points, m_curve.Tension);
                pen.Dispose();
            }
        }

        /// <summary>
        /// Hands the work to the visitor; a null visitor draws nothing.
        /// </summary>
        internal override void Draw(MarkVisitor drawingRect, MarkBase markCoordinates, UnitConverter imageCoordinates)
        {
            if (drawingRect != null)
                drawingRect.Visit(this, markCoordinates, imageCoordinates);
        }

        internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint position, MarkBase markCoordinates, UnitConverter imageCoordinates, bool active)
        {
            // Without page defaults no hit test can run, so the position counts as outside.
            if (ImGearARTPage.Defaults == null)
                return ImGearARTMarkHitTest.OUTSIDE;
            else
                return ImGearARTPage.Defaults.HitTest(this, position, markCoordinates, imageCoordinates, active);
        }

        /// <summary>
        /// Stores the type in the XML mark, where the Type property reads it back.
        /// </summary>
        internal override void InitializeType(ImGearARTMarkType type)
        {
            m_curve.Mark.Type = (int)type;
        }

        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);

            // Shifts the stored bounds and every point by the same offset. The loop can change
            // points inside foreach because each entry is an object that is modified in place.
            m_curve.Bounds.X += offsetX;
            m_curve.Bounds.Y += offsetY;
            foreach (ImGearARTXMLpoint point in m_curve.Points)
            {
                point.X += offsetX;
                point.Y += offsetY;
            }
            OnPropertyChanged("Bounds");
            OnMarkMoved(offsetX, offsetY);
        }

        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            // Rewrites each point with its rotated position. The stored bounds are left as they
            // are, while Bounds recomputes from the points; Flip below works the same way.
            for (int i = 0; i < m_curve.Points.Length; i++)
            {
                ImGearPoint newPoint = ImGearARTMark.RotatePoint(center, ArtPageConverter.PointFromXml(m_curve.Points[i]), rotationAngle);
                m_curve.Points[i] = ArtPageConverter.XmlPointFromPoint(newPoint);
            }
            OnPropertyChanged("Bounds");
            OnMarkRotated(center, rotationAngle);
        }

        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            for (int i = 0; i < m_curve.Points.Length; i++)
            {
                ImGearPoint newPoint = ImGearARTMark.FlipPoint(center, ArtPageConverter.PointFromXml(m_curve.Points[i]), flipMode);
                m_curve.Points[i] = ArtPageConverter.XmlPointFromPoint(newPoint);
            }
            OnPropertyChanged("Bounds");
            OnMarkFlipped(center, flipMode);
        }

        public override void Scale(double scaleX, double scaleY)
        {
            // Groups the per-point SetPoint changes and the width change into one history step.
            // The group is closed only if this call opened it.
            bool groupingStarted = TryBeginGroupingHistory();

            for (int i = 0; i < m_curve.Points.Length; ++i)
            {
                SetPoint(i, ImGearARTMark.ScalePoint(ArtPageConverter.PointFromXml(m_curve.Points[i]), scaleX, scaleY));
            }

            // The pen width is scaled as well, so the line thickness follows the mark's size.
            if (m_curve.Line != null)
                Width = ImGearARTMark.ScaleSizeCeiling(m_curve.Line.Width, scaleX, scaleY);

            if (groupingStarted)
                TryEndGroupingHistory();

            OnMarkScaled(scaleX, scaleY);
        }

        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            // At least two points are needed, since the end caps read Points[1] and
            // Points[lastPointIndex - 1].
            int numberOfPoints = Points.Length;
            int lastPointIndex = numberOfPoints - 1;

            AnnotationGeometry imageRect = new AnnotationGeometry(pageDisplay);

            int penWidthInDisplay = imageRect.ScaleToPageResolution(Width);

            // Pads the pen width by half when it is above one pixel: 4 becomes 6, and 3 becomes 4
            // after truncation.
            if (penWidthInDisplay > 1)
                penWidthInDisplay += (int)(penWidthInDisplay * 0.5);

            // Each end cap takes its direction from the neighbouring point.
            imageRect.AddLineCap(Points[0], Points[1], penWidthInDisplay, CapStyle);
            imageRect.AddLineCap(Points[lastPointIndex], Points[lastPointIndex - 1], penWidthInDisplay, CapStyle);

            // As described in http://www.techrepublic.com/blog/howdoi/how-do-i-find-the-bounding-box-for-my-bezier-curve/1237
            float t = 1f - (2f * Tension);
            // Each segment from Points[i] to Points[i+1] is treated as a Hermite segment whose
            // tangents are (1 - t)/2 times the chord between its neighbours. Since t = 1 - 2 *
            // Tension, that factor equals Tension; at Tension 0.5 the tangent is half the distance
            // from the previous point to the next one.
            ImGearPoint[] controlPoints = new ImGearPoint[4];

            for (int i = 0; i < lastPointIndex; i++)
            {
                // At the ends there is no outer neighbour, so the end point stands in: the first
                // segment uses Points[0] twice and the last segment uses the last point twice.
                controlPoints[0] = (i == 0 ? Points[0] : Points[i - 1]); // cheat if first point
                controlPoints[1] = Points[i];
                controlPoints[2] = Points[i + 1];
                controlPoints[3] = (i == (lastPointIndex - 1) ? Points[lastPointIndex] : Points[i + 2]); // cheat if last point

                float c1x = ((1 - t) * (controlPoints[2].X - controlPoints[0].X)) / 2;
                float c2x = ((1 - t) * (controlPoints[3].X - controlPoints[1].X)) / 2;

                float c1y = ((1 - t) * (controlPoints[2].Y - controlPoints[0].Y)) / 2;
                float c2y = ((1 - t) * (controlPoints[3].Y - controlPoints[1].Y)) / 2;

                int maxx = int.MinValue;
                int maxy = int.MinValue;
                int minx = int.MaxValue;
                int miny = int.MaxValue;

                // Samples the segment in steps of 0.01 and keeps the rounded extremes, which
                // approximates the segment's true bounding box.
                for (float tt = 0; tt <= 1; tt += 0.01f)
                {

                    // The four weights are the cubic Hermite basis functions. The first and third
                    // weigh the segment's end points and the second and fourth weigh the tangents;
                    // at tt = 0 the result is Points[i], and at tt = 1 it is Points[i + 1].
                    int x = (int)Math.Round(
                        ((2 * (tt * tt * tt) - (3 * tt * tt) + 1) * controlPoints[1].X) +
                        ((tt * tt * tt - (2 * tt * tt) + tt) * (c1x)) +
                        (((-2 * tt * tt * tt) + (3 * tt * tt)) * controlPoints[2].X) +
                        (((tt * tt * tt) - (tt * tt)) * (c2x)));

                    int y = (int)Math.Round(
                        ((2 * (tt * tt * tt) - (3 * tt * tt) + 1) * controlPoints[1].Y) +
                        ((tt * tt * tt - (2 * tt * tt) + tt) * (c1y)) +
                        (((-2 * tt * tt * tt) + (3 * tt * tt)) * controlPoints[2].Y) +
                        (((tt * tt * tt) - (tt * tt)) * (c2y)));

                    maxx = Math.Max(maxx, x);
                    maxy = Math.Max(maxy, y);
                    minx = Math.Min(minx, x);
                    miny = Math.Min(miny, y);
                }

                // Each segment's box is widened by half the padded pen width on every side.
                imageRect.AddPoint(new ImGearPoint(minx - (penWidthInDisplay / 2), miny - (penWidthInDisplay / 2)));
                imageRect.AddPoint(new ImGearPoint(maxx + (penWidthInDisplay / 2), maxy + (penWidthInDisplay / 2)));
            }

            // Adds the selection handles around the points and bounds, so the rendered area also
            // covers them.
            imageRect.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
            return imageRect.GetBounds();
        }


        #endregion Public methods

        #region Internal methods

        /// <summary>
        /// Syncs the stored XML bounds with the bounds computed from the points, then stores the
        /// serialized user data and the attributes in the XML mark.
        /// </summary>
        internal override void Refresh()
        {
            if (m_curve != null)
            {
                m_curve.Bounds = ArtPageConverter.XmlRectFromRectangle(Bounds);
            }
            if ((m_curve != null) && (m_curve.Mark != null))
            {
                m_curve.Mark.UserData = SerializeUserData();
                SaveAttributes(m_curve.Mark);
            }
        }

        /// <summary>
        /// User data is cleared first and restored only when the stored text is non-empty; the
        /// attributes are restored whenever the stored mark is there.
        /// </summary>
        internal override void Attach(LoadEventsHolder e)
        {
            userDataValue = null;
            if ((m_curve != null) && (m_curve.Mark != null))
            {
                if (m_curve.Mark.UserData != null)
                {
                    if (m_curve.Mark.UserData.Length > 0)
                    {
                        SetUserDataText(m_curve.Mark.UserData);
                    }
                }
                LoadAttributes(m_curve.Mark);
            }
        }

        #endregion Internal methods

    }
}
