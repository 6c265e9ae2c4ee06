using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using AnnotationConversion;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;
using LineJoin = System.Drawing.Drawing2D.LineJoin;

namespace ImageGear.ART
{
    /// <summary>
    /// The complete information describing a polygon mark in an ART page.
    /// </summary>
    public class ImGearARTPolygon : ImGearARTMark, IImGearARTPolygon
    {
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImGearARTPolygon class.
        /// </summary>
        /// 
        /// <param name="xml">
        /// An ImageGear XML object that contains all the data for an ImGearARTPolygon object.
        /// </param>
        /// 
        internal ImGearARTPolygon(ImGearARTPolygonXML xml)
            : base(ImGearARTMarkType.POLYGON)
        {
            this.xml = xml;
        }

        /// <summary>
        /// Initializes a new instance of the ImGearARTPolygon class that is derived from
        /// a specified ART file mark.
        /// </summary>
        /// 
        /// <param name="mark">
        /// The mark data read from an ART file.
        /// </param>
        /// 
        internal ImGearARTPolygon(MarkData mark)
            : base(ImGearARTMarkType.POLYGON)
        {
            // The legacy bounds are stored first, and the point array starts with two default
            // points. This covers a mark whose data holds no point list.
            xml.Bounds = ArtPageConverter.XmlRectFromRectangle(mark.Bounds);

            xml.Points = new ImGearARTXMLpoint[2];
            xml.Points[0] = ArtPageConverter.CreateXmlPoint();
            xml.Points[1] = ArtPageConverter.CreateXmlPoint();

            // The legacy record has a single color field. A filled polygon reads it as the fill,
            // and a hollow one reads it as the border color, with U as the width and V as the
            // style.
            switch ((ImGearARTMarkType)mark.Type)
            {
                case ImGearARTMarkType.FILLED_POLYGON:
                    FillColor = mark.Color;
                    break;
                case ImGearARTMarkType.HOLLOW_POLYGON:
                    xml.Border = ArtPageConverter.CreateXmlLineStyled(mark.Width, mark.Style, mark.Color);
                    break;
            }

            // In legacy appearance mode S is read as the highlighter flag. Otherwise a nonzero S
            // sets Opacity to the shared MarkData.EB value.
            if (IsLegacyAppearanceModeEnabled)
            {
                IsHighlighter = mark.Opacity != 0;
            }
            else if (mark.Opacity != 0)
            {
                Opacity = MarkData.HighlighterOpacity;
            }

            foreach (NamedValue value in mark.Values)
            {
                object data = value.Value;
                if (data is PointList2)
                {
                    PointList2 pointList = (PointList2)data;
                    // The legacy points are stored relative to the bounds' top-left corner, so
                    // they are shifted back to page coordinates here. SaveData applies the reverse
                    // shift.
                    xml.Points = new ImGearARTXMLpoint[pointList.Count];
                    ImGearRectangle bounds = mark.Bounds;
                    for (int i = 0; i < pointList.Count; ++i)
                    {
                        ImGearPoint point = pointList.Points[i];
                        point.Offset(bounds.Left, bounds.Top);
                        SetPoint(i, point);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the ImGearARTPolygon class that is
        /// drawn using the specified fill color.
        /// </summary>
        /// 
        /// <param name="points">
        /// An array defining the ImGearPoint structures that will connect the perimeter
        /// (in order).
        /// </param>
        /// 
        /// <param name="fillColor">
        /// An IImGearRGBQuad color that specifies the fill color for the polygon.
        /// </param>
        /// 
        public ImGearARTPolygon(ImGearPoint[] points, IImGearRGBQuad fillColor)
            : base(ImGearARTMarkType.POLYGON)
        {
            xml.Points = new ImGearARTXMLpoint[points.Length];

            // The bounds start as an empty rectangle at the first point and grow to cover each
            // point in turn. An empty array throws here.
            ImGearRectangle bounds = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);
            for (int i = 0; i < points.Length; ++i)
            {
                xml.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                bounds.Join(points[i]);
            }

            xml.Bounds = ArtPageConverter.XmlRectFromRectangle(bounds);
            FillColor = fillColor;
        }

        /// <summary>
        /// Initializes a new instance of the ImGearARTPolygon class that is
        /// drawn using the specified border border characteristics.
        /// </summary>
        /// 
        /// <param name="points">
        /// An array defining the ImGearPoint structures that will connect the perimeter
        /// (in order).
        /// </param>
        /// 
        /// <param name="borderColor">
        /// An IImGearRGBQuad color that specifies the border color for the polygon.
        /// </param>
        /// 
        /// <param name="borderStyle">
        /// An ImGearARTPenStyle value that specifies the drawn style of the polygon.
        /// </param>
        /// 
        /// <param name="borderWidth">
        /// The width in pixels of the border.
        /// </param>
        /// 
        public ImGearARTPolygon(ImGearPoint[] points, IImGearRGBQuad borderColor,
            ImGearARTPenStyle borderStyle, int borderWidth)
            : base(ImGearARTMarkType.POLYGON)
        {
            xml.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle bounds = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);
            for (int i = 0; i < points.Length; ++i)
            {
                xml.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                bounds.Join(points[i]);
            }

            xml.Bounds = ArtPageConverter.XmlRectFromRectangle(bounds);
            xml.Border = ArtPageConverter.CreateXmlLineStyled(borderWidth, (int)borderStyle,
                borderColor);
        }

        /// <summary>
        /// Initializes a new instance of the ImGearARTPolygon class that is drawn using
        /// the specified fill and border characteristics.
        /// </summary>
        /// 
        /// <param name="points">
        /// An array defining the ImGearPoint structures that will connect the perimeter
        /// (in order).
        /// </param>
        /// 
        /// <param name="fillColor">
        /// An IImGearRGBQuad color that specifies the fill color for the polygon.
        /// </param>
        /// 
        /// <param name="borderColor">
        /// An IImGearRGBQuad color that specifies the border color for the polygon.
        /// </param>
        /// 
        /// <param name="borderStyle">
        /// An ImGearARTPenStyle value that specifies the drawn style of the polygon.
        /// </param>
        /// 
        /// <param name="borderWidth">
        /// The width in pixels of the border.
        /// </param>
        /// 
        /// <param name="opacity">
        /// The opacity of the polygon. Valid range is [0, 255] where 0 means the
        /// polygon is completely transparent and 255 means the polygon is completely opaque.
        /// </param>
        /// 
        public ImGearARTPolygon(ImGearPoint[] points, IImGearRGBQuad fillColor,
            IImGearRGBQuad borderColor, ImGearARTPenStyle borderStyle, int borderWidth, int opacity)
            : base(ImGearARTMarkType.POLYGON)
        {
            xml.Points = new ImGearARTXMLpoint[points.Length];

            ImGearRectangle bounds = new ImGearRectangle(points[0].X, points[0].Y, 0, 0);
            for (int i = 0; i < points.Length; ++i)
            {
                xml.Points[i] = ArtPageConverter.XmlPointFromPoint(points[i]);
                bounds.Join(points[i]);
            }

            xml.Bounds = ArtPageConverter.XmlRectFromRectangle(bounds);
            FillColor = fillColor;
            xml.Border = ArtPageConverter.CreateXmlLineStyled(borderWidth, (int)borderStyle,
                borderColor);
            Opacity = opacity;
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs after a point is added to the polygon.
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointAdded;

        /// <summary>
        /// Called when the PointAdded event occurs.
        /// </summary>
        /// <param name="e">An ImGearARTMarkPointEventArgs that contains the event data.</param>
        protected void OnPointAdded(ImGearARTMarkPointEventArgs e)
        {
            if (PointAdded != null)
                PointAdded(this, e);
        }

        /// <summary>
        /// Occurs after one of the polygon's points have been changed.
        /// </summary>
        public event ImGearARTMarkPointEventHandler PointChanged;

        /// <summary>
        /// Called when the PointChanged event occurs.
        /// </summary>
        /// <param name="e">An ImGearARTMarkPointEventArgs that contains the event data.</param>
        protected void OnPointChanged(ImGearARTMarkPointEventArgs e)
        {
            if (PointChanged != null)
                PointChanged(this, e);
        }

        /// <summary>
        /// Occurs after points are removed from the polygon.
        /// </summary>
        public event ImGearARTMarkEventHandler PointsRemoved;

        /// <summary>
        /// Called when the PointsRemoved event occurs.
        /// </summary>
        /// <param name="e">An ImGearARTMarkEventArgs that contains the event data.</param>
        protected void OnPointsRemoved(ImGearARTMarkEventArgs e)
        {
            if (PointsRemoved != null)
                PointsRemoved(this, e);
        }

        #endregion

        #region ImGearARTMark properties and methods

        /// <summary>
        /// Gets or sets indication if the polygon is visible in the page.
        /// </summary>
        public override bool Visible
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return xml.Mark.Visible;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (xml.Mark.Visible != value)
                {
                    bool oldValue = Visible;
                    xml.Mark.Visible = value;
                    OnPropertyChanged(StringTable.GetString(114), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets the type of the mark as defined by the ImGearARTMarkType
        /// enumeration.
        /// </summary>
        public override ImGearARTMarkType Type
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTMarkType)(xml.Mark.Type);
            }
        }

        /// <summary>
        /// Gets the bounding rectangle of the polygon
        /// </summary>
        public override ImGearRectangle Bounds
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                ImGearPoint firstPoint = GetPoint(0);
                // Bounds is always rebuilt from the points instead of being read from xml.Bounds.
                // Rotate, Flip and Scale update only the points, so the stored rectangle can fall
                // behind until Refresh copies this value back. A polygon with no points throws
                // here.
                ImGearRectangle returnValue = new ImGearRectangle(firstPoint.X, firstPoint.Y, 0, 0);
                for (int i = 1; i < NumberOfPoints; ++i)
                    returnValue.Join(this.GetPoint(i));
                return returnValue;
            }
        }

        /// <summary>
        /// Gets the type of selection points available for the mark. See ImGearARTSelectionType for a
        /// list of the available types.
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
        /// Gets the points for the polygon.
        /// </summary>
        public override System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint> SelectionPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                // SelectionPoints returns a copy, so editing the list never changes the mark.
                // Points are changed through SetPoint, AddPoint and RemovePoints.
                List<ImGearPoint> returnList = new List<ImGearPoint>(this.Points);
                return new System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint>(returnList);
            }
        }

        #endregion

        #region ImGearARTPolygon properties and methods

        /// <summary>
        /// Gets or sets the algorithm used to determine which pixels to fill inside the polygon.
        /// </summary>
        public ImGearARTFillRule FillRule
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return (ImGearARTFillRule)xml.FillRule; // don't need to do a conversion because they are same values
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                int newValue = (int)value; // don't need to do a conversion because they are same values
                if (xml.FillRule != newValue)
                {
                    ImGearARTFillRule oldValue = FillRule;
                    xml.FillRule = newValue;
                    OnPropertyChanged(StringTable.GetString(6290), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag specifying if the polygon is highlighter.
        /// </summary>
        public bool IsHighlighter
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return xml.IsHighlighter;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (xml.IsHighlighter != value)
                {
                    bool oldValue = IsHighlighter;
                    xml.IsHighlighter = value;
                    OnPropertyChanged(StringTable.GetString(6017), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Retrieves a point from a polygon
        /// </summary>
        /// <param name="index">Zero based index of the point</param>
        /// <returns>Requested point</returns>
        public ImGearPoint GetPoint(int index)
        {
            CheckAccess(ImGearARTAccessRights.View);
            ImGearPoint returnValue = ArtPageConverter.PointFromXml(xml.Points[index]);
            return returnValue;
        }

        /// <summary>
        /// Sets a point for an existing polygon.  This just changes the point not remove and add
        /// </summary>
        /// <param name="index">Zero based index of the point to change</param>
        /// <param name="point">The new value for the point</param>
        public void SetPoint(int index, ImGearPoint point)
        {
            // Changing a point requires Resize rights, not Edit. SetPoint also runs inside the
            // legacy-file constructor and inside Scale.
            CheckAccess(ImGearARTAccessRights.Resize);
            ImGearPoint oldValue = GetPoint(index);
            xml.Points[index] = ArtPageConverter.XmlPointFromPoint(point);
            // The old value is read before the write, so PointChanged gets both the previous and
            // the new coordinates.
            OnPointChanged(new PointChangedArgs(index, oldValue, point, this));
        }

        /// <summary>
        /// Gets or sets the points that connect the perimeter of the polygon.
        /// </summary>
        [System.Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTPolygon.SelectionPoints property instead.")]
        public ImGearPoint[] Points
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                ImGearPoint[] returnValue = new ImGearPoint[NumberOfPoints];
                for (int i = 0; i < returnValue.Length; ++i)
                    returnValue[i] = ArtPageConverter.PointFromCoords(xml.Points[i].X, xml.Points[i].Y);

                return returnValue;
            }
        }

        /// <summary>
        /// Adds a point to the existing polygon
        /// </summary>
        /// <param name="point">New point</param>
        public void AddPoint(ImGearPoint point)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            // The array is grown first, so NumberOfPoints already counts the new point. That makes
            // NumberOfPoints - 1 the new last index.
            System.Array.Resize(ref xml.Points, NumberOfPoints + 1);
            xml.Points[NumberOfPoints - 1] = ArtPageConverter.XmlPointFromPoint(point);

            OnPointAdded(new ImGearARTMarkPointEventArgs(point, this));
        }

        /// <summary>
        /// Removes points at a specific range
        /// </summary>
        /// <param name="index">Starting position of points to remove</param>
        /// <param name="count">Number of points to remove</param>
        public void RemovePoints(int index, int count)
        {
            CheckAccess(ImGearARTAccessRights.Edit);

            // Only the end of the range is checked. Negative values for index or count are not
            // caught by this test.
            if (index + count > NumberOfPoints)
                ImGearException.ThrowError(ImGearErrorCodes.VALUE_OUT_OF_RANGE, StringTable.GetString(2000));

            // This keeps the old point count, because NumberOfPoints would read the shorter array
            // once xml.Points is replaced.
            int originalNumberOfPoints = NumberOfPoints;
            int newNumberOfPoints = originalNumberOfPoints - count;

            ImGearARTXMLpoint[] temp = new ImGearARTXMLpoint[newNumberOfPoints];

            int i;
            // Points before index keep their positions, and points after the removed range move
            // down by count.
            for (i = 0; i < index; ++i)
                temp[i] = xml.Points[i];
            for (i = index + count; i < originalNumberOfPoints; ++i)
                temp[i - count] = xml.Points[i];

            // Get the points that are being deleted
            ImGearPoint[] points = new ImGearPoint[count];
            for (int p = 0; p < count; ++p)
            {
                points[p] = ArtPageConverter.PointFromXml(xml.Points[p + index]);
            }

            xml.Points = temp;

            OnPointsRemoved(new PointsRemovedArgs(index, points, this));
        }

        /// <summary>
        /// Gets the number of points that make up the polygon
        /// </summary>
        [System.Obsolete("This property is deprecated and will be removed from the public API in a future release. Please use the ImGearARTPolygon.SelectionPoints.Count property instead.")]
        public int NumberOfPoints
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return xml.Points.Length;
            }

            // The setter only checks Edit access and stores nothing. The count changes only
            // through AddPoint and RemovePoints.
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
            }
        }

        /// <summary>
        /// Gets or sets the fill for the interior of the polygon.
        /// </summary>
        public IImGearRGBQuad FillColor
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                return ArtPageConverter.RgbQuadFromXml(xml.FillColor);
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                ImGearARTXMLrgb tempRGBQuad = ArtPageConverter.XmlRgbFromQuad(value);
                // A change is reported only when the converted fill differs from the stored one by
                // reference or by the equality defined on that XML type.
                if (xml.FillColor != tempRGBQuad)
                {
                    IImGearRGBQuad oldValue = FillColor;
                    xml.FillColor = tempRGBQuad;
                    OnPropertyChanged(StringTable.GetString(707), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Border for the polygon
        /// </summary>
        public ImGearARTBorder Border
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                ImGearARTBorder returnValue = ArtPageConverter.BorderFromXml(xml.Border);

                if (returnValue != null)
                {
                    // Each call to Border creates a new border object and subscribes to it. Edits
                    // made through that object are forwarded as this mark's property changes.
                    returnValue.PropertyChanged += this.HandleBorderPropertyChanged;
                    returnValue.ARTPropertyChanged += this.HandleBorderARTPropertyChanged;
                }

                return returnValue;
            }

            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                if (value != null)
                {
                    // A new border is assigned only when its XML line differs from the stored one.
                    // Setting null removes the border and raises the change only if a border was
                    // there.
                    if (xml.Border != value.XmlLine)
                    {
                        ImGearARTBorder oldValue = Border;
                        xml.Border = value.XmlLine;
                        OnPropertyChanged(StringTable.GetString(1346), oldValue, value);
                    }
                }
                else if (xml.Border != null)
                {
                    ImGearARTBorder oldValue = Border;
                    xml.Border = null;
                    OnPropertyChanged(StringTable.GetString(1346), oldValue, value);
                }
            }
        }

        void HandleBorderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ImGearARTBorder border = (ImGearARTBorder)sender;
            // The event is forwarded only when the border still shares this mark's current XML
            // line. Border objects handed out earlier, before the border was replaced, fall
            // silent.
            if (border.XmlLine == this.xml.Border)
            {
                this.OnPropertyChanged(StringTable.GetString(1346));
            }
        }

        void HandleBorderARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            ImGearARTBorder border = (ImGearARTBorder)sender;
            if (border.XmlLine == this.xml.Border)
            {
                // The border's property name gets a prefix, so listeners can tell border changes
                // apart from the mark's own properties.
                this.OnPropertyChanged(StringTable.GetString(1359) + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
            }
        }

        /// <summary>
        /// Gets or sets the opacity level of the polygon area. This is a value between 0 and 255. 
        /// A value of 0 displays a highlighter polygon that has an opacity of 0 percent. A value of 255 
        /// displays a highlighter polygon that has an opacity of 100 percent.
        /// </summary>
        public int Opacity
        {
            get
            {
                this.CheckAccess(ImGearARTAccessRights.View);
                return this.xml.Opacity;
            }

            set
            {
                this.CheckAccess(ImGearARTAccessRights.Edit);
                if (xml.Opacity != value)
                {
                    int oldValue = this.Opacity;
                    xml.Opacity = value;
                    this.OnPropertyChanged(StringTable.GetString(219), oldValue, value);
                }
            }
        }

        /// <summary>
        /// JoinStyle is not stored in the XML. It only affects the pen in DrawPolygonImpl and the
        /// render bounds, and it starts at the enum's default value.
        /// </summary>
        internal ImGearARTJoinStyle JoinStyle
        {
            get { return joinStyle; }
            set { joinStyle = value; }
        }

        #endregion

        #region Internal methods

        internal override void SaveData(MarkData mark)
        {
            // Copy the bounds
            mark.Bounds = ArtPageConverter.RectangleFromXml(xml.Bounds);

            // Copy the Border information
            if (this.Border != null)
            {
                // When both a border and a fill are present, the fill color written next replaces
                // the border color in the single LB field.
                mark.Color = new ImGearRGBQuad(this.Border.Color);
                mark.Width = this.Border.Width;
                mark.Style = (int)this.Border.Style;
            }

            // Copy the fill information
            if (FillColor != null)
                mark.Color = new ImGearRGBQuad(FillColor);

            // Outside legacy mode, S is set only when Opacity is below 255. Opacity 255 leaves S
            // at whatever value the record already had. In legacy mode S always mirrors the
            // highlighter flag.
            if (!IsLegacyAppearanceModeEnabled)
            {
                if (this.Opacity < 255)
                    mark.Opacity = 1;
            }
            else
            {
                mark.Opacity = IsHighlighter
                             ? 1
                             : 0;
            }

            // Store point data relative to the bounds
            PointList2 hmemory = new PointList2(xml.Points.Length);
            // The points are saved relative to the top-left corner of the bounds rebuilt from the
            // points, which matches the offset the legacy constructor adds back.
            ImGearRectangle bounds = Bounds;

            for (int i = 0; i < NumberOfPoints; i++)
            {
                hmemory.Points[i] = GetPoint(i);
                (hmemory.Points[i]).Offset(-(bounds.Left), -(bounds.Top));
            }
            mark.AddValue(StringTable.GetString(565), hmemory);
        }

        internal ImGearARTPolygonXML GetXml()
        {
            return xml;
        }

        internal override object GetStorageValue()
        {
            return GetXml();
        }

        internal override void Draw(ViewState displayParams, Graphics graphics)
        {
            if (displayParams.FillModeSetting == ViewState.FillMode.White)
            {   //determine deltaPoint
                // In White fill mode the polygon is drawn straight onto the target graphics at
                // zero offset. It skips the offscreen bitmap, so Opacity and the highlighter mask
                // do not apply on this path.
                this.DrawPolygonImpl(displayParams, graphics, new Point(0, 0));
            }
            else
            {   //define RectPoint;
                // Everything is drawn into a bitmap the size of the padded screen rectangle. The
                // points are then shifted by its top-left corner so they land inside that bitmap.
                Rectangle clipRegion = this.GetRectPoint(displayParams);
                Point deltaPoint = new Point(clipRegion.Left, clipRegion.Top);
                // When the view reports a visible area, the bitmap is cut down to the part that
                // overlaps it, and the mark is skipped entirely when nothing overlaps. The offset
                // is taken again from the clipped corner so the points stay aligned.
                if (displayParams.Handle != -1 && displayParams.Bounds != null)
                {
                    Rectangle xClipRegion = new Rectangle(displayParams.Bounds.Left, displayParams.Bounds.Top,
                                                displayParams.Bounds.Width, displayParams.Bounds.Height);
                    if (!clipRegion.IntersectsWith(xClipRegion))
                        return;
                    clipRegion.Intersect(xClipRegion);
                    deltaPoint = new Point(clipRegion.Left, clipRegion.Top);
                }
                using (Bitmap tempImage = new Bitmap(clipRegion.Width, clipRegion.Height))
                {
                    using (Graphics tempGraphics = Graphics.FromImage(tempImage))
                    {
                        //set ColorMatrix for drawing the polygon or the highlighter on the different image
                        ColorMatrix colorMatrix = new ColorMatrix();
                        // The highlighter flag forces full alpha here, so Opacity only affects
                        // non-highlighter polygons.
                        if (this.IsHighlighter == true)
                            colorMatrix.Matrix33 = 1;   //opacity = 255
                        else
                            colorMatrix.Matrix33 = (float)xml.Opacity / 255f;

                        ImageAttributes imgAttributes = new ImageAttributes();

                        imgAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                        this.DrawPolygonImpl(displayParams, tempGraphics, deltaPoint);
                        // A highlighter image goes through the mask renderer with the display
                        // background before it is drawn, instead of being alpha-blended as plain
                        // color.
                        if (this.xml.IsHighlighter == true)
                        {
                            Bitmap backgroundImage = null;
                            using (GdiMaskRenderer maskRenderer = new GdiMaskRenderer(displayParams.Handler,
                                new Rectangle(clipRegion.Left, clipRegion.Top, clipRegion.Width, clipRegion.Height),
                                displayParams.DisplayBackground))
                            {
                                backgroundImage = maskRenderer.ApplyMask(tempImage);
                            }
                            // The bitmap returned by ApplyMask is disposed once it has been drawn.
                            // tempImage has its own using block.
                            using (backgroundImage)
                            {
                                graphics.DrawImage(backgroundImage, clipRegion, 0, 0, clipRegion.Width,
                                clipRegion.Height, GraphicsUnit.Pixel, imgAttributes);
                            }
                        }
                        else
                            graphics.DrawImage(tempImage, clipRegion, 0, 0, clipRegion.Width,
                            clipRegion.Height, GraphicsUnit.Pixel, imgAttributes);
                        imgAttributes.Dispose();

                    }
                }
            }
        }

        private void DrawPolygonImpl(ViewState displayParams, Graphics graphics, Point deltaPoint)
        {
            // The array holds one slot more than the mark has points, and that slot repeats the
            // first point. DrawLines then closes the outline, because it does not join the last
            // point back to the first by itself.
            Point[] points = new Point[xml.Points.Length + 1];

            for (int i = 0; i < xml.Points.Length; ++i)
            {
                ImGearPoint temp = ArtPageConverter.PointFromCoords(xml.Points[i].X, xml.Points[i].Y);
                    points[i] = ImageScaleToScreen(displayParams.Owner, deltaPoint, temp);
                }

                // This fills the extra slot. Without it the border would stop one edge short,
                // while FillPolygon would still close the shape.
                points[xml.Points.Length] = points[0];

                if (this.FillColor != null)
                {
                    Color fillColor = displayParams.ResolveColor(255, (int)this.FillColor.Red,
                        (int)this.FillColor.Green, (int)this.FillColor.Blue);
                    SolidBrush solidBrush = new SolidBrush(fillColor);
                    // NonZero maps to Winding and anything else maps to Alternate. The two rules
                    // differ only where edges cross or enclose an area twice.
                    graphics.FillPolygon(solidBrush, points,
                        (this.FillRule == ImGearARTFillRule.NonZero) ? FillMode.Winding : FillMode.Alternate);
                    solidBrush.Dispose();
                }
                if (this.Border != null)
                {
                    if (this.Border.Color != null)
                    {
                        // The border width is converted through the view transform, so the stroke
                        // scales with zoom.
                        float width = displayParams.Owner.ToPixelLength(this.Border.Width);
                        Color colorBorder = displayParams.ResolveColor(255, (int)this.Border.Color.Red,
                            (int)this.Border.Color.Green, (int)this.Border.Color.Blue);
                        Pen pen = new Pen(colorBorder, width);
                        switch (this.JoinStyle)
                        {
                            case ImGearARTJoinStyle.Miter:
                                pen.LineJoin = LineJoin.Miter;
                                pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
                                pen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
                                pen.DashCap = DashCap.Flat;
                                break;
                            case ImGearARTJoinStyle.Round:
                                pen.LineJoin = LineJoin.Round;
                                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                                pen.DashCap = DashCap.Round;
                                break;
                        }
                        ImGearARTBorder.ApplyDashStyle(pen, this.Border.Style);
                        graphics.DrawLines(pen, points);
                        pen.Dispose();
                    }
                }
        }

        private Rectangle GetRectPoint(ViewState displayParams)
        {
            Point[] points = new Point[this.SelectionPoints.Count];
            for (int i = 0; i < this.SelectionPoints.Count; ++i)
            {
                points[i] = displayParams.Owner.ToScreenPoint(this.SelectionPoints[i]);
            }
            // The loop starts again at index 0, which only repeats the seed comparison and leaves
            // the result unchanged. An empty point list would fail at points[0].
            int min_X = points[0].X, min_Y = points[0].Y, max_X = min_X, max_Y = min_Y;

            for (int i = 0; i < points.Length; ++i)
            {
                min_X = Math.Min(min_X, points[i].X);
                min_Y = Math.Min(min_Y, points[i].Y);
                max_X = Math.Max(max_X, points[i].X);
                max_Y = Math.Max(max_Y, points[i].Y);
            }
            //define border's width of the polygon
            int xWidthBorder = 1;   //default value
            if (this.Border != null)
            {
                if (this.Border.Width > 0)
                    xWidthBorder = displayParams.Owner.ToPixelLength(this.Border.Width);
            }
            // Each side is padded by three border widths, which leaves room for caps and joins
            // that stick out past the vertices. For example, with xWidthBorder 2, x values from 10
            // to 50 become 4 to 56.
            min_X = min_X - 3 * xWidthBorder;
            min_Y = min_Y - 3 * xWidthBorder;
            max_X = max_X + 3 * xWidthBorder;
            max_Y = max_Y + 3 * xWidthBorder;
            // The +1 makes the rectangle include its far edge, so the example above is 53 pixels
            // wide.
            return new Rectangle(min_X, min_Y, max_X - min_X + 1, max_Y - min_Y + 1);
        }

        /// <summary>
        /// This converts image coordinates to screen coordinates, then shifts them so they are
        /// relative to the offscreen bitmap's origin.
        /// </summary>
        private static Point ImageScaleToScreen(ViewTransform scaler, Point deltaPoint, ImGearPoint point)
        {
            Point returnImGearPoint = scaler.ToScreenPoint(point);

            returnImGearPoint.X = returnImGearPoint.X - deltaPoint.X;
            returnImGearPoint.Y = returnImGearPoint.Y - deltaPoint.Y;

            return returnImGearPoint;
        }

        internal override void Draw(MarkVisitor visitor, MarkBase markBase, UnitConverter converter)
        {
            if (visitor != null)
                visitor.Visit(this, markBase, converter);
        }

        internal override void InitializeType(ImGearARTMarkType newType)
        {
            // When changing the ImGearARTMarkType value, only the type should be changed!
            // This will not do any resizing or anything else.
            xml.Mark.Type = (int)newType;
        }

        internal override void Refresh()
        {
            // This copies the bounds rebuilt from the points into the XML before storage, which
            // brings the stored rectangle back in line after Rotate, Flip or Scale.
            if (xml != null)
                xml.Bounds = ArtPageConverter.XmlRectFromRectangle(this.Bounds);
            if (this.xml != null && this.xml.Mark != null)
            {
                this.xml.Mark.UserData = SerializeUserData();
                SaveAttributes(this.xml.Mark);
            }
        }

        internal override void Attach(LoadEventsHolder holder)
        {
            // Old user data is cleared first. User data is read only when the stored user data is
            // non-empty; the attributes are loaded either way.
            userDataValue = null;
            if (this.xml != null)
            {
                if (this.xml.Mark != null && this.xml.Mark.UserData != null)
                {
                    if (this.xml.Mark.UserData.Length > 0)
                    {
                        SetUserDataText(this.xml.Mark.UserData);
                    }
                }
                if (this.xml.Mark != null)
                    LoadAttributes(this.xml.Mark);
            }
        }

        internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint imageLocation,
            MarkBase markBase, UnitConverter converter, bool hitThreshholdInScreenSpace)
        {
            // Hit testing needs the page defaults. Without them every point counts as outside.
            if (ImGearARTPage.Defaults != null)
                return ImGearARTPage.Defaults.HitTest(this, imageLocation,
                    markBase, converter, hitThreshholdInScreenSpace);
            
            return ImGearARTMarkHitTest.OUTSIDE;
        }

        #endregion
        
        #region Mark modification methods

		/// <summary>
        /// Moves the ImGearARTMark.
        /// </summary>
        /// <remarks>
        /// This method moves this ImGearARTMark by offsetting its bounding rectangle and
        /// location points.
		/// The offset is defined by the input parameters offsetX and offsetY.
        /// </remarks>
        /// <param name="offsetX">
		/// The x coordinate of offsetting this ImGearARTMark.
        /// </param>
        /// <param name="offsetY">
        /// The y coordinate of offsetting this ImGearARTMark.
        /// </param>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);
            // Move shifts both the stored bounds and every point, so xml.Bounds stays in step
            // without a Refresh. Rotate and Flip change only the points.
            xml.Bounds.X += offsetX;
            xml.Bounds.Y += offsetY;
            foreach(ImGearARTXMLpoint point in xml.Points)
            {
                point.X += offsetX;
                point.Y += offsetY;
            }
            OnPropertyChanged(StringTable.GetString(1455));
            OnMarkMoved(offsetX, offsetY);
        }

        /// <summary>
        /// Rotates the ImGearARTMark.
        /// </summary>
        /// <remarks>
        /// This method rotates this ImGearARTMark by the rotation angle in degrees and around
		/// the location indicated by the input parameter center which contains the x and y
		/// coordinates of rotation.
        /// </remarks>
        /// <param name="center">
        /// The origin point of rotation.
        /// </param>
        /// <param name="rotationAngle">
        /// The angle (expressed in degrees) by which this ImGearARTMark is rotated.
        /// </param>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            for(int i=0; i<xml.Points.Length; ++i)
            {
                ImGearPoint point = ImGearARTMark.RotatePoint(center, ArtPageConverter.PointFromXml(xml.Points[i]), rotationAngle);
                xml.Points[i] = ArtPageConverter.XmlPointFromPoint(point);
            }
			
			OnPropertyChanged(StringTable.GetString(1455));
            OnMarkRotated(center, rotationAngle);
        }

        /// <summary>
        /// Flips this ImGearARTMark.
        /// </summary>
        /// <remarks>
        /// This method flips the ImGearARTMark around the point given by the x and y coordinates
		/// of the input parameter center according to the values indicated by the input parameter
		/// flipMode.
        /// </remarks>
        /// <param name="center">
        /// The x and y coordinates of the center of flipping.
        /// </param>
        /// <param name="flipMode">
        /// The flipping mode.
        /// </param>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            for(int i=0; i<xml.Points.Length; ++i)
            {
                ImGearPoint point = ImGearARTMark.FlipPoint(center, ArtPageConverter.PointFromXml(xml.Points[i]), flipMode);
                xml.Points[i] = ArtPageConverter.XmlPointFromPoint(point);
            }
            OnPropertyChanged(StringTable.GetString(1455));
            OnMarkFlipped(center, flipMode);
        }

        /// <summary>
        /// Scales the mark.
        /// </summary>
        /// <remarks>
        /// This method scales the ImGearARTMark around the reference coordinate (typically, 
		/// mark origin—(0,0)) by multiplying the mark's coordinates with horizontal and
		/// vertical scaling factors values indicated by the input parameters scaleX and scaleY.
        /// </remarks>
        /// <param name="scaleX">
        /// The horizontal scaling factor.
        /// </param>
        /// <param name="scaleY">
        /// The vertical scaling factor.
        /// </param>
        public override void Scale(double scaleX, double scaleY)
        {
            // The point changes and the border width change are grouped into one history step, but
            // only when this call opened the group. A nested call leaves ending the group to the
            // caller.
            bool groupingStarted = TryBeginGroupingHistory();

            for (int i = 0; i < xml.Points.Length; ++i)
            {
                SetPoint(i, ImGearARTMark.ScalePoint(ArtPageConverter.PointFromXml(xml.Points[i]), scaleX, scaleY));
            }
            if(xml.Border!=null)
            {
                // The border width goes through a new Border object that shares the XML line, so
                // the change reaches this mark and raises its property change. Rounding up keeps a
                // thin border from dropping to zero.
                Border.Width = ImGearARTMark.ScaleSizeCeiling(xml.Border.Width, scaleX, scaleY);
            }

            if (groupingStarted)
                TryEndGroupingHistory();

			OnMarkScaled(scaleX, scaleY);
        }
        
        /// <summary>
        /// Retrieves the ImGearARTMark bounding rectangle.
        /// </summary>
        /// <remarks>
        /// This method returns the ImGearARTMark's rendered bounding rectangle, which is the
        /// bounding rectangle of the mark, including anti-aliasing edges and thresholded mark selection
        /// rectangle.
        /// </remarks>
        /// <param name="pageDisplay">
        /// An interface reference to IImGearPageDisplay interface.
        /// </param>
        /// <returns>
        /// Returns an ImGearRectangle which specifies the mark's rendered bounding rectangle.
        /// </returns>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            AnnotationGeometry displayParams = new AnnotationGeometry(pageDisplay);

            int borderWidth;
            // A border without a color is never stroked by DrawPolygonImpl, so it adds no width to
            // the render bounds.
            if (this.Border == null || this.Border.Color == null)
            {
                borderWidth = 0;
            }
            else
            {
                borderWidth = this.Border.Width;
            }

            // Miter joins pair with flat caps and every other join style with round caps, matching
            // how DrawPolygonImpl sets up the pen, so the bounds grow the same way the drawn
            // outline does.
            ImGearARTCapStyle capStyle = (((int)this.JoinStyle == (int)ImGearARTJoinStyle.Miter) ? ImGearARTCapStyle.Flat :
                                                        ImGearARTCapStyle.Round);

            if (this.FillColor != null || this.Border != null)
            {
                // The loop runs one step past the last index so the closing segment back to point
                // 0 also gets a cap. With four points, i goes 0..4: a cap at 0, joins at 1 and 2,
                // a join at 3 that wraps to point 0, and a closing cap at 4. It reads Points[1] on
                // the first step, so it needs at least two points.
                for (int i = 0; i <= this.Points.Length; ++i)
                {
                    if (i == 0)
                    {
                        displayParams.AddLineCap(this.Points[0], this.Points[1], borderWidth, capStyle);
                    }
                    else if (i == this.Points.Length)
                    {
                        displayParams.AddLineCap(this.Points[0], this.Points[i - 1], borderWidth, capStyle);
                    }
                    else if (i == this.Points.Length - 1)
                    {
                        displayParams.AddLineJoin(this.Points[i], this.Points[i - 1], this.Points[0],
                                borderWidth, this.JoinStyle);
                    }
                    else
                    {
                        displayParams.AddLineJoin(this.Points[i], this.Points[i - 1], this.Points[i + 1],
                                borderWidth, this.JoinStyle);
                    }
                }
            }
            // The selection outline is added even when there is no fill and no border, so the
            // bounds always cover the selection handles around the points.
            displayParams.AddSelectionOutline(this.SelectionType, this.SelectionPoints, 4, this.Bounds, 4);

            return displayParams.GetBounds();
        }

        #endregion

        private ImGearARTJoinStyle joinStyle;
        /// <summary>
        /// Every instance starts from a default polygon XML, so the constructors that fill it in
        /// field by field get the defaults for anything they leave unset.
        /// </summary>
        private ImGearARTPolygonXML xml = ArtPageConverter.CreateXmlDefaultPolygon();
    }
}
