/*
 * Wraps a three-point angle-measuring annotation whose state lives in one XML object: a start
 * point, a head (vertex) point and an end point, plus line, font, aspect, arc and label settings.
 * Constructors build it from that XML, from a binary mark record, or from points and values.
 * Property setters write through to the XML and raise change events. SaveData writes the record
 * form back, storing points relative to the stored bounds origin. Rendering measures the angle at
 * the head with ComputeAngle, draws the two sides, an optional label and an optional arc, and
 * estimates the drawn area for repaint and render bounds.
 */
namespace ImageGear.ART
{
	/// <summary>
	/// The mark keeps no geometry of its own outside protractorXml. Points[0], Points[1] and
	/// Points[2] are the start, head and end points. Every public getter checks View access.
	/// Setters check Edit access, or Resize for the three points. A setter changes the XML and
	/// raises a change event only when the new value differs from the stored one.
	/// </summary>
	public class ImGearARTProtractor: ImGearARTMark, ImageGear.ART.IImGearARTProtractor
	{
		/// <summary>
		/// Adopts the given XML object as the whole state, replacing the default one made by the
		/// field initializer. No values are copied or checked.
		/// </summary>
		internal ImGearARTProtractor(ImageGear.ART.XML.ImGearARTProtractorXML xml): base(ImageGear.ART.ImGearARTMarkType.PROTRACTOR)
		{
			this.protractorXml = xml;
		}
		
		
		/// <summary>
		/// The field initializer has already created protractorXml before this body runs, so its
		/// Bounds can be set here. Points start collapsed at the bounds origin and are replaced if
		/// a three-point block is found in markData.Values.
		/// </summary>
		internal ImGearARTProtractor(AnnotationConversion.MarkData markData): base(ImageGear.ART.ImGearARTMarkType.PROTRACTOR)
		{
			this.protractorXml.Bounds = AnnotationConversion.ArtPageConverter.XmlRectFromRectangle(markData.Bounds);
			this.Color = markData.Color;
			this.StartPoint = new ImageGear.Core.ImGearPoint(this.protractorXml.Bounds.X, this.protractorXml.Bounds.Y);
			this.HeadPoint = this.StartPoint;
			this.EndPoint = this.StartPoint;
			this.Width = markData.Width;
			this.Style = (ImGearARTPenStyle) markData.Style;
			
			// The record holds only a nonzero or zero flag for opacity. Any nonzero flag maps to
			// the fixed highlighter opacity. A zero flag leaves whatever default the XML object
			// holds, and SaveData writes the flag back the same way.
			if (markData.Opacity != 0)
			{
				this.Opacity = AnnotationConversion.MarkData.HighlighterOpacity;
			}
			
			// In legacy appearance mode, round caps and joins are forced on top of anything
			// loaded, and the other constructors do the same.
			if (this.IsLegacyAppearanceModeEnabled)
			{
				this.CapStyle = ImGearARTCapStyle.Round;
				this.JoinStyle = ImGearARTJoinStyle.Round;
			}
			
			// Every three-point block in the list is applied. If there are several, the last one's
			// points and settings win.
			foreach (AnnotationConversion.NamedValue snapshot in markData.Values)
			{
				if (snapshot.Value is AnnotationConversion.ThreePointBlock)
				{
					AnnotationConversion.ThreePointBlock data = (AnnotationConversion.ThreePointBlock) snapshot.Value;
					// Points in the block are relative to the bounds origin. For example, with
					// Bounds at (100,50), a stored (10,20) becomes (110,70). SaveData subtracts
					// the same origin, so the two stay inverse only while Bounds.X and Bounds.Y
					// are unchanged in between.
					ImageGear.Core.ImGearPoint startPoint = data.Points[0];
					startPoint.Offset(this.protractorXml.Bounds.X, this.protractorXml.Bounds.Y);
					this.StartPoint = startPoint;
					ImageGear.Core.ImGearPoint headPoint = data.Points[1];
					headPoint.Offset(this.protractorXml.Bounds.X, this.protractorXml.Bounds.Y);
					this.HeadPoint = headPoint;
					ImageGear.Core.ImGearPoint endPoint = data.Points[2];
					endPoint.Offset(this.protractorXml.Bounds.X, this.protractorXml.Bounds.Y);
					this.EndPoint = endPoint;
					// The block's generic fields carry the protractor settings in a fixed mapping:
					// Flags, Version, Width, Height, OffsetX and Extra become aspect X numerator,
					// X denominator, Y numerator, Y denominator, arc radius and precision.
					// SaveData writes them back in the same mapping.
					this.AspectNumeratorX = data.Flags;
					this.AspectDenominatorX = data.Version;
					this.AspectNumeratorY = data.Width;
					this.AspectDenominatorY = data.Height;
					this.ArcRadius = data.OffsetX;
					this.Precision = data.Extra;
				}
			}
			
			// The font is set last and is taken from the record's log-font data rather than from
			// any named value.
			this.protractorXml.Font = AnnotationConversion.ArtPageConverter.XmlFontFromLogFont(markData);
		}
		
		
		/// <summary>
		/// Width, style, opacity, aspect, arc and font settings keep the XML defaults. The stored
		/// bounds are the smallest rectangle holding all three points.
		/// </summary>
		public ImGearARTProtractor(ImageGear.Core.ImGearPoint startPoint, ImageGear.Core.ImGearPoint headPoint, ImageGear.Core.ImGearPoint endPoint, ImageGear.Core.IImGearRGBQuad color): base(ImageGear.ART.ImGearARTMarkType.PROTRACTOR)
		{
			this.Color = color;
			this.StartPoint = new ImageGear.Core.ImGearPoint(startPoint);
			this.HeadPoint = new ImageGear.Core.ImGearPoint(headPoint);
			this.EndPoint = new ImageGear.Core.ImGearPoint(endPoint);
			if (this.IsLegacyAppearanceModeEnabled)
			{
				this.CapStyle = ImGearARTCapStyle.Round;
				this.JoinStyle = ImGearARTJoinStyle.Round;
			}
			// Bounds come from the argument points, not from the properties just set, so they
			// match even if a point conversion rounds.
			ImageGear.Core.ImGearRectangle b = new ImageGear.Core.ImGearRectangle(startPoint, endPoint);
			b.Join(headPoint);
			this.protractorXml.Bounds = AnnotationConversion.ArtPageConverter.XmlRectFromRectangle(b);
		}
		
		
		/// <summary>
		/// Sets every setting from the arguments, then applies the legacy cap and join override, so
		/// in that mode Round replaces the XML default caps and joins.
		/// </summary>
		public ImGearARTProtractor(ImageGear.Core.ImGearPoint startPoint, ImageGear.Core.ImGearPoint headPoint, ImageGear.Core.ImGearPoint endPoint, ImageGear.Core.IImGearRGBQuad color, ImGearARTPenStyle style, int width, int opacity, int aspectNumeratorX, int aspectDenominatorX, int aspectNumeratorY, int aspectDenominatorY, int arcRadius, int precision, System.String fontName, float fontSize, ImGearARTFontStyles fontStyle): base(ImageGear.ART.ImGearARTMarkType.PROTRACTOR)
		{
			this.StartPoint = new ImageGear.Core.ImGearPoint(startPoint.X, startPoint.Y);
			this.HeadPoint = new ImageGear.Core.ImGearPoint(headPoint);
			this.EndPoint = new ImageGear.Core.ImGearPoint(endPoint.X, endPoint.Y);
			this.Color = color;
			this.Width = width;
			this.Style = style;
			this.Opacity = opacity;
			this.AspectNumeratorX = aspectNumeratorX;
			this.AspectDenominatorX = aspectDenominatorX;
			this.AspectNumeratorY = aspectNumeratorY;
			this.AspectDenominatorY = aspectDenominatorY;
			this.ArcRadius = arcRadius;
			this.Precision = precision;
			this.FontName = fontName;
			this.FontSize = fontSize;
			this.FontStyleART = fontStyle;
			if (this.IsLegacyAppearanceModeEnabled)
			{
				this.CapStyle = ImGearARTCapStyle.Round;
				this.JoinStyle = ImGearARTJoinStyle.Round;
			}
			// Same bounds rule as the shorter constructor: the rectangle of start and end, grown
			// to include the head point.
			ImageGear.Core.ImGearRectangle b = new ImageGear.Core.ImGearRectangle(startPoint, endPoint);
			b.Join(headPoint);
			this.protractorXml.Bounds = AnnotationConversion.ArtPageConverter.XmlRectFromRectangle(b);
		}
		
		
		public override bool Visible
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.Mark.Visible;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				// The guard keeps repeated writes of the same value from raising change events.
				// oldValue is read before the write so the event can carry both values.
				if (this.protractorXml.Mark.Visible != value)
				{
					bool oldValue = this.Visible;
					this.protractorXml.Mark.Visible = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(114), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Read from the XML mark, which InitializeType fills from the base constructor's type
		/// argument.
		/// </summary>
		public override ImGearARTMarkType Type
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return (ImageGear.ART.ImGearARTMarkType) this.protractorXml.Mark.Type;
			}
		}
		
		
		/// <summary>
		/// Computed fresh from the three points on every call. The XML Bounds can lag behind until
		/// Refresh copies this value into it.
		/// </summary>
		public override ImageGear.Core.ImGearRectangle Bounds
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				ImageGear.Core.ImGearRectangle result = new ImageGear.Core.ImGearRectangle(this.StartPoint, this.EndPoint);
				result.Join(this.HeadPoint);
				return result;
			}
		}
		
		
		/// <summary>
		/// Selection is by the point list, so editors see the three points rather than a box.
		/// </summary>
		public override ImageGear.ART.ImGearARTSelectionType SelectionType
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return ImGearARTSelectionType.PointList;
			}
		}
		
		
		public override System.Collections.ObjectModel.ReadOnlyCollection<ImageGear.Core.ImGearPoint> SelectionPoints
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				// The order start, head, end matches the XML point indices 0, 1 and 2 that the
				// point setters write.
				System.Collections.Generic.List<ImageGear.Core.ImGearPoint> tempPoints = new System.Collections.Generic.List<ImageGear.Core.ImGearPoint>();
				tempPoints.Add(this.StartPoint);
				tempPoints.Add(this.HeadPoint);
				tempPoints.Add(this.EndPoint);
				return new System.Collections.ObjectModel.ReadOnlyCollection<ImageGear.Core.ImGearPoint>(tempPoints);
			}
		}
		
		
		/// <summary>
		/// Converted from the XML point on every read, so callers get a new value that is not tied
		/// to the stored XML point.
		/// </summary>
		public ImageGear.Core.ImGearPoint StartPoint
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[0]);
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Resize);
				ImageGear.ART.XML.ImGearARTXMLpoint point = AnnotationConversion.ArtPageConverter.XmlPointFromPoint(value);
				// The test compares object identity between the stored XML point and the newly
				// converted one. So the event fires whenever the converter returns a different
				// object, even for equal coordinates. The same holds for HeadPoint and EndPoint.
				if ((object) this.protractorXml.Points[0] != (object) point)
				{
					ImageGear.Core.ImGearPoint oldValue = this.StartPoint;
					this.protractorXml.Points[0] = point;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(129), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// The head point is the vertex of the measured angle. ComputeAngle measures both sides
		/// from it, and the arc and label are drawn around it.
		/// </summary>
		public ImageGear.Core.ImGearPoint HeadPoint
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[1]);
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Resize);
				ImageGear.ART.XML.ImGearARTXMLpoint point = AnnotationConversion.ArtPageConverter.XmlPointFromPoint(value);
				if ((object) this.protractorXml.Points[1] != (object) point)
				{
					ImageGear.Core.ImGearPoint oldValue = this.HeadPoint;
					this.protractorXml.Points[1] = point;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(150), oldValue, value);
				}
			}
		}
		
		
		public ImageGear.Core.ImGearPoint EndPoint
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[2]);
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Resize);
				ImageGear.ART.XML.ImGearARTXMLpoint point = AnnotationConversion.ArtPageConverter.XmlPointFromPoint(value);
				if ((object) this.protractorXml.Points[2] != (object) point)
				{
					ImageGear.Core.ImGearPoint oldValue = this.EndPoint;
					this.protractorXml.Points[2] = point;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(169), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Colour is stored on the XML line element and converted on every read. The setter's
		/// change test is by object identity, as with the points.
		/// </summary>
		public ImageGear.Core.IImGearRGBQuad Color
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return AnnotationConversion.ArtPageConverter.RgbQuadFromXml(this.protractorXml.Line.Color);
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				ImageGear.ART.XML.ImGearARTXMLrgb color = AnnotationConversion.ArtPageConverter.XmlRgbFromQuad(value);
				if ((object) this.protractorXml.Line.Color != (object) color)
				{
					ImageGear.Core.IImGearRGBQuad oldValue = this.Color;
					this.protractorXml.Line.Color = color;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(186), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Line width in mark units. DrawContent converts it to pixels for the pen, and
		/// GetDrawBounds and GetRenderBounds use it to pad their areas.
		/// </summary>
		public int Width
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.Line.Width;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Line.Width != value)
				{
					int oldValue = this.Width;
					this.protractorXml.Line.Width = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(197), oldValue, value);
				}
			}
		}
		
		
		public ImGearARTPenStyle Style
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return (ImageGear.ART.ImGearARTPenStyle) this.protractorXml.Line.Style;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Line.Style != (int) value)
				{
					ImGearARTPenStyle oldValue = this.Style;
					this.protractorXml.Line.Style = (int) value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(208), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Used as an alpha out of 255 when Draw composites the off-screen bitmap. In SaveData, any
		/// value under 255 becomes only a nonzero flag.
		/// </summary>
		public int Opacity
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.Opacity;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Opacity != value)
				{
					int oldValue = this.Opacity;
					this.protractorXml.Opacity = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(219), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// The four aspect values scale the x and y offsets in ComputeAngle as numerator over
		/// denominator. When all four are zero, ComputeAngle treats them as 1, so the angle uses
		/// raw coordinates.
		/// </summary>
		public int AspectNumeratorX
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.AspectNumeratorX;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.AspectNumeratorX != value)
				{
					int oldValue = this.AspectNumeratorX;
					this.protractorXml.AspectNumeratorX = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(234), oldValue, value);
				}
			}
		}
		
		
		public int AspectDenominatorX
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.AspectDenominatorX;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.AspectDenominatorX != value)
				{
					int oldValue = this.AspectDenominatorX;
					this.protractorXml.AspectDenominatorX = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(267), oldValue, value);
				}
			}
		}
		
		
		public int AspectNumeratorY
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.AspectNumeratorY;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.AspectNumeratorY != value)
				{
					int oldValue = this.AspectNumeratorY;
					this.protractorXml.AspectNumeratorY = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(304), oldValue, value);
				}
			}
		}
		
		
		public int AspectDenominatorY
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.AspectDenominatorY;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.AspectDenominatorY != value)
				{
					int oldValue = this.AspectDenominatorY;
					this.protractorXml.AspectDenominatorY = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(337), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Stored in the XML field as it is spelled there. Zero turns the arc off in DrawContent
		/// and GetArcAngles, and the value caps the drawn arc radius.
		/// </summary>
		public int ArcRadius
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.ArcRadisus;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.ArcRadisus != value)
				{
					int oldValue = this.ArcRadius;
					this.protractorXml.ArcRadisus = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(374), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Number of decimal places in the label. DrawContent caps it at 10, and a value of zero or
		/// less adds no extra format characters.
		/// </summary>
		public int Precision
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.Precision;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Precision != value)
				{
					int oldValue = this.Precision;
					this.protractorXml.Precision = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(393), oldValue, value);
				}
			}
		}
		
		
		public System.String FontName
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.Font.Name;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Font.Name != value)
				{
					System.String oldValue = this.FontName;
					this.protractorXml.Font.Name = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(412), oldValue, value);
				}
			}
		}
		
		
		public float FontSize
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.Font.Size;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Font.Size != value)
				{
					float oldValue = this.FontSize;
					this.protractorXml.Font.Size = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(429), oldValue, value);
				}
			}
		}
		
		
		public ImGearARTFontStyles FontStyleART
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return (ImageGear.ART.ImGearARTFontStyles) this.protractorXml.Font.Style;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Font.Style != (int) value)
				{
					ImGearARTFontStyles oldValue = this.FontStyleART;
					this.protractorXml.Font.Style = (int) value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(446), oldValue, value);
				}
			}
		}
		
		
		public bool FontDisablePPM
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.Font.DisablePPM;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.Font.DisablePPM != value)
				{
					bool oldValue = this.FontDisablePPM;
					this.protractorXml.Font.DisablePPM = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(471), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Controls both drawing the angle label and growing GetDrawBounds and GetRenderBounds to
		/// make room for it.
		/// </summary>
		public bool IsLabelVisible
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return this.protractorXml.IsLabelVisible;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				if (this.protractorXml.IsLabelVisible != value)
				{
					bool oldValue = this.IsLabelVisible;
					this.protractorXml.IsLabelVisible = value;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(500), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Stored as an int in the XML and cast back on read. DrawContent maps only Flat and Round
		/// onto the pen, so other values keep the pen's default caps.
		/// </summary>
		public ImGearARTCapStyle CapStyle
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return (ImageGear.ART.ImGearARTCapStyle) this.protractorXml.CapStyle;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				int intValue = (int) value;
				if (this.protractorXml.CapStyle != intValue)
				{
					ImGearARTCapStyle oldValue = this.CapStyle;
					this.protractorXml.CapStyle = intValue;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(529), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// As with CapStyle, DrawContent maps only Miter and Round. Other values leave the pen's
		/// default join.
		/// </summary>
		public ImGearARTJoinStyle JoinStyle
		{
			get
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.View);
				return (ImageGear.ART.ImGearARTJoinStyle) this.protractorXml.JoinStyle;
			}
			
			set
			{
				this.CheckAccess(ImageGear.ART.ImGearARTAccessRights.Edit);
				int intValue = (int) value;
				if (this.protractorXml.JoinStyle != intValue)
				{
					ImGearARTJoinStyle oldValue = this.JoinStyle;
					this.protractorXml.JoinStyle = intValue;
					OnPropertyChanged(AnnotationConversion.StringTable.GetString(546), oldValue, value);
				}
			}
		}
		
		
		/// <summary>
		/// Inverse of the record constructor. The bounds come from the stored XML Bounds, not the
		/// computed Bounds property, and the points are written relative to that origin.
		/// </summary>
		internal override void SaveData(AnnotationConversion.MarkData markData)
		{
			markData.Bounds = AnnotationConversion.ArtPageConverter.RectangleFromXml(this.protractorXml.Bounds);
			markData.Color = new ImageGear.Core.ImGearRGBQuad(this.Color);
			markData.Width = this.Width;
			markData.Style = (int) this.Style;
			// An opacity of 255 or more leaves the record's opacity field as it was, and anything
			// lower marks it as translucent with a flag of 1.
			if (this.Opacity < 0xFF)
			{
				markData.Opacity = 0x001;
			}
			// The points are read through the properties, so this needs View access. They are
			// stored before the offset is applied to the block's own array entries.
			AnnotationConversion.ThreePointBlock oGEarARTProtractorData = new AnnotationConversion.ThreePointBlock();
			ImageGear.Core.ImGearPoint startPoint = this.StartPoint; oGEarARTProtractorData.Points[0] = startPoint;
			ImageGear.Core.ImGearPoint headPoint = this.HeadPoint; oGEarARTProtractorData.Points[1] = headPoint;
			ImageGear.Core.ImGearPoint endPoint = this.EndPoint; oGEarARTProtractorData.Points[2] = endPoint;
			oGEarARTProtractorData.Points[0].Offset(- this.protractorXml.Bounds.X, - this.protractorXml.Bounds.Y);
			oGEarARTProtractorData.Points[1].Offset(- this.protractorXml.Bounds.X, - this.protractorXml.Bounds.Y);
			oGEarARTProtractorData.Points[2].Offset(- this.protractorXml.Bounds.X, - this.protractorXml.Bounds.Y);
			oGEarARTProtractorData.Flags = this.AspectNumeratorX;
			oGEarARTProtractorData.Version = this.AspectDenominatorX;
			oGEarARTProtractorData.Width = this.AspectNumeratorY;
			oGEarARTProtractorData.Height = this.AspectDenominatorY;
			oGEarARTProtractorData.OffsetX = this.ArcRadius;
			oGEarARTProtractorData.Extra = this.Precision;
			// Written under a single name from the string table. The record constructor finds the
			// block by its type and ignores the name.
			markData.AddValue(AnnotationConversion.StringTable.GetString(565), oGEarARTProtractorData);
			AnnotationConversion.ArtPageConverter.ApplyFontToLogFont(this.protractorXml.Font, markData);
		}
		
		
		internal ImageGear.ART.XML.ImGearARTProtractorXML GetXmlMark()
		{
			return this.protractorXml;
		}
		
		
		/// <summary>
		/// The storage value is the live XML object itself, so changes made through the mark are
		/// visible to whatever holds it.
		/// </summary>
		internal override System.Object GetStorageValue()
		{
			return GetXmlMark();
		}
		
		
		/// <summary>
		/// In White fill mode the content is drawn straight onto the target with a (0,0) origin,
		/// and opacity is not applied. Otherwise it is drawn into a bitmap over the estimated draw
		/// area and composited with alpha.
		/// </summary>
		internal override void Draw(AnnotationConversion.ViewState state, System.Drawing.Graphics graphics)
		{
			if (state.FillModeSetting == AnnotationConversion.ViewState.FillMode.White)
			{
				DrawContent(state, graphics, new System.Drawing.Point(0x000, 0x000), graphics);
			}
			else
			{
				System.Drawing.Rectangle bounds = GetDrawBounds(state, graphics);
				System.Drawing.Point p = new System.Drawing.Point(bounds.Left, bounds.Top);
				// When the state carries a handle other than -1 and a bounds rectangle, drawing is
				// limited to that rectangle. If the two rectangles don't overlap, nothing is
				// drawn, and the bitmap origin moves to the clipped corner.
				if (state.Handle != - 0x001 && state.Bounds != null)
				{
					System.Drawing.Rectangle r = new System.Drawing.Rectangle(state.Bounds.Left, state.Bounds.Top, state.Bounds.Width, state.Bounds.Height);
					if (! bounds.IntersectsWith(r)) return ;
					bounds.Intersect(r);
					p.X = bounds.Left;
					p.Y = bounds.Top;
				}
				using (System.Drawing.Bitmap p0 = new System.Drawing.Bitmap(bounds.Width, bounds.Height))
				{
					using (System.Drawing.Graphics p1 = System.Drawing.Graphics.FromImage(p0))
					{
						System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();
						// Only the alpha scale of the colour matrix is changed. For example,
						// Opacity 128 gives 128/255 ≈ 0.50, and 255 gives full opacity.
						matrix.Matrix33 = (float) this.Opacity / 0xFF;
						System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
						ia.SetColorMatrix(matrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
						// Content is drawn with origin p, so page-space screen points land at
						// bitmap-local coordinates. The target graphics is passed along only for
						// measuring and for creating the label bitmap.
						DrawContent(state, p1, p, graphics);
						graphics.DrawImage(p0, bounds, 0, 0, bounds.Width, bounds.Height, System.Drawing.GraphicsUnit.Pixel, ia);
						ia.Dispose();
					}
				}
			}
		}
		
		
		/// <summary>
		/// Draws the two sides as one polyline through start, head and end, then the optional label
		/// and the optional arc. origin is subtracted from every screen point so the same code
		/// serves direct and off-screen drawing.
		/// </summary>
		private void  DrawContent(AnnotationConversion.ViewState state, System.Drawing.Graphics graphics, System.Drawing.Point origin, System.Drawing.Graphics referenceGraphics)
		{
			ImageGear.Core.ImGearPoint tempStartPoint = this.StartPoint;
			ImageGear.Core.ImGearPoint tempHeadPoint = this.HeadPoint;
			ImageGear.Core.ImGearPoint tempEndPoint = this.EndPoint;
			System.Drawing.Point startPoint = ToLocalPoint(state.Owner, origin, tempStartPoint);
			System.Drawing.Point headPoint = ToLocalPoint(state.Owner, origin, tempHeadPoint);
			System.Drawing.Point endPoint = ToLocalPoint(state.Owner, origin, tempEndPoint);
			float tempWidth = state.Owner.ToPixelLength(this.Width);
			// Alpha is fixed at 255 here because Draw applies transparency to the whole bitmap.
			// The view state may still change the colour, for example for a fill mode.
			System.Drawing.Color tempColor = state.ResolveColor(0xFF, this.Color.Red, this.Color.Green, this.Color.Blue);
			System.Drawing.Pen tempPen = new System.Drawing.Pen(tempColor, tempWidth);
			ImGearARTBorder.ApplyDashStyle(tempPen, this.Style);
			switch (this.CapStyle)
			{
				
				case ImageGear.ART.ImGearARTCapStyle.Flat: 
					tempPen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
					tempPen.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
					tempPen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
					break;
				
				case ImageGear.ART.ImGearARTCapStyle.Round: 
					tempPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
					tempPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
					tempPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
					break;
				}
			switch (this.JoinStyle)
			{
				
				case ImageGear.ART.ImGearARTJoinStyle.Miter: 
					tempPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
					break;
				
				case ImageGear.ART.ImGearARTJoinStyle.Round: 
					tempPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
					break;
				}
			graphics.DrawLines(tempPen, new System.Drawing.Point[]{startPoint, headPoint, endPoint});
			// Unlike the drawn points, the angle is measured in page coordinates, so the view's
			// zoom and rotation don't change the number shown.
			ImageGear.Core.ImGearPoint[] temp = new ImageGear.Core.ImGearPoint[2];
			temp[0].X = tempHeadPoint.X; temp[0].Y = tempHeadPoint.Y;
			temp[1].X = tempStartPoint.X; temp[1].Y = tempStartPoint.Y;
			double angle1 = ComputeAngle(this, temp);
			temp[0].X = tempHeadPoint.X; temp[0].Y = tempHeadPoint.Y;
			temp[1].X = tempEndPoint.X; temp[1].Y = tempEndPoint.Y;
			double angle2 = ComputeAngle(this, temp);
			// The difference between the two side directions is folded into 0..180. For example,
			// 10° and 350° give -340, then 20. And 90° and 0° give 90.
			double angle = angle1 - angle2;
			if (angle < 0)
			{
				angle += 360;
			}
			if (angle > 180)
			{
				angle = 360 - angle;
			}
			if (this.IsLabelVisible)
			{
				System.Drawing.StringFormat stringFormat = System.Drawing.StringFormat.GenericDefault;
				stringFormat.Alignment = System.Drawing.StringAlignment.Near;
				stringFormat.LineAlignment = System.Drawing.StringAlignment.Near;
				System.Drawing.Font scaledFont = state.Owner.ScaleFont(this.protractorXml.Font);
				System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(tempColor);
				System.String strPrecision = AnnotationConversion.StringTable.GetString(582);
				// j-- > 0 runs the body Min(Precision,10) times, so a precision of 3 appends the
				// decimal-place character three times, and zero or a negative value appends none.
				for (int j = System.Math.Min(this.Precision, 10); j-- > 0; )
				{
					strPrecision += AnnotationConversion.StringTable.GetString(587);
				}
				System.String sentAngle = System.String.Format(AnnotationConversion.StringTable.GetString(590), angle.ToString(strPrecision));
				System.Drawing.SizeF sentAngleSize = new System.Drawing.SizeF();
				// Measured on the target graphics, not the bitmap, so the size follows the real
				// device DPI before InflateForDpi pads it.
				sentAngleSize = referenceGraphics.MeasureString(sentAngle, scaledFont);
				System.Drawing.RectangleF sentRect = new System.Drawing.RectangleF(0, 0, sentAngleSize.Width, sentAngleSize.Height);
				sentRect = InflateForDpi(sentRect, referenceGraphics);
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int) sentRect.Width, (int) sentRect.Height, referenceGraphics);
				System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);
				float tempHeight = 0;
				float tempWidth2 = 0;
				// When the orientation is transposed, the destination rectangle's width and height
				// come from the rotated bitmap's swapped sides.
				if (ImageGear.Display.ImGearPageDisplay.IsTransposed(state.Owner.Orientation))
				{
					tempHeight = sentRect.Height;
					tempWidth2 = sentRect.Width;
				}
				else
				{
					tempHeight = sentRect.Width;
					tempWidth2 = sentRect.Height;
				}
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				g.DrawString(sentAngle, scaledFont, brush, 0, 0, stringFormat);
				// The text is drawn unrotated and the whole bitmap is then rotated or flipped to
				// match the page orientation, keeping the label upright relative to the view.
				System.Drawing.RotateFlipType rotationMode = ImageGear.Display.ImGearPageDisplay.GetRotateFlipType(state.Owner.Orientation);
				bitmap.RotateFlip(rotationMode);
				System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(headPoint.X, headPoint.Y, (int) tempHeight, (int) tempWidth2);
				// The label's top-left starts at the head point. GetLabelOffset then shifts it so
				// the rotated label stays on the same side of the vertex.
				System.Drawing.SizeF offset = GetLabelOffset(sentAngleSize, state.Owner.Orientation);
				destRect.X += (int) System.Math.Round((double) offset.Width);
				destRect.Y += (int) System.Math.Round((double) offset.Height);
				graphics.DrawImage(bitmap, destRect, 0, 0, (int) tempHeight, (int) tempWidth2, System.Drawing.GraphicsUnit.Pixel);
				g.Dispose();
				bitmap.Dispose();
				scaledFont.Dispose();
				brush.Dispose();
			}
			if (this.ArcRadius != 0)
			{
				ImageGear.Core.ImGearPoint tempPoint = this.StartPoint;
				// Side lengths are from head to start and from head to end in page units. The arc
				// radius is the smallest of the two sides and ArcRadius. For example, sides 30 and
				// 40 with ArcRadius 20 give 20. Arcs of half a unit or less are skipped.
				double side1 = System.Math.Sqrt(System.Math.Pow(tempPoint.X - this.HeadPoint.X, 2) + System.Math.Pow(this.StartPoint.Y - this.HeadPoint.Y, 2));
				tempPoint = this.EndPoint;
				double side2 = System.Math.Sqrt(System.Math.Pow(tempPoint.X - this.HeadPoint.X, 2) + System.Math.Pow(this.EndPoint.Y - this.HeadPoint.Y, 2));
				double arcSide = System.Math.Min(System.Math.Min(side1, side2), this.ArcRadius);
				if (arcSide > 0.5)
				{
					tempPoint = this.HeadPoint;
					ImageGear.Core.ImGearPoint newPoint = new ImageGear.Core.ImGearPoint(tempPoint.X, this.HeadPoint.Y);
					System.Drawing.Point transTemp = ToLocalPoint(state.Owner, origin, newPoint);
					System.Collections.Generic.KeyValuePair<double, double> arcAngles = GetArcAngles(state.Owner);
					// In legacy mode the diameter uses the stored ArcRadius, not the clamped
					// arcSide, scaled by the larger device DPI over SourceDpi. For example, 20 at
					// twice SourceDpi gives 40. Otherwise it is the pixel length of twice the
					// rounded clamped radius.
					int arcDiam = this.IsLegacyAppearanceModeEnabled ? (int) (this.ArcRadius * System.Math.Max(graphics.DpiX, graphics.DpiY) / AnnotationConversion.UnitConverter.SourceDpi): state.Owner.ToPixelLength(2 * (int) System.Math.Round(arcSide));
					// The arc's bounding square is centred on the head point's local position. Its
					// start and sweep angles come from GetArcAngles in screen coordinates, which
					// is the clockwise convention DrawArc uses.
					graphics.DrawArc(tempPen, (float) (transTemp.X - arcDiam / 2), (float) (transTemp.Y - arcDiam / 2), (float) arcDiam, (float) arcDiam, (float) arcAngles.Key, (float) arcAngles.Value);
				}
			}
			tempPen.Dispose();
		}
		
		
		/// <summary>
		/// Estimates the pixel area the drawing can touch. It sizes the off-screen bitmap in Draw,
		/// so too small a result would clip the lines, arc or label.
		/// </summary>
		private System.Drawing.Rectangle GetDrawBounds(AnnotationConversion.ViewState state, System.Drawing.Graphics graphics)
		{
			// Called with no head type, so these are the pixel points of each segment alone. The
			// three point sets are combined before the extremes are taken.
			System.Drawing.Point[] basePoints = ImGearARTLine.GetHeadPoints(state.Owner, this.StartPoint, this.HeadPoint, 0, 0, ImGearARTLineHeadType.NONE);
			System.Drawing.Point[] sideAPoints = ImGearARTLine.GetHeadPoints(state.Owner, this.HeadPoint, this.StartPoint, 0, 0, ImGearARTLineHeadType.NONE);
			System.Drawing.Point[] sideBPoints = ImGearARTLine.GetHeadPoints(state.Owner, this.EndPoint, this.HeadPoint, 0, 0, ImGearARTLineHeadType.NONE);
			System.Drawing.Point[] allPoints = new System.Drawing.Point[basePoints.Length + sideAPoints.Length + sideBPoints.Length];
			int arrayIndex = 0;
			for (int i = 0; i < basePoints.Length; i++)
				allPoints[arrayIndex++] = basePoints[i];
			for (int i = 0; i < sideAPoints.Length; i++)
				allPoints[arrayIndex++] = sideAPoints[i];
			for (int i = 0; i < sideBPoints.Length; i++)
				allPoints[arrayIndex++] = sideBPoints[i];
			int left = allPoints[0].X;
			int top = allPoints[0].Y;
			int right = left, bottom = top;
			for (int i = 1; i < allPoints.Length; i++)
			{
				left = System.Math.Min(left, allPoints[i].X);
				top = System.Math.Min(top, allPoints[i].Y);
				right = System.Math.Max(right, allPoints[i].X);
				bottom = System.Math.Max(bottom, allPoints[i].Y);
			}
			// Padding is twice the pixel length of width plus arc radius, enough for thick pens
			// and the arc around the head. Left and top are clamped at zero.
			int offSet = state.Owner.ToPixelLength(this.Width + this.ArcRadius) * 2;
			left = System.Math.Max(0, left - offSet);
			top = System.Math.Max(0, top - offSet);
			right += offSet;
			bottom += offSet;
			if (this.IsLabelVisible)
			{
				System.Drawing.Font scaledFont = state.Owner.ScaleFont(this.protractorXml.Font);
				// Only the format template is measured here, not the formatted angle, so the label
				// room is an estimate. The loop uses the same cap of 10 as DrawContent, and also
				// clamps at zero.
				System.String strPrecision = AnnotationConversion.StringTable.GetString(599);
				for (int j = System.Math.Max(0, System.Math.Min(this.Precision, 10)); j-- > 0; )
				{
					strPrecision += AnnotationConversion.StringTable.GetString(587);
				}
				System.Drawing.SizeF sentAngleSize = graphics.MeasureString(strPrecision, scaledFont);
				System.Drawing.RectangleF sentRect = new System.Drawing.RectangleF(0, 0, sentAngleSize.Width, sentAngleSize.Height);
				sentRect = InflateForDpi(sentRect, graphics);
				float tempHeight, tempWidth;
				if (ImageGear.Display.ImGearPageDisplay.IsTransposed(state.Owner.Orientation))
				{
					tempHeight = sentRect.Height;
					tempWidth = sentRect.Width;
				}
				else
				{
					tempHeight = sentRect.Width;
					tempWidth = sentRect.Height;
				}
				System.Drawing.Rectangle temp = new System.Drawing.Rectangle(0, 0, (int) tempHeight, (int) tempWidth);
				System.Drawing.SizeF offset = GetLabelOffset(sentAngleSize, state.Owner.Orientation);
				int offSetW = (int) System.Math.Round(offset.Width);
				int offSetH = (int) System.Math.Round(offset.Height);
				// The label can sit on any side depending on orientation, so the box grows by the
				// label size in both directions, adjusted by the orientation offset.
				left = System.Math.Max(0, left - temp.Width + offSetW);
				top = System.Math.Max(0, top - temp.Height + offSetH);
				right += temp.Width + offSetW;
				bottom += temp.Height + offSetH;
			}
			// The +1 makes the right and bottom edges inclusive. For example, left 10 and right 20
			// give a width of 11.
			return new System.Drawing.Rectangle(left, top, right - left + 1, bottom - top + 1);
		}
		
		
		/// <summary>
		/// Converts a page point through the view transform, then shifts it by origin. For example,
		/// screen (150,80) with origin (100,50) gives (50,30).
		/// </summary>
		private static System.Drawing.Point ToLocalPoint(AnnotationConversion.ViewTransform transform, System.Drawing.Point origin, ImageGear.Core.ImGearPoint point)
		{
			System.Drawing.Point result = transform.ToScreenPoint(point);
			result.X = result.X - origin.X;
			result.Y = result.Y - origin.Y;
			return result;
		}
		
		
		/// <summary>
		/// Returns the shift from the head point to the label's destination corner, given the
		/// unrotated text size. For transposed orientations width and height swap roles. TOP_LEFT
		/// and any value not listed get no shift.
		/// </summary>
		private static System.Drawing.SizeF GetLabelOffset(System.Drawing.SizeF size, ImageGear.Core.ImGearOrientationModes orientation)
		{
			switch (orientation)
			{
				
				case ImageGear.Core.ImGearOrientationModes.BOTTOM_LEFT: 
					return new System.Drawing.SizeF(0, - size.Height);
				
				case ImageGear.Core.ImGearOrientationModes.BOTTOM_RIGHT: 
					return new System.Drawing.SizeF(- size.Width, - size.Height);
				
				case ImageGear.Core.ImGearOrientationModes.LEFT_BOTTOM: 
					return new System.Drawing.SizeF(0, - size.Width);
				
				case ImageGear.Core.ImGearOrientationModes.RIGHT_BOTTOM: 
					return new System.Drawing.SizeF(- size.Height, - size.Width);
				
				case ImageGear.Core.ImGearOrientationModes.RIGHT_TOP: 
					return new System.Drawing.SizeF(- size.Height, 0);
				
				case ImageGear.Core.ImGearOrientationModes.TOP_RIGHT: 
					return new System.Drawing.SizeF(- size.Width, 0);
				
				case ImageGear.Core.ImGearOrientationModes.TOP_LEFT: 
				default: 
					return new System.Drawing.SizeF(0, 0);
				
			}
		}
		
		
		/// <summary>
		/// Hands the mark to the visitor along with the target and converter. With a null visitor,
		/// nothing happens.
		/// </summary>
		internal override void Draw(AnnotationConversion.MarkVisitor visitor, AnnotationConversion.MarkBase target, AnnotationConversion.UnitConverter converter)
		{
			if (visitor != null)
			{
				visitor.Visit(this, target, converter);
			}
		}
		
		/// <summary>
		/// Local delegate types let GetArcAngles bind the static vector helpers and an inline
		/// quadrant test to short names.
		/// </summary>
		private delegate TOutput Converter<TInput, TOutput>(TInput arg);
		
		private delegate TResult BinaryOperation<TFirst, TSecond, TResult>(TFirst arg1, TSecond arg2);
		
		
		/// <summary>
		/// Returns (start angle, sweep) in degrees for DrawArc, measured in screen space where y
		/// grows downward. A default pair of (0,0) is returned when ArcRadius is zero or less.
		/// </summary>
		private System.Collections.Generic.KeyValuePair<double, double> GetArcAngles(AnnotationConversion.ViewTransform transform)
		{
			BinaryOperation<double[], double[], double[]> subtract = SubtractVectors;
			Converter<double[], double> length = VectorLength;
			BinaryOperation<double[], double[], double> dot = DotProduct;
			// Classifies the point's offset from the centre by sign. Quadrants 2 and 3 hold
			// offsets with y ≤ 0, which is above the centre on screen. Ties on an axis go to the
			// first matching test.
			BinaryOperation<double[], double[], int> quadrant = delegate(double[] point, double[] center)
			{
				double[] offset = subtract(point, center);
				if (offset[0] >= 0 && offset[1] >= 0)
				{
					return 1;
				}
				if (offset[0] >= 0 && offset[1] <= 0)
				{
					return 2;
				}
				if (offset[0] <= 0 && offset[1] <= 0)
				{
					return 3;
				}
				return 4;
			};
			Converter<System.Drawing.Point, double[]> toVector = ToVector;
			if (this.ArcRadius <= 0)
			{
				return new System.Collections.Generic.KeyValuePair<double, double>();
			}
			ImageGear.Core.ImGearPoint tempStartPoint = this.StartPoint;
			ImageGear.Core.ImGearPoint tempHeadPoint = this.HeadPoint;
			ImageGear.Core.ImGearPoint tempEndPoint = this.EndPoint;
			double[] tempStart = toVector(transform.ToScreenPoint(tempStartPoint));
			double[] tempHead = toVector(transform.ToScreenPoint(tempHeadPoint));
			double[] tempEnd = toVector(transform.ToScreenPoint(tempEndPoint));
			double[] tempVector1 = subtract(tempStart, tempHead);
			double[] tempVector2 = subtract(tempEnd, tempHead);
			double[] vectorX = new double[]{1, 0};
			// Acos of the x component over the length gives the unsigned angle from the +x axis,
			// in 0..180. It can't tell above from below.
			double angle1 = System.Math.Acos(dot(vectorX, tempVector1) / length(tempVector1));
			double angle2 = System.Math.Acos(dot(vectorX, tempVector2) / length(tempVector2));
			angle1 *= 180 / System.Math.PI;
			angle2 *= 180 / System.Math.PI;
			int tempStartLoc = quadrant(tempStart, tempHead);
			int tempEndLoc = quadrant(tempEnd, tempHead);
			// For points above the head (quadrants 2 and 3) the angle becomes 360 minus itself,
			// giving a clockwise angle in 0..360 that matches DrawArc. For example, a point
			// straight above gives 90, then 270.
			if (tempStartLoc == 2 || tempStartLoc == 3)
			{
				angle1 = 360 - angle1;
			}
			if (tempEndLoc == 2 || tempEndLoc == 3)
			{
				angle2 = 360 - angle2;
			}
			// The arc always spans the smaller side. For example, angles 30 and 300 have a gap of
			// 270, so the arc starts at 300 and sweeps 90 through 0 to 30. Angles 30 and 120 start
			// at 30 and sweep 90.
			double gap = System.Math.Abs(angle1 - angle2);
			return new System.Collections.Generic.KeyValuePair<double, double>(gap > 180 ? System.Math.Max(angle1, angle2) : System.Math.Min(angle1, angle2), gap > 180 ? 360 - gap : gap);
		}
		
		
		/// <summary>
		/// Returns the direction from points[0] to points[1] in degrees, counter-clockwise with y
		/// pointing up, normally in 0 up to 360. DrawContent and GetRenderBounds call it with the
		/// head first and the start or end second.
		/// </summary>
		internal static double ComputeAngle(IImGearARTProtractor protractor, ImageGear.Core.ImGearPoint[] points)
		{
			ImageGear.Core.ImGearPoint[] aspects = new ImageGear.Core.ImGearPoint[]{new ImageGear.Core.ImGearPoint(protractor.AspectNumeratorX, protractor.AspectDenominatorX), new ImageGear.Core.ImGearPoint(protractor.AspectNumeratorY, protractor.AspectDenominatorY)};
			// Only the case where all four aspect values are zero is replaced with 1s. Any other
			// mix is used as given.
			if (aspects[0].X == 0)
			{
				if (aspects[0].Y == 0 && aspects[1].X == 0 && aspects[1].Y == 0)
				{
					aspects[0].X = aspects[0].Y = aspects[1].X = aspects[1].Y = 1;
				}
			}
			double angle;
			// The y difference is taken as first minus second, which flips screen y so that up is
			// positive. For example, head (0,0) and start (0,-10) give x=0 and y=10.
			double x = (double) ((points[1].X - points[0].X) * aspects[0].X) / aspects[0].Y;
			double y = (double) ((points[0].Y - points[1].Y) * aspects[1].X) / aspects[1].Y;
			// When both scaled parts are zero, the result is +90° if the first point's raw Y is
			// smaller and -90° otherwise. So with unit aspects, coincident points give -90°.
			if (x == 0 && y == 0)
			{
				if (points[0].Y < points[1].Y)
				{
					angle = System.Math.PI / 2;
				}
				else
				{
					angle = - System.Math.PI / 2;
				}
			}
			else if (x != 0)
			{
				double tangentValue = y / x;
				// Atan of y/x gives only -90..90, so the quadrant decides the fix-up. x≥0 and y<0
				// adds 360°, and x<0 adds 180°. For example, x=-1 and y=1 gives -45+180 = 135.
				if (x >= 0 && y >= 0)
				{
					angle = System.Math.Atan(tangentValue);
				}
				else if (x >= 0 && y < 0)
				{
					angle = System.Math.Atan(tangentValue) + 2 * System.Math.PI;
				}
				else
				{
					angle = System.Math.Atan(tangentValue) + System.Math.PI;
				}
			}
			else
			{
				// Reached only when x is zero and y is not. y>0 gives 90°, and y<0 gives -90+360 =
				// 270°.
				if (x >= 0 && y >= 0)
				{
					angle = System.Math.Atan2(y, x);
				}
				else if (x >= 0 && y < 0)
				{
					angle = System.Math.Atan2(y, x) + 2 * System.Math.PI;
				}
				else
				{
					angle = System.Math.Atan2(y, x) + System.Math.PI;
				}
			}
			angle *= 180 / System.Math.PI;
			return angle;
		}
		
		/// <summary>
		/// Called with the type given to the base constructor and stores it as an int on the XML
		/// mark, which the Type getter casts back.
		/// </summary>
		internal override void InitializeType(ImageGear.ART.ImGearARTMarkType type)
		{
			this.protractorXml.Mark.Type = (int) type;
		}
		
		
		internal override ImageGear.ART.ImGearARTMarkHitTest HitTestPoint(ImageGear.Core.ImGearDoublePoint point, AnnotationConversion.MarkBase target, AnnotationConversion.UnitConverter converter, bool useHandles)
		{
			// Hit testing is delegated to the page defaults. With no defaults object, every point
			// reports OUTSIDE.
			if (ImageGear.ART.ImGearARTPage.Defaults != null)
			{
				return ImageGear.ART.ImGearARTPage.Defaults.HitTest(this, point, target, converter, useHandles);
			}
			return ImGearARTMarkHitTest.OUTSIDE;
		}
		
		
		/// <summary>
		/// Shifts the stored bounds and each XML point in place, so the relative offsets SaveData
		/// writes stay the same. The point setters are bypassed, so no Resize check is made and no
		/// per-point old or new values are sent.
		/// </summary>
		public override void Move(int offsetX, int offsetY)
		{
			CheckAccess(ImageGear.ART.ImGearARTAccessRights.Move);
			this.protractorXml.Bounds.X += offsetX;
			this.protractorXml.Bounds.Y += offsetY;
			foreach (ImageGear.ART.XML.ImGearARTXMLpoint point in this.protractorXml.Points)
			{
				point.X += offsetX;
				point.Y += offsetY;
			}
			// A zero move changes nothing, so no point-change or moved events are raised.
			if (offsetX != 0 || offsetY != 0)
			{
				OnPropertyChanged(AnnotationConversion.StringTable.GetString(129));
				OnPropertyChanged(AnnotationConversion.StringTable.GetString(150));
				OnPropertyChanged(AnnotationConversion.StringTable.GetString(169));
				OnMarkMoved(offsetX, offsetY);
			}
		}
		
		
		/// <summary>
		/// The raw XML points are rotated about center and written back through the setters. Each
		/// setter checks Resize access and raises its own change event, inside the CanUndo/CanRedo
		/// bracket.
		/// </summary>
		public override void Rotate(ImageGear.Core.ImGearPoint center, ImageGear.Core.ImGearRotationValues rotationAngle)
		{
			CanUndo();
			this.StartPoint = ImGearARTMark.RotatePoint(center, AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[0]), rotationAngle);
			this.HeadPoint = ImGearARTMark.RotatePoint(center, AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[1]), rotationAngle);
			this.EndPoint = ImGearARTMark.RotatePoint(center, AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[2]), rotationAngle);
			CanRedo();
			OnMarkRotated(center, rotationAngle);
		}
		
		
		/// <summary>
		/// Same pattern as Rotate, with each point mirrored about center by flipMode.
		/// </summary>
		public override void Flip(ImageGear.Core.ImGearPoint center, ImageGear.Core.ImGearFlipModes flipMode)
		{
			bool bScaled = CanUndo();
			this.StartPoint = ImGearARTMark.FlipPoint(center, AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[0]), flipMode);
			this.HeadPoint = ImGearARTMark.FlipPoint(center, AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[1]), flipMode);
			this.EndPoint = ImGearARTMark.FlipPoint(center, AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[2]), flipMode);
			bool bScaled2 = CanRedo();
			OnMarkFlipped(center, flipMode);
		}
		
		
		/// <summary>
		/// Points, arc radius, font size and line width are scaled inside one history group. The
		/// group is closed only if this call opened it, so a caller's own group is not ended early.
		/// </summary>
		public override void Scale(double scaleX, double scaleY)
		{
			bool bChanged = TryBeginGroupingHistory();
			this.StartPoint = ImGearARTMark.ScalePoint(AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[0]), scaleX, scaleY);
			this.HeadPoint = ImGearARTMark.ScalePoint(AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[1]), scaleX, scaleY);
			this.EndPoint = ImGearARTMark.ScalePoint(AnnotationConversion.ArtPageConverter.PointFromXml(this.protractorXml.Points[2]), scaleX, scaleY);
			// Radius and width are rounded up by ScaleSizeCeiling, while font size uses ScaleSize.
			this.ArcRadius = ImGearARTMark.ScaleSizeCeiling(this.protractorXml.ArcRadisus, scaleX, scaleY);
			this.FontSize = ImGearARTMark.ScaleSize(this.protractorXml.Font.Size, scaleX, scaleY);
			if (this.protractorXml.Line != null)
			{
				this.Width = ImGearARTMark.ScaleSizeCeiling(this.protractorXml.Line.Width, scaleX, scaleY);
			}
			if (bChanged)
			{
				TryEndGroupingHistory();
			}
			OnMarkScaled(scaleX, scaleY);
		}
		
		
		/// <summary>
		/// Builds a render-space box from the line caps, the head join, the arc extremes, the label
		/// and the selection outline, so that hosts can size repaints or exports.
		/// </summary>
		public override ImageGear.Core.ImGearRectangle GetRenderBounds(ImageGear.Display.IImGearPageDisplay pageDisplay)
		{
			AnnotationConversion.AnnotationGeometry renderSpaceBoundBuilder = new AnnotationConversion.AnnotationGeometry(pageDisplay);
			renderSpaceBoundBuilder.AddLineCap(this.StartPoint, this.HeadPoint, this.Width, this.CapStyle);
			renderSpaceBoundBuilder.AddLineCap(this.EndPoint, this.HeadPoint, this.Width, this.CapStyle);
			renderSpaceBoundBuilder.AddLineJoin(this.HeadPoint, this.StartPoint, this.EndPoint, this.Width, this.JoinStyle);
			ImageGear.Core.ImGearPoint[] temp = new ImageGear.Core.ImGearPoint[]{this.HeadPoint, this.StartPoint};
			double angle1 = ComputeAngle(this, temp);
			temp = new ImageGear.Core.ImGearPoint[]{this.HeadPoint, this.EndPoint};
			double angle2 = ComputeAngle(this, temp);
			// The same folding into 0..180 as DrawContent. The result is the value the label
			// shows, which AddTextLabel uses to size the text.
			double angle = angle1 - angle2;
			if (angle < 0)
			{
				angle += 360;
			}
			if (angle > 180)
			{
				angle = 360 - angle;
			}
			ImageGear.Core.ImGearPoint tempPoint = this.StartPoint;
			double side1 = System.Math.Sqrt(System.Math.Pow(tempPoint.X - this.HeadPoint.X, 2) + System.Math.Pow(this.StartPoint.Y - this.HeadPoint.Y, 2));
			tempPoint = this.EndPoint;
			double side2 = System.Math.Sqrt(System.Math.Pow(tempPoint.X - this.HeadPoint.X, 2) + System.Math.Pow(this.EndPoint.Y - this.HeadPoint.Y, 2));
			// Radius is the shorter side or ArcRadius, whichever is smaller, cut to an int and
			// padded by the line width before being converted to page resolution.
			int radius = (int) System.Math.Min(System.Math.Min(side1, side2), this.ArcRadius);
			radius += this.Width;
			radius = renderSpaceBoundBuilder.ScaleToPageResolution(radius);
			// Adds the arc's two end points on the rays from the head. The sine is subtracted
			// because ComputeAngle counts angles with y pointing up while page y points down.
			renderSpaceBoundBuilder.AddPoint(new ImageGear.Core.ImGearPoint(this.HeadPoint.X + (int) System.Math.Round(radius * System.Math.Cos(angle1 * System.Math.PI / 180)), this.HeadPoint.Y - (int) System.Math.Round(radius * System.Math.Sin(angle1 * System.Math.PI / 180))));
			renderSpaceBoundBuilder.AddPoint(new ImageGear.Core.ImGearPoint(this.HeadPoint.X + (int) System.Math.Round(radius * System.Math.Cos(angle2 * System.Math.PI / 180)), this.HeadPoint.Y - (int) System.Math.Round(radius * System.Math.Sin(angle2 * System.Math.PI / 180))));
			// Brings both angles into 0..360 before the quadrant table below, in case a result
			// came back negative.
			if (angle1 < 0)
			{
				angle1 += 360;
			}
			if (angle2 < 0)
			{
				angle2 += 360;
			}
			// The arc's end points alone may miss the arc's outermost reach when it crosses an
			// axis. So one extra point is added at radius along each axis crossed. For example,
			// angle1 45 and angle2 135 cross 90°, so a point radius above the head is added.
			ImageGear.Core.ImGearPoint transformedAngle = new ImageGear.Core.ImGearPoint(0, 0);
			if (angle1 >= 0 && angle1 < 90)
			{
				if (angle2 >= 90 && angle2 < 180)
				{
					transformedAngle.Y -= radius;
				}
				else if (angle2 >= 180 && angle2 < 270)
				{
					// With the second ray in the opposite quadrant, the arc takes the shorter way
					// round. Comparing against angle1 + 180 decides which diagonal pair of axes it
					// crosses.
					if (angle2 > angle1 + 180)
					{
						transformedAngle.X += radius;
						transformedAngle.Y += radius;
					}
					else
					{
						transformedAngle.X -= radius;
						transformedAngle.Y -= radius;
					}
				}
				else if (angle2 >= 270 && angle2 < 360)
				{
					transformedAngle.X += radius;
				}
			}
			else if (angle1 >= 90 && angle1 < 180)
			{
				if (angle2 >= 0 && angle2 < 90)
				{
					transformedAngle.Y -= radius;
				}
				else if (angle2 >= 180 && angle2 < 270)
				{
					transformedAngle.X -= radius;
				}
				else if (angle2 >= 270 && angle2 < 360)
				{
					if (angle2 > angle1 + 180)
					{
						transformedAngle.X += radius;
						transformedAngle.Y -= radius;
					}
					else
					{
						transformedAngle.X -= radius;
						transformedAngle.Y += radius;
					}
				}
			}
			else if (angle1 >= 180 && angle1 < 270)
			{
				if (angle2 >= 0 && angle2 < 90)
				{
					if (angle1 > angle2 + 180)
					{
						transformedAngle.X += radius;
						transformedAngle.Y += radius;
					}
					else
					{
						transformedAngle.X -= radius;
						transformedAngle.Y -= radius;
					}
				}
				else if (angle2 >= 90 && angle2 < 180)
				{
					transformedAngle.X -= radius;
				}
				else if (angle2 >= 270 && angle2 < 360)
				{
					transformedAngle.Y += radius;
				}
			}
			else if (angle1 >= 270 && angle1 < 360)
			{
				if (angle2 >= 0 && angle2 < 90)
				{
					transformedAngle.X += radius;
				}
				else if (angle2 >= 90 && angle2 < 180)
				{
					if (angle1 > angle2 + 180)
					{
						transformedAngle.X += radius;
						transformedAngle.Y -= radius;
					}
					else
					{
						transformedAngle.X -= radius;
						transformedAngle.Y += radius;
					}
				}
				else if (angle2 >= 180 && angle2 < 270)
				{
					transformedAngle.Y += radius;
				}
			}
			renderSpaceBoundBuilder.AddPoint(new ImageGear.Core.ImGearPoint(this.HeadPoint.X + transformedAngle.X, this.HeadPoint.Y + transformedAngle.Y));
			// When the rays are about 180° apart, the arc's side is unclear, so the mirrored
			// extreme point is added as well to cover both possibilities.
			if (System.Math.Abs(angle1 - angle2) > 179 && System.Math.Abs(angle1 - angle2) < 181)
			{
				renderSpaceBoundBuilder.AddPoint(new ImageGear.Core.ImGearPoint(this.HeadPoint.X - transformedAngle.X, this.HeadPoint.Y - transformedAngle.Y));
			}
			if (this.IsLabelVisible)
			{
				ImageGear.Core.ImGearPoint tempTextPoint = this.HeadPoint;
				ImageGear.Core.ImGearPoint point = new ImageGear.Core.ImGearPoint(tempTextPoint.X, this.HeadPoint.Y);
				// The label box is anchored at the head point and sized from the angle, font and
				// precision, so its space matches what DrawContent renders.
				renderSpaceBoundBuilder.AddTextLabel(point, angle, this.protractorXml.Font, this.Precision, AnnotationConversion.StringTable.GetString(608));
			}
			// Adds the selection outline around the three points and the computed Bounds, so the
			// result also covers the selection handles.
			renderSpaceBoundBuilder.AddSelectionOutline(this.SelectionType, this.SelectionPoints, 4, this.Bounds, 4);
			return renderSpaceBoundBuilder.GetBounds();
		}
		
		
		/// <summary>
		/// Syncs the XML before storage. The stored Bounds are recomputed from the three points
		/// only when all three exist, then user data and attributes are written into the XML mark.
		/// </summary>
		internal override void Refresh()
		{
			if (this.protractorXml != null && this.protractorXml.Points[0] != null)
			{
				if (this.protractorXml.Points[1] != null && this.protractorXml.Points[2] != null)
				{
					this.protractorXml.Bounds = AnnotationConversion.ArtPageConverter.XmlRectFromRectangle(this.Bounds);
				}
			}
			if (this.protractorXml != null && this.protractorXml.Mark != null)
			{
				this.protractorXml.Mark.UserData = SerializeUserData();
				SaveAttributes(this.protractorXml.Mark);
			}
		}
		
		
		/// <summary>
		/// Runs after loading. It clears any cached user data, then restores user-data text only
		/// when it is non-empty, and loads the attributes whenever the XML mark exists.
		/// </summary>
		internal override void Attach(AnnotationConversion.LoadEventsHolder events)
		{
			this.userDataValue = null;
			if (this.protractorXml != null)
			{
				if (this.protractorXml.Mark != null && this.protractorXml.Mark.UserData != null && this.protractorXml.Mark.UserData.Length > 0)
				{
					SetUserDataText(this.protractorXml.Mark.UserData);
				}
				if (this.protractorXml.Mark != null)
				{
					LoadAttributes(this.protractorXml.Mark);
				}
			}
		}
		
		
		/// <summary>
		/// Vectors are two-element arrays of x then y. The same layout is used by ToVector,
		/// VectorLength and DotProduct.
		/// </summary>
		private static double[] SubtractVectors(double[] first, double[] second)
		{
			double[] result = new double[2];
			result[0] = first[0] - second[0];
			result[1] = first[1] - second[1];
			return result;
		}
		
		
		private static double VectorLength(double[] vector)
		{
			return System.Math.Sqrt(vector[0] * vector[0] + vector[1] * vector[1]);
		}
		
		
		private static double DotProduct(double[] first, double[] second)
		{
			return first[0] * second[0] + first[1] * second[1];
		}
		
		
		private static double[] ToVector(System.Drawing.Point point)
		{
			double[] result = new double[2];
			result[0] = point.X;
			result[1] = point.Y;
			return result;
		}
		
		
		/// <summary>
		/// Holds all the mark's state. Because this is a field initializer, it runs before the base
		/// constructor, so every constructor body can write to it. The XML constructor is the only
		/// one that replaces it.
		/// </summary>
		private ImageGear.ART.XML.ImGearARTProtractorXML protractorXml = AnnotationConversion.ArtPageConverter.CreateXmlProtractor();
	}
}
