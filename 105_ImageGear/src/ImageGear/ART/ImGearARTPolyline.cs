namespace ImageGear.ART
{
    using ImageGear.Core;
    using ImageGear.Display;
    using ImageGear.ART.XML;
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using AnnotationConversion;

    /// <summary>	
    /// Represents the polyline graphic on an <see cref="ImGearARTOverlayPage">overlay</see>.
    /// </summary>	
    public class ImGearARTPolyline : ImGearARTMark, IImGearARTPolyline
    {
        /// <summary>
        /// Occurs when any point is added to the polyline mark.
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointAdded;

        /// <summary>
        /// Raises the <see cref='PointAdded'> PointAdded</see> event.
        /// </summary>
        /// <param name="e">An <see cref="ImGearARTMarkEventArgs"/> that contains the event data.</param>
        protected void OnPointAdded(ImGearARTMarkPointEventArgs e)
        {
            if (this.PointAdded != null)
            {
                PointAdded(this, e);
            }
        }

        /// <summary>
        /// Occurs when any point is changed on the polyline mark.
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointChanged;

        /// <summary>
        /// Raises the <see cref='PointChanged'> PointChanged</see> event.
        /// </summary>
        /// <param name="e">An <see cref="ImGearARTMarkEventArgs"/> that contains the event data.</param>
        protected void OnPointChanged(ImGearARTMarkPointEventArgs e)
        {
            if (this.PointChanged != null)
            {
                PointChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when the number of points is decreased on the polyline mark. 
        /// </summary>
        public event ImGearARTMarkEventHandler PointsRemoved;

        /// <summary>
        /// Raises the <see cref='PointsRemoved'> PointsRemoved</see> event.
        /// </summary>
        /// <param name="e">An <see cref="ImGearARTMarkEventArgs"/> that contains the event data.</param>
        protected void OnPointsRemoved(ImGearARTMarkEventArgs e)
        {
            if (this.PointsRemoved != null)
            {
                PointsRemoved(this, e);
            }
        }

        private ImGearARTPolylineXML m_polyline = ArtPageConverter.CreateXmlDefaultPolyline();

        internal ImGearARTPolyline(ImGearARTPolylineXML xml)
            : base(ImGearARTMarkType.POLYLINE)
        {
            // Head settings missing from stored XML fall back to the defaults of the field
            // initializer, so the StartHead/EndHead accessors do not meet null.
            if (xml.StartHead == null)
            {
                xml.StartHead = m_polyline.StartHead;
            }

            if (xml.EndHead == null)
            {
                xml.EndHead = m_polyline.EndHead;
            }

            // The incoming XML object itself becomes the backing store, and later edits write into
            // it.
            m_polyline = xml;
        }

        internal ImGearARTPolyline(MarkData xml)
            : base(ImGearARTMarkType.POLYLINE)
        {
            // Two placeholder points are set first. They are replaced below if the components
            // carry a PointList2.
            m_polyline.Bounds = ArtPageConverter.XmlRectFromRectangle(xml.Bounds);
            m_polyline.Points = new ImGearARTXMLpoint[2];
            m_polyline.Points[0] = ArtPageConverter.CreateXmlPoint();
            m_polyline.Points[1] = ArtPageConverter.CreateXmlPoint();

            // The arrowhead fill color follows the pen color.
            Color = HeadFillColor = xml.Color;
            Width = xml.Width;
            Style = (ImGearARTPenStyle)(xml.Style);

            ImGearRectangle bounds = xml.Bounds;
            // In legacy appearance mode the highlighter flag is kept. Otherwise a highlighter is
            // shown by a reduced default opacity.
            if (IsLegacyAppearanceModeEnabled)
            {
                CapStyle = ImGearARTCapStyle.Round;
                JoinStyle = ImGearARTJoinStyle.Round;
                IsHighlighter = (xml.Opacity != 0);                
            }
            else
            {
                if (xml.Opacity != 0)
                {
                    Opacity = MarkData.HighlighterOpacity;
                }                
            }
            foreach (NamedValue component in xml.Values)
            {
                if (component.Value is PointList2)
                {
                    PointList2 points = (PointList2)component.Value;
                    // The point array is resized before SetPoint. Each SetPoint raises
                    // PointChanged with the old point taken from this new array.
                    m_polyline.Points = new ImGearARTXMLpoint[points.Count];

                    for (int i = 0; i < points.Count; i++)
                    {
                        ImGearPoint point = points.Points[i];
                        // Stored points are relative to the bounds' top-left, so the bounds offset
                        // is added back here. SaveData subtracts it.
                        point.Offset(bounds.Left, bounds.Top);
                        this.SetPoint(i, point);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ImGearARTPolyline"/> based on the specified points and color.
        /// </summary>
        /// <param name="points">The vertices that comprise the polyline.</param>
        /// <param name="color">The color of the polyline line.</param>
        public ImGearARTPolyline(ImGearPoint[] points, IImGearRGBQuad color)
            : base(ImGearARTMarkType.POLYLINE)
        {
            m_polyline.Points = new ImGearARTXMLpoint[points.Length];

            // The points array must hold at least one point, because points[0] seeds the bounds.
            // An empty array throws.
            ImGearRectangle bounds = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);

            for (int i = 0; i < points.Length; i++)
            {
                m_polyline.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                bounds.Join(points[i]);
            }
            m_polyline.Bounds = ArtPageConverter.XmlRectFromRectangle(bounds);

            // Cap and join styles are forced to Round only in legacy appearance mode. Otherwise
            // the XML defaults apply.
            if (IsLegacyAppearanceModeEnabled)
            {
                CapStyle = ImGearARTCapStyle.Round;
                JoinStyle = ImGearARTJoinStyle.Round;
            }

            // The head fill defaults to the line color.
            this.Color = HeadFillColor = color;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ImGearARTPolyline"/> based on the specified settings.
        /// </summary>
        /// <param name="points">The vertices that comprise the polyline.</param>
        /// <param name="color">The color of the polyline line.</param>
        /// <param name="style">The <see cref="ImGearARTBorder.Style">border style</see> of the polyline.</param>
        /// <param name="width">The width of the polyline line.</param>
        /// <param name="opacity">The opacity of the polyline.</param>
        /// <param name="isClosed">Specifies whether the polyline lines will be closed at both ends.</param>
        public ImGearARTPolyline(
            ImGearPoint[] points,
            IImGearRGBQuad color,
            ImGearARTPenStyle style,
            int width,
            int opacity,
            bool isClosed)
            : base(ImGearARTMarkType.POLYLINE)
        {
            m_polyline.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle bounds = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);

            for (int i = 0; i < points.Length; i++)
            {
                m_polyline.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                bounds.Join(points[i]);
            }
            m_polyline.Bounds = ArtPageConverter.XmlRectFromRectangle(bounds);

            // The head fill defaults to the line color. Properties set after this do not change
            // it.
            Color = HeadFillColor = color;
            Style = style;
            Width = width;
            Opacity = opacity;
            IsClosed = isClosed;

            if (IsLegacyAppearanceModeEnabled)
            {
                CapStyle = ImGearARTCapStyle.Round;
                JoinStyle = ImGearARTJoinStyle.Round;
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ImGearARTPolyline"/> based on the specified settings.
        /// </summary>
        /// <param name="points">The vertices that comprise the polyline.</param>
        /// <param name="color">The color of the polyline line.</param>
        /// <param name="style">The <see cref="ImGearARTBorder.Style">border style</see> of the polyline.</param>
        /// <param name="width">The width of the polyline line.</param>
        /// <param name="opacity">The opacity of the polyline.</param>
        /// <param name="isClosed">Specifies whether the polyline lines will be closed at both ends.</param>
        /// <param name="headFillColor">The fill color of the polyline arrow.</param>
        /// <param name="startHeadType">The arrow type at the start of the polyline.</param>
        /// <param name="startHeadAngle">The angle of the arrow's tip at the start of the polyline.</param>
        /// <param name="startHeadLength">The size of the arrow at the start of the polyline.</param>
        /// <param name="endHeadType">The arrow type at the end of the polyline.</param>
        /// <param name="endHeadAngle">The angle of the arrow's tip at the end of the polyline.</param>
        /// <param name="endHeadLength">The size of the arrow at the end of the polyline.</param>
        public ImGearARTPolyline(
            ImGearPoint[]      points,
            IImGearRGBQuad       color,
            ImGearARTPenStyle  style,
            int                width,
            int                opacity,
            bool               isClosed,

            // Line heads info.
            IImGearRGBQuad       headFillColor,
            ImGearARTLineHeadType startHeadType,
            int                startHeadAngle,
            int                startHeadLength,
            ImGearARTLineHeadType endHeadType,
            int                endHeadAngle,
            int                endHeadLength
        )
            : base(ImGearARTMarkType.POLYLINE)
        {
            m_polyline.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle bounds = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);

            for (int i = 0; i < points.Length; i++)
            {
                m_polyline.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                bounds.Join(points[i]);
            }
            m_polyline.Bounds = ArtPageConverter.XmlRectFromRectangle(bounds);

            // Here the head fill is given explicitly, unlike the shorter constructors, where it
            // copies the line color.
            if (IsLegacyAppearanceModeEnabled)
            {
                CapStyle = ImGearARTCapStyle.Round;
                JoinStyle = ImGearARTJoinStyle.Round;
            }

            Color = color;
            Style = style;
            Width = width;
            Opacity = opacity;
            this.IsClosed = isClosed;

            HeadFillColor = headFillColor;
            StartHeadType = startHeadType;
            StartHeadAngle = startHeadAngle;
            StartHeadLength = startHeadLength;
            EndHeadType = endHeadType;
            EndHeadAngle = endHeadAngle;
            EndHeadLength = endHeadLength;
        }

        /// <summary>
        /// Gets or sets the visibility of the polyline mark.
        /// </summary>
        /// <remarks>
        /// By default, a polyline mark is visible. Set this to false to hide the polyline mark.
        /// </remarks>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline mark's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// ImGearARTPolyline lines = new ImGearARTPolyline(
        ///     points, Color, 0, 5, 255, False, Color, 0, 0, 15, 0, 0, 15);
        ///
        /// lines.Visible = True; 
        /// Debug.Assert(lines.Visible = True);
        /// </code>
        /// </example>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.Mark.Visible;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.Mark.Visible != value)
                {
                    bool original = this.Visible;
                    m_polyline.Mark.Visible = value;

                    this.OnPropertyChanged("Visible", original, value);
                }
            }
        }

        /// <summary>
        /// Gets the type of the polyline mark.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline mark's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTMarkType)m_polyline.Mark.Type;
            }
        }


        /// <summary>
        /// Gets the bounding rectangle of the polyline mark.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline mark's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// ImGearARTPolyline polyline = new ImGearARTPolyline(
        ///     points, Color, 0, 5, 255, False, Color, 0, 0, 15, 0, 0, 15);
        /// 
        /// ImGearRectangle rect = polyline.Bounds; 
        /// </code>
        /// </example>	
        public override ImGearRectangle Bounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                // Bounds are recomputed from the current points rather than read from
                // m_polyline.Bounds, which Refresh updates. At least one point is required.
                ImGearPoint pt = GetPoint(0);
                ImGearRectangle bounds = new ImGearRectangle(pt.X, pt.Y, 0, 0);

                for (int i = 1; i < this.NumberOfPoints; i++)
                {
                    bounds.Join(GetPoint(i));
                }

                return bounds;
            }
        }

        /// <summary>
        /// Sets or sets the type of selection supported by the mark.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline mark's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        public override ImGearARTSelectionType SelectionType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);                

                return ImGearARTSelectionType.PointList;
            }
        }

        /// <summary>
        /// Gets the points that make up the polyline.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline mark's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        public override ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                // A copy is returned, so changes to the collection never touch the stored points.
                List<ImGearPoint> list = new List<ImGearPoint>(this.Points);
                return new ReadOnlyCollection<ImGearPoint>(list);
            }
        }

        #region Accessing Polyline's points


        /// <summary>
        /// Gets or sets whether the polyline is a highlighter.
        /// </summary>
        /// <remarks>
        /// By default, a polyline is not a highlighter. Set IsHighlighter to true if you
        /// want the polyline to be a highlighter.
        /// </remarks>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>       
        public bool IsHighlighter
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.IsHighlighter;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.IsHighlighter != value)
                {
                    bool original = this.IsHighlighter;
                    m_polyline.IsHighlighter = value;

                    this.OnPropertyChanged("IsHighlighter", original, value);
                }
            }        
        }

        /// <summary>
        /// Gets or sets the point at the specified index in the polyline.
        /// </summary>
        /// <param name="index">The index of the point.</param>
        /// <returns>The point at the specified index in the polyline.</returns>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// ImGearPoint point = polyline.GetPoint(1); 
        /// </code>
        /// </example>  
        /// <remarks> 
        /// If the point at the specified index is changed, the <see cref="PointChanged">PointChanged</see>
        /// event is fired.
        /// </remarks>
        public ImGearPoint GetPoint(int index)
        {
            CheckAccess(ImGearARTAccessRights.View);

            return ArtPageConverter.PointFromXml(m_polyline.Points[index]);
        }

        /// <summary>
        /// Sets the point at the specified index in the polyline.
        /// </summary>
        /// <param name="index">The index of the point.</param>
        /// <param name="point">The point to be set.</param>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.Resize.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// polyline.SetPoint(1, point); 
        /// </code>
        /// </example>  
        /// <remarks> 
        /// If the point at the specified index is changed, the <see cref="PointChanged">PointChanged</see>
        /// event is fired.
        /// </remarks>
        public void SetPoint(int index, ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Resize);

            // The previous point is read before overwriting it, so the PointChanged args carry
            // both values.
            ImGearPoint before = GetPoint(index);
            m_polyline.Points[index] = ArtPageConverter.XmlPointFromPoint(point);

            OnPointChanged(new PointChangedArgs(index, before, point, this));
        }

        /// <summary>	
        /// Obsolete. Gets an array of the points in the polyline.
        /// </summary>	
        /// <remarks>	
        /// <p>This property is deprecated and will be removed from the public 
        /// API in a future release. Please use the <see cref="SelectionPoints"/>
        /// property instead.</p>
        /// </remarks>
        [Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTPolyline.SelectionPoints property instead.")]
        public ImGearPoint[] Points
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                ImGearPoint[] points = new ImGearPoint[this.NumberOfPoints];
                for (int i = 0; i < points.GetLength(0); ++i)
                {
                    points[i] = ArtPageConverter.PointFromCoords(
                        m_polyline.Points[i].X,
                        m_polyline.Points[i].Y
                        );
                }

                return points;
            }
        }

        /// <summary>
        /// Adds a point to the polyline.
        /// </summary>
        /// <param name="point">The point to be added.</param>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.Edit.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// polyline.AddPoint(point); 
        /// </code>
        /// </example>  
        /// <remarks> 
        /// If point is added, the <see cref="PointAdded">PointAdded</see>
        /// event is fired.
        /// </remarks>
        public void AddPoint(ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            // After the resize, NumberOfPoints already counts the new slot, so index
            // NumberOfPoints - 1 is that slot.
            Array.Resize(ref m_polyline.Points, this.NumberOfPoints + 1);
            m_polyline.Points[this.NumberOfPoints - 1] = ArtPageConverter.XmlPointFromPoint(point);
            OnPointAdded(new ImGearARTMarkPointEventArgs(point, this));
        }

        /// <summary>
        /// Removes the specified number of points from the specified zero-based index in the polyline.
        /// </summary>
        /// <param name="index">The zero-based index from which to remove the points.</param>
        /// <param name="count">The number of points to remove.</param>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.Edit.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// polyline.RemovePoints(1, 2); 
        /// </code>
        /// </example>  
        /// <remarks> 
        /// If the number of points is decreased, the <see cref="PointsRemoved">PointsRemoved</see>
        /// event is fired.
        /// </remarks>
        public void RemovePoints(int index, int count)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            // Only the upper end is checked. Negative index or count is not rejected here.
            if (index + count > this.NumberOfPoints)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_NUMBER, Res.GetString("MESSAGE_REMOVE_POINT_ERROR"));
            }

            int new_length = this.NumberOfPoints - count;
            ImGearARTXMLpoint[] points = new ImGearARTXMLpoint[new_length];

            int i;
            for (i = 0; i < index; ++i)
            {
                points[i] = m_polyline.Points[i];
            }

            // Points after the removed range shift down by count. For example, with five points,
            // index 1 and count 2, old slots 3 and 4 go to new slots 1 and 2.
            for (i = index; i < new_length; ++i)
            {
                points[i] = m_polyline.Points[i + count];
            }

            // The removed points are collected from the old array before it is replaced, so the
            // event can report them.
            ImGearPoint[] removed = new ImGearPoint[count];

            for (int j = 0; j < count; j++)
            {
                removed[j] = ArtPageConverter.PointFromXml(m_polyline.Points[j + index]);
            }

            m_polyline.Points = points;
            OnPointsRemoved(new PointsRemovedArgs(index, removed, this));
        }

        /// <summary>	
        /// Obsolete. Gets the number of points. 
        /// </summary>	
        /// <remarks>	
        /// <p>This property is deprecated and will be removed from the public 
        /// API in a future release. Please use the 
        /// <see cref="ImGearARTPolyline.SelectionPoints">SelectionPoints.Count</see> 
        /// property instead.</p>
        /// </remarks>
        [Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTPolyline.SelectionPoints.Count property instead.")]
        public int NumberOfPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.Points.GetLength(0);
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the color of the polyline's lines.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// polyline.Color = color; 
        /// </code>
        /// </example>  
        public IImGearRGBQuad Color
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return ArtPageConverter.RgbQuadFromXml(m_polyline.Line.Color);
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                ImGearARTXMLrgb rgb = ArtPageConverter.XmlRgbFromQuad(value);
                // The setter compares against the converted XML value. PropertyChanged is raised
                // only when the stored value differs.
                if (m_polyline.Line.Color != rgb)
                {
                    IImGearRGBQuad original = this.Color;
                    m_polyline.Line.Color = rgb;

                    this.OnPropertyChanged("Color", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the polyline's lines.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// int width = polyline.Width; 
        /// </code>
        /// </example>  
        public int Width
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.Line.Width;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.Line.Width != value)
                {
                    int original = this.Width;
                    m_polyline.Line.Width = value;

                    this.OnPropertyChanged("Width", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the line style of the polyline.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <remarks>This property must be set to ImGearARTPenStyle.SOLID in order for the polyline's arrowheads to be displayed.</remarks>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// ImGearARTPenStyle style = polyline.Style; 
        /// </code>
        /// </example>  
        public ImGearARTPenStyle Style
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTPenStyle)m_polyline.Line.Style;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.Line.Style != (int)value)
                {
                    ImGearARTPenStyle original = this.Style;
                    m_polyline.Line.Style = (int)value;

                    this.OnPropertyChanged("Style", original, value);
                }
            }
        }


        #region Arrowhead properties

        // Arrowhead Fill color.

        /// <summary>
        /// Gets or sets the fill color of the polyline's startheads and endheads.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// polyline.HeadFillColor = color; 
        /// </code>
        /// </example>  
        public IImGearRGBQuad HeadFillColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return ArtPageConverter.RgbQuadFromXml(m_polyline.FillColor);
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                ImGearARTXMLrgb rgb = ArtPageConverter.XmlRgbFromQuad(value);
                if (m_polyline.FillColor != rgb)
                {
                    IImGearRGBQuad original = this.HeadFillColor;
                    m_polyline.FillColor = rgb;

                    this.OnPropertyChanged("HeadFillColor", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the polyline.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <remarks>0 indicates that the polyline is completely transparent, meaning that it is not visible; 255 indicates that the polyline is completely visible.</remarks>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// int opacity = polyline.Opacity; 
        /// </code>
        /// </example>  
        public int Opacity
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.Opacity;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.Opacity != value)
                {
                    int original = this.Opacity;
                    m_polyline.Opacity = value;

                    this.OnPropertyChanged("Opacity", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the polyline mark's ends are closed.
        /// </summary>
        /// <remarks>
        /// To close a polyline's ends, set IsClosed to true.
        /// </remarks>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>       
        public bool IsClosed
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.Closed;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.Closed != value)
                {
                    bool original = this.IsClosed;
                    m_polyline.Closed = value;

                    this.OnPropertyChanged("IsClosed", original, value);
                }
            }
        }

        // Start Head.

        /// <summary>
        /// Gets or sets the type of arrowhead at the starting end of the polyline.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// ImGearARTLineHeadType type = polyline.StartHeadType; 
        /// </code>
        /// </example>  
        public ImGearARTLineHeadType StartHeadType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTLineHeadType)m_polyline.StartHead.Type;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.StartHead.Type != (byte)value)
                {
                    ImGearARTLineHeadType original = this.StartHeadType;
                    m_polyline.StartHead.Type = (byte)value;

                    this.OnPropertyChanged("StartHeadType", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of the startheads tip.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// int angle = polyline.StartHeadAngle; 
        /// </code>
        /// </example>  
        public int StartHeadAngle
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.StartHead.Angle;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.StartHead.Angle != value)
                {
                    int original = this.StartHeadAngle;
                    m_polyline.StartHead.Angle = value;

                    this.OnPropertyChanged("StartHeadAngle", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the startheads tip.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// int length = polyline.StartHeadLength; 
        /// </code>
        /// </example>  
        public int StartHeadLength
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.StartHead.Length;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.StartHead.Length != value)
                {
                    int original = this.StartHeadLength;
                    m_polyline.StartHead.Length = value;

                    this.OnPropertyChanged("StartHeadLength", original, value);
                }
            }
        }

        // End Head.

        /// <summary>
        /// Gets or sets the type of arrowhead at the ending end of the polyline.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// ImGearARTLineHeadType type = polyline.EndHeadType; 
        /// </code>
        /// </example>  
        public ImGearARTLineHeadType EndHeadType
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTLineHeadType)m_polyline.EndHead.Type;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.EndHead.Type != (byte)value)
                {
                    ImGearARTLineHeadType original = this.EndHeadType;
                    m_polyline.EndHead.Type = (byte)value;

                    this.OnPropertyChanged("EndHeadType", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the angle of the endheads tip.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// int angle = polyline.EndHeadAngle; 
        /// </code>
        /// </example>  
        public int EndHeadAngle
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.EndHead.Angle;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.EndHead.Angle != value)
                {
                    int original = this.EndHeadAngle;
                    m_polyline.EndHead.Angle = value;

                    this.OnPropertyChanged("EndHeadAngle", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the endheads tip.
        /// </summary>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example> 
        /// <code>
        /// ' VB.NET 
        /// int length = polyline.EndHeadLength; 
        /// </code>
        /// </example>  
        public int EndHeadLength
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_polyline.EndHead.Length;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                if (m_polyline.EndHead.Length != value)
                {
                    int original = this.EndHeadLength;
                    m_polyline.EndHead.Length = value;

                    this.OnPropertyChanged("EndHeadLength", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the cap style of the polyline mark.
        /// </summary>
        /// <remarks>
        /// The cap style is used to determine how the polyline's lines finish if the polyline's lines are not closed. 
        /// The cap style can be ImGearARTCapStyle.Flat or ImGearARTCapStyle.Round.
        /// <para>By default, a polyline's CapStyle is ImGearARTCapStyle.Flat. A polyline's lines are not closed by default.</para>
        /// </remarks>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// ImGearARTPolyline lines = new ImGearARTPolyline(
        ///     points, Color, 0, 5, 255, False, Color, 0, 0, 15, 0, 0, 15);
        ///
        /// lines.CapStyle = ImGearARTCapStyle.Round;
        /// Debug.Assert(lines.CapStyle == ImGearARTCapStyle.Round);
        /// </code>
        /// </example>
        public ImGearARTCapStyle CapStyle
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTCapStyle)m_polyline.CapStyle;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                int capStyle = (int)value;
                if (capStyle != m_polyline.CapStyle)
                {
                    ImGearARTCapStyle original = this.CapStyle;
                    m_polyline.CapStyle = capStyle;

                    this.OnPropertyChanged("CapStyle", original, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the join style of the polyline mark.
        /// </summary>
        /// <remarks>
        /// The join style is used to determine how the edges of neighboring lines meet. The join style
        /// can be ImGearARTJoinStyle.Miter or ImGearARTJoinStyle.Round.
        /// <para>By default, a polyline's JoinStyle is ImGearARTJoinStyle.Miter.</para>
        /// </remarks>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// ImGearARTPolyline lines = new ImGearARTPolyline(
        ///     points, Color, 0, 5, 255, False, Color, 0, 0, 15, 0, 0, 15);
        ///
        /// lines.JoinStyle = ImGearARTJoinStyle.Round;
        /// Debug.Assert(lines.JoinStyle == ImGearARTJoinStyle.Round);
        /// </code>
        /// </example>
        public ImGearARTJoinStyle JoinStyle
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return (ImGearARTJoinStyle)m_polyline.JoinStyle;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                int joinStyle = (int)value;

                if (joinStyle != m_polyline.JoinStyle)
                {
                    ImGearARTJoinStyle original = this.JoinStyle;
                    m_polyline.JoinStyle = joinStyle;

                    this.OnPropertyChanged("JoinStyle", original, value);
                }
            }
        }

        #endregion

        internal override void SaveData(MarkData ctx)
        {
            ctx.Bounds = ArtPageConverter.RectangleFromXml(m_polyline.Bounds);
            ctx.Color = new ImGearRGBQuad(this.Color);
            ctx.Width = this.Width;
            ctx.Style = (int)this.Style;

            if (!IsLegacyAppearanceModeEnabled)
            {
                // Outside legacy mode, any opacity below 255 is saved as a highlighter flag. Full
                // opacity leaves the flag as it was.
                if (Opacity < 255)
                {
                    ctx.Opacity = 1;
                }
            }
            else
            {
                ctx.Opacity = (IsHighlighter) ? 1 : 0;
            }

            // Points are saved relative to the top-left of the current bounds. The MarkData
            // constructor adds that offset back on load.
            PointList2 event_points = new PointList2(m_polyline.Points.Length);
            ImGearRectangle bounds = this.Bounds;

            for (int i = 0; i < this.NumberOfPoints; i++)
            {
                event_points.Points[i] = this.GetPoint(i);
                event_points.Points[i].Offset(-bounds.Left, -bounds.Top);
            }

            ctx.AddValue(ImGearARTConstants.EVENT_COMP_POINTS, event_points);
        }

        internal ImGearARTPolylineXML GetXml()
        {
            return m_polyline;
        }

        internal override object GetStorageValue()
        {
            return GetXml();
        }

        /*--------------------------------------*
         *               RENDERING
         *--------------------------------------*/

        internal override void Draw(ViewState ctx, Graphics gDst)
        {
            // In white fill mode the polyline is drawn straight onto the target with no offset,
            // scratch bitmap or opacity matrix.
            if (ctx.FillModeSetting == ViewState.FillMode.White)
            {
                DrawPolyline(ctx, gDst, new Point(0, 0));
                return;
            }

            // Otherwise the polyline is drawn into a scratch bitmap the size of its padded screen
            // bounds. The offset shifts view coordinates so that the bounds' top-left lands at
            // (0,0) in the scratch image.
            Rectangle rect = GetPolylineBounds(ctx);
            Point offset = new Point(rect.Left, rect.Top);

            // When a handle and clip bounds are present, the scratch area is cut down to the clip.
            // If the two do not overlap, nothing is drawn.
            if (ctx.Handle != -1)
            {
                if (ctx.Bounds != null)
                {
                    Rectangle rect1 = new Rectangle(
                        ctx.Bounds.Left,
                        ctx.Bounds.Top,
                        ctx.Bounds.Width,
                        ctx.Bounds.Height);

                    if (!rect.IntersectsWith(rect1))
                        return;

                    rect.Intersect(rect1);
                    // The offset follows the clipped rectangle so the scratch image still lines up
                    // with the destination rectangle.
                    offset = new Point(rect.Left, rect.Top);
                }
            }

            using (Bitmap scratch = new Bitmap(rect.Width, rect.Height))
            {
                using (Graphics gTmp = Graphics.FromImage(scratch))
                {
                    ColorMatrix matrix = new ColorMatrix();

                    // A highlighter is composited at full alpha through the matrix. Its visual
                    // effect comes from the mask renderer instead of from Opacity.
                    if (IsHighlighter)
                    {
                        matrix.Matrix33 = 1f;
                    }
                    else
                    {
                        // Opacity (0-255) becomes the alpha scale factor of the color matrix. For
                        // example, 128 / 255 gives about 0.5.
                        matrix.Matrix33 = (float)this.Opacity / 255.0f;
                    }

                    ImageAttributes attr = new ImageAttributes();
                    attr.SetColorMatrix(
                        matrix,
                        ColorMatrixFlag.Default,
                        ColorAdjustType.Bitmap);

                    DrawPolyline(ctx, gTmp, offset);

                    // The highlighter path runs the scratch image through a mask built from the
                    // display background in the same rectangle before it is composited.
                    if (m_polyline.IsHighlighter)
                    {
                        Bitmap highlighter = null;

                        using (GdiMaskRenderer bitmapper = new GdiMaskRenderer(
                            ctx.Handler,
                            new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height), ctx.DisplayBackground))
                        {
                            highlighter = bitmapper.ApplyMask(scratch);
                        }
                        using (highlighter)
                        {
                            gDst.DrawImage(highlighter, rect, 0, 0, rect.Width, rect.Height, GraphicsUnit.Pixel, attr);
                        }
                    }
                    else
                    {
                        gDst.DrawImage(scratch, rect, 0, 0, rect.Width, rect.Height, GraphicsUnit.Pixel, attr);
                    }

                    attr.Dispose();
                }
            }
        }

        private void DrawPolyline(ViewState ctx, Graphics gDst, Point offset)
        {
            // The pen width is converted from image units into view units, so strokes scale with
            // zoom.
            float penSize = (ctx.Owner.ToPixelLength(Width));
            Pen penLine = null;

            Color colLine = System.Drawing.Color.Black;
            Color colFill = System.Drawing.Color.Black;

            Brush brushFill = null;

            #region Line Properties
            // Without a line color no pen is created. Nothing is then stroked and no heads are
            // drawn, though brushFill may still be built.
            if (Color != null)
            {
                colLine = ctx.ResolveColor(255, Color.Red, Color.Green, Color.Blue);
                penLine = new Pen(colLine, penSize);

                switch (CapStyle)
                {
                    case ImGearARTCapStyle.Flat:
                        penLine.StartCap = LineCap.Flat;
                        penLine.EndCap = LineCap.Flat;
                        penLine.DashCap = DashCap.Flat;
                        break;

                    case ImGearARTCapStyle.Round:
                        penLine.StartCap = LineCap.Round;
                        penLine.EndCap = LineCap.Round;
                        penLine.DashCap = DashCap.Round;
                        break;
                }

                switch (JoinStyle)
                {
                    case ImGearARTJoinStyle.Miter:
                        penLine.LineJoin = LineJoin.Miter;
                        break;

                    case ImGearARTJoinStyle.Round:
                        penLine.LineJoin = LineJoin.Round;
                        break;
                }


                // The dash pattern is applied last, after caps and joins, so it uses the pen as
                // configured above.
                ImGearARTBorder.ApplyDashStyle(penLine, Style);
            }
            #endregion

            #region Head Properties
            // Determine the head properties.
            if (HeadFillColor != null)
            {
                colFill = ctx.ResolveColor(255, HeadFillColor.Red, HeadFillColor.Green, HeadFillColor.Blue);
                brushFill = new SolidBrush(colFill);
            }
            #endregion

            // Point i is mapped into slot i and point i+1 into slot i+1, so with two or more
            // points every slot gets filled. With a single point the loop does not run, and the
            // one slot stays at the default (0,0).
            Point[] pts = new Point[m_polyline.Points.Length];

            for (int i = 0; i < m_polyline.Points.Length - 1; ++i)
            {
                ImGearPoint point = ArtPageConverter.PointFromCoords(
                    m_polyline.Points[i].X,
                    m_polyline.Points[i].Y);

                ImGearPoint point1 = ArtPageConverter.PointFromCoords(
                    m_polyline.Points[i + 1].X,
                    m_polyline.Points[i + 1].Y);

                pts[i] = Map(ctx.Owner, offset, point);
                pts[i + 1] = Map(ctx.Owner, offset, point1);
            }

            // Heads are drawn only for open polylines with at least two points. A closed polygon
            // has no free ends.
            if (!IsClosed && NumberOfPoints >= 2)
            {
                ImGearPoint pt = this.GetPoint(0);
                ImGearPoint ptTo = this.GetPoint(1);

                if (Color != null)
                {
                    // Draw head at the first point.
                    ImGearARTLine.DrawHead(
                        ref pt,
                        ptTo,
                        this.StartHeadAngle,
                        this.StartHeadLength,
                        this.StartHeadType,
                        gDst,
                        penLine,
                        colLine,
                        brushFill, ctx, offset);

                    // Adjust the first point to not to draw into the head.
                    pts[0] = Map(ctx.Owner, offset, pt);
                }

                // End head.
                pt = this.GetPoint(NumberOfPoints - 1);
                // The end head points back toward the second-to-last vertex, mirroring the start
                // head, which points toward vertex 1.
                ptTo = this.GetPoint(NumberOfPoints - 2);

                if (Color != null)
                {
                    // Draw head at the last point.
                    ImGearARTLine.DrawHead(
                        ref pt,
                        ptTo,
                        this.EndHeadAngle,
                        this.EndHeadLength,
                        this.EndHeadType,
                        gDst,
                        penLine,
                        colLine,
                        brushFill, ctx, offset);

                    // Adjust the last point to not to draw into the head.
                    pts[NumberOfPoints - 1] = Map(ctx.Owner, offset, pt);
                }
            }

            if (penLine != null)
            {
                if (IsClosed)
                {
                    gDst.DrawPolygon(penLine, pts);
                }
                else
                {
                    gDst.DrawLines(penLine, pts);
                }

                penLine.Dispose();
            }

            if (brushFill != null)
            {
                brushFill.Dispose();
            }
        }

        private Rectangle GetPolylineBounds(ViewState ctx)
        {
            // At least two selection points are required, because indices 0, 1, Count-1 and
            // Count-2 are read directly. With exactly two points, from/ptTT and to/ptFT name the
            // same two vertices, and no interior vertices are added.
            ImGearPoint from = this.SelectionPoints[0];
            ImGearPoint to = this.SelectionPoints[1];
            ImGearPoint ptFT = this.SelectionPoints[this.SelectionPoints.Count - 1];
            ImGearPoint ptTT = this.SelectionPoints[this.SelectionPoints.Count - 2];

            // The array holds three start-head points, three end-head points and the interior
            // vertices (Count - 2), so its length is 6 + Count - 2. For example, four vertices
            // give 3 + 3 + 2 = 8 slots. Interior vertex i (1..Count-2) goes to slot 5 + i, which
            // fills slots 6 and 7 here.
            Point[] pts = new Point[6 + this.SelectionPoints.Count - 2];

            Point[] startHeadPoints = ImGearARTLine.GetHeadPoints(
                ctx.Owner,
                from,
                to,
                StartHeadAngle,
                StartHeadLength,
                StartHeadType);

            Point[] endHeadPoints = ImGearARTLine.GetHeadPoints(
                ctx.Owner,
                ptFT,
                ptTT,
                EndHeadAngle,
                EndHeadLength,
                EndHeadType);

            pts[0] = startHeadPoints[0];
            pts[1] = startHeadPoints[1];
            pts[2] = startHeadPoints[2];

            pts[3] = endHeadPoints[0];
            pts[4] = endHeadPoints[1];
            pts[5] = endHeadPoints[2];

            for (int i = 1; i < this.SelectionPoints.Count - 1; ++i)
            {
                pts[5 + i] = ctx.Owner.ToScreenPoint(this.SelectionPoints[i]);
            }

            int l = pts[0].X;
            int t = pts[0].Y;
            int r = l;
            int b = t;

            for (int i = 1; i < pts.Length; ++i)
            {
                l = Math.Min(l, pts[i].X);
                t = Math.Min(t, pts[i].Y);

                r = Math.Max(r, pts[i].X);
                b = Math.Max(b, pts[i].Y);
            }

            int pen_size = ctx.Owner.ToPixelLength(Width);

            // Adjust for the pen size.
            l = l - 3 * pen_size;
            t = t - 3 * pen_size;
            r = r + 3 * pen_size;
            b = b + 3 * pen_size;

            // The width and height are inclusive of both edges, hence the +1. For example, l = 10
            // and r = 20 give a width of 11.
            return new Rectangle(l, t, r - l + 1, b - t + 1);
        }

        /// <summary>
        /// This converts an image point to view coordinates and then subtracts the scratch-image
        /// offset.
        /// </summary>
        private static Point Map(ViewTransform transform, Point offset, ImGearPoint point)
        {
            Point pt = transform.ToScreenPoint(point);
            pt.X -= offset.X;
            pt.Y -= offset.Y;

            return pt;
        }

        /*--------------------------------------*
         *        HIT TEST AND CALLBACK
         *--------------------------------------*/

        internal override void Draw(MarkVisitor callback, MarkBase motion, UnitConverter dcr)
        {
            if (callback != null)
            {
                callback.Visit(this, motion, dcr);
            }
        }

        internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint pt, MarkBase motion, UnitConverter dcr, bool isState)
        {
            if (ImGearARTPage.Defaults != null)
            {
                return ImGearARTPage.Defaults.HitTest(this, pt, motion, dcr, isState);
            }
            else
            {
                return ImGearARTMarkHitTest.OUTSIDE;
            }
        }

        internal override void InitializeType(ImGearARTMarkType type)
        {
            m_polyline.Mark.Type = (int)type;
        }

        /*--------------------------------------*
         *            COORDINATE MAP
         *--------------------------------------*/

        /// <summary>
        /// Moves the polyline mark and its component marks in the polyline group.
        /// </summary>
        /// <param name="offsetX">The horizontal distance from the current polyline position to the new position.</param>
        /// <param name="offsetY">The vertical distance from the current polyline position to the new position.</param>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights  are not set to ImGearARTAccessRights.Move.</exception>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// polyline.Move(50, 50); 
        /// </code>
        /// </example>
        /// <remarks>
        /// <para>This method does not fire the <see cref="ImGearARTMark.MarkMoved">MarkMoved</see> event. 
        /// If you want to enable the syncing of the polyline mark when the thumbnail, grid, and viewing pages
        /// have separate ART sessions, then you must add your own event firing code to your application.
        /// </para>
        /// </remarks>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);

            // Bounds and every point are moved together, so the stored bounds stay consistent
            // without a Refresh.
            m_polyline.Bounds.X += offsetX;
            m_polyline.Bounds.Y += offsetY;

            foreach (ImGearARTXMLpoint pt in m_polyline.Points)
            {
                pt.X += offsetX;
                pt.Y += offsetY;
            }

            this.OnPropertyChanged("SegmentPoints");
            
            this.OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Rotates the polyline mark and its component marks in the polyline group relative to the center of its viewing page.
        /// </summary>
        /// <param name="center">The point about which the text graphic will rotate.</param>
        /// <param name="rotationAngle">The angle by which the text graphic will rotate.</param>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// polyline.Rotate(center, ImGearRotationValues.DEGREES_90); 
        /// </code>
        /// </example>
        /// <remarks>
        /// <para>This method does not fire the <see cref="ImGearARTMark.MarkRotated">MarkRotated</see> event. 
        /// If you want to enable the syncing of the polyline mark when the thumbnail, grid, and viewing pages
        /// have separate ART sessions, then you must add your own event firing code to your application.
        /// </para>
        /// </remarks>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            // Only the points are rotated. The stored bounds are left until Refresh recomputes
            // them.
            for (int i = 0; i < m_polyline.Points.Length; ++i)
            {
                ImGearPoint newPoint = RotatePoint(center, ArtPageConverter.PointFromXml(m_polyline.Points[i]), rotationAngle);
                m_polyline.Points[i] = ArtPageConverter.XmlPointFromPoint(newPoint);
            }

            this.OnPropertyChanged("SegmentPoints");
            
            this.OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Flips the polyline mark and its component marks in the polyline group relative to the center of its viewing page.
        /// </summary>
        /// <param name="center">The point about which the text graphic will flip.</param>
        /// <param name="flipMode">The direction of the flip.</param>
        /// <remarks>
        /// <para>This method does not fire the <see cref="ImGearARTMark.MarkFlipped">MarkFlipped</see> event. 
        /// If you want to enable the syncing of the rectangle mark when the thumbnail, grid, and viewing pages
        /// have separate ART sessions, then you must add your own event firing code to your application.
        /// </para>
        /// </remarks>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            for (int i = 0; i < m_polyline.Points.Length; ++i)
            {
                ImGearPoint newPoint = FlipPoint(center, ArtPageConverter.PointFromXml(m_polyline.Points[i]), flipMode);
                m_polyline.Points[i] = ArtPageConverter.XmlPointFromPoint(newPoint);
            }

            this.OnPropertyChanged("SegmentPoints");
            
            this.OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Changes the size of the polyline mark in all directions.  
        /// </summary>
        /// <param name="scaleX">Not used.</param>
        /// <param name="scaleY">Not used.</param>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.Resize.</exception>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// polyline.Scale(2, 3);
        /// </code>
        /// </example>
        /// <remarks>
        /// <para>This method does not fire the <see cref="ImGearARTMark.MarkScaled">MarkScaled</see> event. 
        /// If you want to enable the syncing of the polyline mark when the thumbnail, grid, and viewing pages
        /// have separate ART sessions, then you must add your own event firing code to your application.
        /// </para>
        /// </remarks>
        public override void Scale(double scaleX, double scaleY)
        {
            // The point, head-length and width changes are grouped into one history entry, when
            // grouping could be started.
            bool isEvtEnabled = TryBeginGroupingHistory();

            // Scale point on the polyline
            for (int i = 0; i < m_polyline.Points.Length; ++i)
            {
                // SetPoint is used so that each scaled point raises PointChanged and needs Resize
                // access.
                SetPoint(i, ScalePoint(ArtPageConverter.PointFromXml(m_polyline.Points[i]), scaleX, scaleY));
            }


            if (m_polyline.StartHead != null)
            {
                // Head lengths and line width are scaled with ScaleSizeCeiling, rounding up.
                this.StartHeadLength = ScaleSizeCeiling(m_polyline.StartHead.Length, scaleX, scaleY);
            }

            if (m_polyline.EndHead != null)
            {
                this.EndHeadLength = ScaleSizeCeiling(m_polyline.EndHead.Length, scaleX, scaleY);
            }

            if (m_polyline.Line != null)
            {
                this.Width = ScaleSizeCeiling(m_polyline.Line.Width, scaleX, scaleY);
            }

            if (isEvtEnabled)
            {
                TryEndGroupingHistory();
            }

            this.OnMarkScaled(scaleX, scaleY);
        }

        /// <summary>
        /// Obtains the smallest rectangle that bounds the polyline mark and its new rendered position when set using the Rotate method or the Move method.
        /// </summary>
        /// <param name="pageDisplay">An instance of <see cref="ImGearPageDisplay"/> used as a renderer to calucalte bounds.</param>
        /// <returns>An <see cref="ImGearRectangle"/> object that bounds the polyline mark.</returns>
        /// <exception cref="ImGearAPIAccessException">Thrown when the polyline's AccessRights are not set to ImGearARTAccessRights.View.</exception>
        /// <example>
        /// <code>
        /// ' VB.NET
        /// rect = polyline.GetRenderBounds(imGearPageDisplay);
        /// polyline.Rotate(ImGearRotationValues.DEGREES_90);
        /// rect = polyline.GetRenderBounds(imGearPageDisplay);
        /// </code>
        /// </example>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            AnnotationGeometry objBoundsCalculate = new AnnotationGeometry(pageDisplay);
            // At least two points are required, because the first and last caps read their
            // neighbor at index 1 or index nLastIndex - 1.
            int nLastIndex = Points.Length - 1;
            ImGearPoint pntStart = Points[0];
            ImGearPoint pntEnd = Points[nLastIndex];

            for (int i = 0; i <= nLastIndex; ++i)
            {
                if (i == 0)
                {
                    // The end points get line caps and the interior points get joins that use both
                    // neighbors.
                    objBoundsCalculate.AddLineCap(Points[i], Points[i + 1], Width, CapStyle);
                }
                else if (i == nLastIndex)
                {
                    objBoundsCalculate.AddLineCap(Points[i], Points[i - 1], Width, CapStyle);
                }
                else
                {
                    objBoundsCalculate.AddLineJoin(Points[i], Points[i - 1], Points[i + 1], Width, JoinStyle);
                }
            }

            if (m_polyline.StartHead != null)
            {
                objBoundsCalculate.AddLineHead(Points[0],
                                                    Points[1],
                                                    StartHeadType,
                                                    StartHeadLength,
                                                    StartHeadAngle,
                                                    Width,
                                                    CapStyle,
                                                    JoinStyle);
            }

            if (m_polyline.EndHead != null)
            {
                objBoundsCalculate.AddLineHead(Points[nLastIndex],
                                                    Points[nLastIndex - 1],
                                                    EndHeadType,
                                                    EndHeadLength,
                                                    EndHeadAngle,
                                                    Width,
                                                    CapStyle,
                                                    JoinStyle);
            }

            // A margin of 4 is allowed for the selection outline and handles around the mark.
            objBoundsCalculate.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);

            return objBoundsCalculate.GetBounds();
        }

        internal override void Refresh()
        {
            if (m_polyline != null)
            {
                // The stored bounds are brought up to date from the points before user data and
                // attributes are saved.
                m_polyline.Bounds = ArtPageConverter.XmlRectFromRectangle(this.Bounds);
            }

            if (m_polyline != null)
            {
                if (m_polyline.Mark != null)
                {
                    m_polyline.Mark.UserData = this.SerializeUserData();
                    this.SaveAttributes(m_polyline.Mark);
                }
            }
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            // Stale user data is cleared first. It is reloaded only when the stored mark carries
            // non-empty user data.
            userDataValue = null;

            if (m_polyline != null)
            {
                if (m_polyline.Mark != null)
                {
                    // User data is read only when non-empty; the attributes are loaded either way.
                    if (m_polyline.Mark.UserData != null && m_polyline.Mark.UserData.Length > 0)
                    {
                        this.SetUserDataText(m_polyline.Mark.UserData);
                    }
                    this.LoadAttributes(m_polyline.Mark);
                }
            }
        }
    }
}
