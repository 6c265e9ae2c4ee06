using System;
using System.Collections.Generic;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.ObjectModel;

namespace ImageGear.ART
{
	/// <summary>
	/// Represents an ART mark which is a straight line.
	/// </summary>
	public class ImGearARTLine : ImGearARTMark, IImGearARTLine
	{
		/// <summary>
		/// Every constructor relies on this initializer: the MarkData constructor and the point
		/// constructors assign into this object rather than replacing it, so it must exist before
		/// their bodies run.
		/// </summary>
		private ImGearARTLineXML arrow = ArtPageConverter.CreateXmlLineMark();

		#region Constructor
		/// <summary>
		/// Wraps existing line data as it is; none of the defaults that the other constructors
		/// apply, such as the round cap in legacy mode, are set here.
		/// </summary>
		internal ImGearARTLine(ImGearARTLineXML d) : base(ImGearARTMarkType.LINE)
		{
			this.arrow = d;
		}

		/// <summary>
		/// Builds the line from saved annotation data. Points in the saved lists are relative to
		/// the saved bounds and are shifted back into image coordinates here.
		/// </summary>
		internal ImGearARTLine(MarkData line) : base(ImGearARTMarkType.LINE)
		{
			this.arrow.Bounds = ArtPageConverter.XmlRectFromRectangle(line.Bounds);
			this.Color = this.HeadFillColor = line.Color;
			// Both end points start at the top-left corner of the saved bounds, so a record with
			// no point list loads as a zero-length line at that corner.
			this.StartPoint = new ImGearPoint(this.arrow.Bounds.X, this.arrow.Bounds.Y);
			this.EndPoint = this.StartPoint;
			this.Width = line.Width;
			this.Style = (ImGearARTPenStyle)line.Style;

			if (this.IsLegacyAppearanceModeEnabled)
			{
				this.CapStyle = ImGearARTCapStyle.Round;
				// In legacy mode any non-zero saved opacity turns the line into a highlighter
				// instead of setting a partial opacity.
				this.IsHighlighter = line.Opacity != 0;
			}
			else
			{
				// Saved opacity acts as a flag. Zero leaves the current opacity unchanged, and any
				// other value sets the default partial opacity.
				if (line.Opacity != 0)
					this.Opacity = MarkData.HighlighterOpacity;
			}

			// Each matching list entry overwrites the end points, so when several entries are
			// present the last one wins.
			foreach (NamedValue linelist in line.Values)
			{
				if (linelist.Value is StyledPolylineBlock)
				{
					StyledPolylineBlock line_data = (StyledPolylineBlock)linelist.Value;

					// Index 1 is also read, so each list must hold at least two points or the
					// indexing throws.
					ImGearPoint sp = line_data.PointData.Points[0];
					// The offset uses this.Bounds, which is rebuilt from the current StartPoint
					// and EndPoint (both at the saved top-left until this point). It therefore
					// matches the saved origin only for the first entry.
					sp.Offset(this.Bounds.Left, this.Bounds.Top);
					StartPoint = sp;

					ImGearPoint ep = line_data.PointData.Points[1];
					ep.Offset(this.Bounds.Left, this.Bounds.Top);
					EndPoint = ep;

					// These three start-head fields are read back from the Mode, Scale and Opacity
					// slots of the block, the same slots SaveData writes them to. End-head values
					// are not restored from this record.
					this.StartHeadType = (ImGearARTLineHeadType)line_data.Mode;
					this.StartHeadAngle = line_data.Scale;
					this.StartHeadLength = line_data.Opacity;
				}
				else if (linelist.Value is PointList2)
				{
					PointList2 lineData = (PointList2)linelist.Value;

					ImGearPoint sp = lineData.Points[0];
					sp.Offset(this.Bounds.Left, this.Bounds.Top);
					StartPoint = sp;

					ImGearPoint ep = lineData.Points[1];
					ep.Offset(this.Bounds.Left, this.Bounds.Top);
					EndPoint = ep;
				}
			}
		}
		/// <summary>
		/// Initializes a new instance of the ImGearARTLine class.
		/// </summary>
		/// <param name="startPoint">The start point of the line.</param>
		/// <param name="endPoint">The end point of the line.</param>
		/// <param name="color">The fill color of the line.</param>
		public ImGearARTLine(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color) : base(ImGearARTMarkType.LINE)
		{
			this.arrow.Bounds = ArtPageConverter.XmlRectFromPoints(startPoint, endPoint);
			this.StartPoint = new ImGearPoint(startPoint.X, startPoint.Y);
			this.EndPoint = new ImGearPoint(endPoint.X, endPoint.Y);
			this.Color = this.HeadFillColor = color;

			if (this.IsLegacyAppearanceModeEnabled)
			{
				this.CapStyle = ImGearARTCapStyle.Round;
			}
		}

		/// <summary>
		/// Initializes a new instance of the ImGearARTLine class.
		/// </summary>
		/// <param name="startPoint">The start point of the line.</param>
		/// <param name="endPoint">The end point of the line.</param>
		/// <param name="color">The fill color of the line.</param>
		/// <param name="style">The style of the line.</param>
		/// <param name="width">The width of the line.</param>
		/// <param name="opacity">The opacity of the line.</param>
		public ImGearARTLine(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color, ImGearARTPenStyle style, int width, int opacity) : base(ImGearARTMarkType.LINE)
		{
			this.arrow.Bounds = ArtPageConverter.XmlRectFromPoints(startPoint, endPoint);
			this.StartPoint = new ImGearPoint(startPoint.X, startPoint.Y);
			this.EndPoint = new ImGearPoint(endPoint.X, endPoint.Y);
			this.Color = this.HeadFillColor = color;
			this.Width = width;
			this.Style = style;
			this.Opacity = opacity;

			if (this.IsLegacyAppearanceModeEnabled)
			{
				this.CapStyle = ImGearARTCapStyle.Round;
			}
		}

		/// <summary>
		/// Initializes a new instance of the ImGearARTLine class.
		/// </summary>
		/// <param name="startPoint">The start point of the line.</param>
		/// <param name="endPoint">The end point of the line.</param>
		/// <param name="color">The fill color of the line.</param>
		/// <param name="style">The style of the line.</param>
		/// <param name="width">The width of the line.</param>
		/// <param name="opacity">The opacity of the line.</param>
		/// <param name="headFillColor">The fill color of the line heads.</param>
		/// <param name="startHeadType">The type of the line head associated with the start point of the line.</param>
		/// <param name="startHeadAngle">The angle, in degrees, between the line and the first pair of angle head lines.</param>
		/// <param name="startHeadLength">The length of the line head.</param>
		/// <param name="endHeadType">The type of the line head associated with the end point of the line.</param>
		/// <param name="endHeadAngle">The angle, in degrees, between the line and the first pair of angle head lines.</param>
		/// <param name="endHeadLength">The length of the line head.</param>
		public ImGearARTLine(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color, ImGearARTPenStyle style, int width, int opacity, IImGearRGBQuad headFillColor, ImGearARTLineHeadType startHeadType, int startHeadAngle, int startHeadLength, ImGearARTLineHeadType endHeadType, int endHeadAngle, int endHeadLength) : base(ImGearARTMarkType.LINE)
		{
			this.arrow.Bounds = ArtPageConverter.XmlRectFromPoints(startPoint, endPoint);
			this.StartPoint = new ImGearPoint(startPoint.X, startPoint.Y);
			this.EndPoint = new ImGearPoint(endPoint.X, endPoint.Y);
			this.Color = color;
			this.Style = style;
			this.Width = width;
			this.Opacity = opacity;
			this.HeadFillColor = headFillColor;
			this.StartHeadType = startHeadType;
			this.StartHeadAngle = startHeadAngle;
			this.StartHeadLength = startHeadLength;
			this.EndHeadType = endHeadType;
			this.EndHeadAngle = endHeadAngle;
			this.EndHeadLength = endHeadLength;

			if (this.IsLegacyAppearanceModeEnabled)
			{
				this.CapStyle = ImGearARTCapStyle.Round;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether the mark is visible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.Mark.Visible;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.Mark.Visible != value)
				{
					bool oldValue = this.Visible;
					this.arrow.Mark.Visible = value;
					// The property-change name is looked up in the string table by numeric id. The
					// same id must be used everywhere this property is reported, including Move.
					OnPropertyChanged(StringTable.GetString(114), oldValue, value);
				}
			}
		}


		/// <summary>
		/// Gets the type of this mark.
		/// </summary>
		public override ImGearARTMarkType Type
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTMarkType)this.arrow.Mark.Type;
			}
		}

		/// <summary>
		/// Gets the rectangle that defines the bounds of the mark object.
		/// </summary>
		public override ImGearRectangle Bounds
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				// The bounds are rebuilt from the two end points on every call. The stored XML
				// bounds are only brought in line by Refresh.
				return new ImGearRectangle(this.StartPoint, this.EndPoint);
			}
		}

		/// <summary>
		/// Gets the type of selection points used by this mark.
		/// </summary>
		public override ImGearARTSelectionType SelectionType
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				// The two selection handles are the start and end points, in that order.
				return ImGearARTSelectionType.PointList;
			}
		}

		/// <summary>
		/// Gets the points used by this mark when it is selected by the selection tool. This points
		/// provide for handles which can be dragged to modify the mark parameters of the mark.
		/// This property is ignored unless the SelectionType property is ImGearARTSelectionType.POINTLIST.
		/// </summary>
		public override ReadOnlyCollection<ImGearPoint> SelectionPoints
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

				List<ImGearPoint> list = new List<ImGearPoint>();
				list.Add(this.StartPoint);
				list.Add(this.EndPoint);
				return new ReadOnlyCollection<ImGearPoint>(list);
			}
		}

		#endregion
	
		/// <summary>
		/// Gets or sets a value indicating whether the line represents a highlighter mark.
		/// </summary>
		public bool IsHighlighter
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.IsHighlighter;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.IsHighlighter != value)
				{
					bool oldValue = this.IsHighlighter;
					this.arrow.IsHighlighter = value;
					OnPropertyChanged(StringTable.GetString(6017), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the starting point of the line.
		/// </summary>
		public ImGearPoint StartPoint
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				// Index 0 of the stored point list is always the start point and index 1 is always
				// the end point. Move, Rotate, Flip and Scale depend on this order.
				return ArtPageConverter.PointFromXml(this.arrow.Points[0]);
			}
	
			set
			{
				// Changing an end point needs Resize rights rather than Edit rights, so code that
				// only has Edit rights cannot reshape the line.
				CheckAccess(ImGearARTAccessRights.Resize);
				ImGearARTXMLpoint xmlvalue = ArtPageConverter.XmlPointFromPoint(value);
				if (this.arrow.Points[0] != xmlvalue)
				{
					ImGearPoint oldValue = this.StartPoint;
					this.arrow.Points[0] = xmlvalue;
					OnPropertyChanged(StringTable.GetString(129), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the ending point of the line.
		/// </summary>
		public ImGearPoint EndPoint
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.PointFromXml(this.arrow.Points[1]);
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				ImGearARTXMLpoint xmlvalue = ArtPageConverter.XmlPointFromPoint(value);
				if (this.arrow.Points[1] != xmlvalue)
				{
					ImGearPoint oldValue = this.EndPoint;
					this.arrow.Points[1] = xmlvalue;
					OnPropertyChanged(StringTable.GetString(169), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the color used to fill the parts of the line.
		/// </summary>
		public IImGearRGBQuad Color
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.RgbQuadFromXml(this.arrow.Line.Color);
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				ImGearARTXMLrgb xmlvalue = ArtPageConverter.XmlRgbFromQuad(value);
				if (this.arrow.Line.Color != xmlvalue)
				{
					IImGearRGBQuad oldValue = this.Color;
					this.arrow.Line.Color = xmlvalue;
					OnPropertyChanged(StringTable.GetString(186), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the line.
		/// </summary>
		public int Width
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.Line.Width;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.Line.Width != value)
				{
					int oldValue = this.Width;
					this.arrow.Line.Width = value;
					OnPropertyChanged(StringTable.GetString(197), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the line style.
		/// </summary>
		public ImGearARTPenStyle Style
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTPenStyle)this.arrow.Line.Style;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.Line.Style != (int)value)
				{
					ImGearARTPenStyle oldValue = this.Style;
					this.arrow.Line.Style = (int)value;
					OnPropertyChanged(StringTable.GetString(208), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the fill color of the line head.
		/// </summary>
		public IImGearRGBQuad HeadFillColor
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.RgbQuadFromXml(this.arrow.FillColor);
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				ImGearARTXMLrgb xmlvalue = ArtPageConverter.XmlRgbFromQuad(value);
				// The new value is compared against the current head fill colour, as Color compares
				// against the line colour.
				if (this.arrow.FillColor != xmlvalue)
				{
					IImGearRGBQuad oldValue = this.HeadFillColor;
					this.arrow.FillColor = xmlvalue;
					OnPropertyChanged(StringTable.GetString(6044), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the opacity of the line.
		/// </summary>
		public int Opacity
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.Opacity;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.Opacity != value)
				{
					int oldValue = this.Opacity;
					this.arrow.Opacity = value;
					// The value is passed to the color matrix in Draw as Opacity / 255, so the
					// expected range is 0 to 255. For example, 128 gives an alpha of about 0.5.
					OnPropertyChanged(StringTable.GetString(219), oldValue, value);				}
			}
		}

		/// <summary>
		/// Gets or sets the type of the head associated with the start point of the line.
		/// </summary>
		public ImGearARTLineHeadType StartHeadType
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTLineHeadType)this.arrow.StartHead.Type;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.StartHead.Type != (byte)value)
				{
					ImGearARTLineHeadType oldValue = this.StartHeadType;
					this.arrow.StartHead.Type = (byte)value;
					OnPropertyChanged(StringTable.GetString(6071), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the angle, in degrees, between the line and the first pair of angle head lines
		/// associated with the start point of the line.
		/// </summary>
		public int StartHeadAngle
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.StartHead.Angle;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.StartHead.Angle != value)
				{
					int oldValue = this.StartHeadAngle;
					this.arrow.StartHead.Angle = value;
					OnPropertyChanged(StringTable.GetString(6098), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the length of the head associated with the start point of the line.
		/// </summary>
		public int StartHeadLength
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.StartHead.Length;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.StartHead.Length != value)
				{
					int oldValue = this.StartHeadLength;
					this.arrow.StartHead.Length = value;
					OnPropertyChanged(StringTable.GetString(6127), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the type of the head associated with the end point of the line.
		/// </summary>
		public ImGearARTLineHeadType EndHeadType
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTLineHeadType)this.arrow.EndHead.Type;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.EndHead.Type != (byte)value)
				{
					ImGearARTLineHeadType oldValue = this.EndHeadType;
					this.arrow.EndHead.Type = (byte)value;
					OnPropertyChanged(StringTable.GetString(6158), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the angle, in degrees, between the line and the first pair of angle head lines
		/// associated with the end point of the line.
		/// </summary>
		public int EndHeadAngle
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.EndHead.Angle;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.EndHead.Angle != value)
				{
					int oldValue = this.EndHeadAngle;
					this.arrow.EndHead.Angle = value;
					OnPropertyChanged(StringTable.GetString(6181), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the length of the head associated with the end point of the line.
		/// </summary>
		public int EndHeadLength
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return this.arrow.EndHead.Length;
			}
	
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (this.arrow.EndHead.Length != value)
				{
					int oldValue = this.EndHeadLength;
					this.arrow.EndHead.Length = value;
					OnPropertyChanged(StringTable.GetString(6206), oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the cap style used for the mark.
		/// </summary>
		public ImGearARTCapStyle CapStyle 
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTCapStyle)this.arrow.CapStyle;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				int intValue = (int)value;
				if (this.arrow.CapStyle != intValue)
				{
					ImGearARTCapStyle oldValue = this.CapStyle;
					this.arrow.CapStyle = intValue;
					OnPropertyChanged(StringTable.GetString(529), oldValue, value);
				}
			}
		}

        #region Internal Methods
		/// <summary>
		/// Writes this line into the saved annotation format. Points are stored relative to the
		/// top-left corner of the bounds, which reverses the offset applied by the MarkData
		/// constructor.
		/// </summary>
		internal override void SaveData(MarkData transform)
		{
			transform.Bounds = ArtPageConverter.RectangleFromXml(this.arrow.Bounds);
			transform.Color = new ImGearRGBQuad(this.Color);
			transform.Width = this.Width;
			transform.Style = (int)this.Style;
			
			if (!this.IsLegacyAppearanceModeEnabled)
			{
				// Outside legacy mode only a yes/no flag is saved: 1 when the line is at all
				// transparent. An opaque line leaves whatever opacity the record already holds.
				if (this.Opacity < 255) 
					transform.Opacity = 1;
			}
			else
			{
				transform.Opacity = IsHighlighter ? 1 : 0;
			}

			switch (this.Type)
			{
				case ImGearARTMarkType.ARROW:

					StyledPolylineBlock arrow = new StyledPolylineBlock();

					// The start head is saved only for the arrow type. Plain lines store just the
					// two points.
					arrow.PointData.Points[0] = this.StartPoint;
					arrow.PointData.Points[1] = this.EndPoint;
				
					// The point is offset by the mark's own top-left corner, so a line from
					// (10,20) to (30,5) is saved as (0,15) and (20,0).
					arrow.PointData.Points[0].Offset(- this.Bounds.Left,  - this.Bounds.Top);
					arrow.PointData.Points[1].Offset(- this.Bounds.Left, -this.Bounds.Top);
				
					arrow.Mode = (int)this.StartHeadType;
					arrow.Scale = this.StartHeadAngle;
					arrow.Opacity = this.StartHeadLength;

					transform.AddValue(StringTable.GetString(565), arrow);
					break;

				case ImGearARTMarkType.LINE:
					PointList2 line = new PointList2(2);
										
					line.Points[0] = this.StartPoint;
					line.Points[1] = this.EndPoint;
					
					line.Points[0].Offset(- this.Bounds.Left,  - this.Bounds.Top);
					line.Points[1].Offset(- this.Bounds.Left, -this.Bounds.Top);
				
					transform.AddValue(StringTable.GetString(565), line);
					break;
			}
		}

		internal ImGearARTLineXML GetLineXml()
		{
			return this.arrow;
		}

		internal override object GetStorageValue()
		{
			return GetLineXml();
		}

		/// <summary>
		/// In white fill mode the mark is drawn straight onto the target at no offset. Otherwise it
		/// is drawn into a temporary bitmap cut to its render bounds, then composited with opacity
		/// or as a highlighter.
		/// </summary>
		internal override void Draw(ViewState options, Graphics g)
		{
			if (options.FillModeSetting == ViewState.FillMode.White)
			{
				PrepareAndRenderMark(options, g, new Point(0, 0));
			}
			else
			{
				// get the rendering rectangle for mark in image coordinates 
				Rectangle rect = GetLineRenderBounds(options);

				// if need, intersect it with the clip rectangle
				Point markPoint = new Point(rect.Left, rect.Top);
				// The mark is clipped only when a view handle is set. A mark that falls entirely
				// outside the clip is not drawn at all, and this also keeps the temporary bitmap
				// from being created with an empty size.
				if (options.Handle != -1)
				{
					if (options.Bounds != null)
					{
						Rectangle skeleton_rect = new Rectangle(options.Bounds.Left, options.Bounds.Top, options.Bounds.Width, options.Bounds.Height);
						if (!rect.IntersectsWith(skeleton_rect))
						{
							return;
						}
						else
						{
							rect.Intersect(skeleton_rect);
							// The drawing origin moves to the clipped corner, so points drawn into
							// the temporary bitmap stay aligned with the part that was cut out.
							markPoint = new Point(rect.Left, rect.Top);
						}
					}
				}

				using (Bitmap tmpImage = new Bitmap(rect.Width, rect.Height))
				{
					using (Graphics tmpGraphics = Graphics.FromImage(tmpImage))
					{
						// update the image attributes if needed 
						ColorMatrix matrix = new ColorMatrix();
						// A highlighter is composited at full alpha because the mask renderer
						// blends it with the background. Other lines take their alpha from
						// Opacity.
						if (this.IsHighlighter)
							matrix.Matrix33 = 1.0f;
						else
							matrix.Matrix33 = (float)this.Opacity / 255.0f;

						ImageAttributes attributes = new ImageAttributes();
						attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

						PrepareAndRenderMark(options, tmpGraphics, markPoint);

						if (this.IsHighlighter)
						{
							Bitmap bgImage = null;
							
							using (GdiMaskRenderer bg = new GdiMaskRenderer(options.Handler, new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height), options.DisplayBackground))
							{
								bgImage = bg.ApplyMask(tmpImage);
							}
							
							// ApplyMask returns a new bitmap, and this method disposes of it once
							// it has been drawn.
							using (bgImage)
							{
								g.DrawImage(bgImage, rect, 0, 0, rect.Width, rect.Height, GraphicsUnit.Pixel, attributes);
							}
						}
						else
						{
							g.DrawImage(tmpImage, rect, 0, 0, rect.Width, rect.Height, GraphicsUnit.Pixel, attributes);
						}
						attributes.Dispose();
					}
				}
			}
		}
		
		/// <summary>
		/// Returns device-space bounds covering both heads and the line, padded by three times the
		/// resolution-independent pen width on each side. For example, a width of 2 with head
		/// points from x=10 to x=50 gives left -6 and right 56.
		/// </summary>
		private Rectangle GetLineRenderBounds(ViewState options)
		{
			Point[] startHead = ImGearARTLine.GetHeadPoints(options.Owner, this.StartPoint, this.EndPoint, this.StartHeadAngle, this.StartHeadLength, this.StartHeadType);
			Point[] endHead = ImGearARTLine.GetHeadPoints(options.Owner, this.EndPoint, this.StartPoint, this.EndHeadAngle, this.EndHeadLength, this.EndHeadType);

			// compute the rectangle for the line parts
			Point[] points = new Point[startHead.Length + endHead.Length];
			int index = 0;
			int i;
			for (i = 0; i < startHead.Length; i++)
			{
				points[index++] = startHead[i];
			}
			for (i = 0; i < endHead.Length; i++)
			{
				points[index++] = endHead[i];
			}
			
			int left = points[0].X;
			int top = points[0].Y;
			int right = left;
			int bottom = top;
			
			for (i = 1; i < points.Length; i++)
			{
				left = System.Math.Min(left, points[i].X);
				top = System.Math.Min(top, points[i].Y);
				right = System.Math.Max(right, points[i].X);
				bottom = System.Math.Max(bottom, points[i].Y);
			}
			
			// compute rectangle values for the line
			int width = options.Owner.ToPixelLength(this.Width);

			left -= 3 * width;
			top -= 3 * width;
			right += 3 * width;
			bottom += 3 * width;

			// The plus one makes the rectangle include both edge pixels, so a single point still
			// gives a 1 by 1 area.
			return new Rectangle(left, top, right - left + 1, bottom - top + 1);
		}

		/// <summary>
		/// Returns device points around one head. Box-shaped heads return four corners, and angled
		/// heads return the two wing tips with the tip point between them. The caller only uses
		/// these to take a bounding box.
		/// </summary>
		internal static Point[] GetHeadPoints(ViewTransform markRenderInfo, ImGearPoint startPoint, ImGearPoint endPoint, int startHeadAngle, int startHeadLength, ImGearARTLineHeadType StartHeadType)
		{
			ImGearPoint[] points = new ImGearPoint[2];
			points[0] = startPoint;
			points[1] = endPoint;

			ImGearPoint[] pointsStartAngle = ImGearARTLine.GetArrowPoints(points, (double)(startHeadAngle * System.Math.PI) / 180, 0, startHeadLength);
			ImGearPoint[] pointsEndAngle;
			switch (StartHeadType)
			{
				case ImGearARTLineHeadType.SLASH:
					pointsEndAngle = ImGearARTLine.GetArrowPoints(points, (double)((startHeadAngle + 180) * System.Math.PI) / 180, 0, startHeadLength);
					break;

				case ImGearARTLineHeadType.SQUARE:
				case ImGearARTLineHeadType.CIRCLE:
				case ImGearARTLineHeadType.DIAMOND:
					int width = markRenderInfo.ToPixelLength(startHeadLength);
					int radius = width;
					Point pt = markRenderInfo.ToScreenPoint(startPoint);

					if (StartHeadType == ImGearARTLineHeadType.DIAMOND)
					{
						// A diamond's corners lie at the head length divided by √2 from its
						// centre, which matches how DrawHead builds the diamond. For example, a
						// length of 10 gives a reach of 7.
						radius = (int)System.Math.Round((double)width / System.Math.Sqrt(2));
					}
					else
					{
						radius = width / 2;
					}

					Rectangle r = new Rectangle();
					r.X = pt.X - radius;
					r.Y = pt.Y - radius;
					r.Width = 2 * radius;
					r.Height = 2 * radius;

					Point[] result = new Point[4];

					result[0] = new Point(r.X, r.Y);
					result[1] = new Point(r.X, r.Bottom);
					result[2] = new Point(r.Right, r.Bottom);
					result[3] = new Point(r.Right, r.Top);

					return result;

				default:
					pointsEndAngle = ImGearARTLine.GetArrowPoints(points, -(double)(startHeadAngle * System.Math.PI) / 180, 0, startHeadLength);
					break;
			}

			Point[] pt1 = new Point[3];

			pt1[0] = markRenderInfo.ToScreenPoint(pointsStartAngle[0]);
			pt1[1] = markRenderInfo.ToScreenPoint(startPoint);
			pt1[2] = markRenderInfo.ToScreenPoint(pointsEndAngle[0]);
			
			return pt1;
		}

		private void PrepareAndRenderMark(ViewState options, Graphics g, Point markPoint)
		{
			ImGearPoint sp = this.StartPoint;
			ImGearPoint ep = this.EndPoint;
			float width = (float)options.Owner.ToPixelLength(this.Width);

			Color c = options.ResolveColor(255, (int)this.Color.Red, (int)this.Color.Green, (int)this.Color.Blue);
			Pen p2 = new Pen(c, width);
			ImGearARTBorder.ApplyDashStyle(p2, this.Style);
			
			switch (this.CapStyle)
			{
				case ImGearARTCapStyle.Flat:
					p2.StartCap = LineCap.Flat;
					p2.EndCap = LineCap.Flat;
					p2.LineJoin = LineJoin.Miter;     
					p2.DashCap = DashCap.Flat;     
					break;
				case ImGearARTCapStyle.Round:
					p2.StartCap = LineCap.Round;
					p2.EndCap = LineCap.Round;
					p2.LineJoin = LineJoin.Round;     
					p2.DashCap = DashCap.Round;     
					break;
			}
		
			System.Drawing.Color fillColor = System.Drawing.Color.Black;
			Brush brush = null;
			if (this.HeadFillColor != null)
			{
				fillColor = options.ResolveColor(255, (int)this.HeadFillColor.Red, (int)this.HeadFillColor.Green, (int)this.HeadFillColor.Blue);

				brush = new System.Drawing.SolidBrush(fillColor);
			}

			// draw line head
			if (this.arrow.StartHead != null)
			{
				ImGearARTLine.DrawHead(ref sp, ep, this.StartHeadAngle, this.StartHeadLength, this.StartHeadType, g, p2, c, brush, options, markPoint);					
			}

			if (this.arrow.EndHead != null)
			{
				ImGearARTLine.DrawHead(ref ep, sp, this.EndHeadAngle, this.EndHeadLength, this.EndHeadType, g, p2, c, brush, options, markPoint);					
			}

			//draw 2 points of line
			Point pt1 = ImGearARTLine.ConvertPoint(options.Owner, markPoint, sp);
			Point pt2 = ImGearARTLine.ConvertPoint(options.Owner, markPoint, ep);

			g.DrawLine(p2, pt1.X, pt1.Y, pt2.X, pt2.Y);
			p2.Dispose();
			if (brush != null)
				brush.Dispose();
			
		}

		/// <summary>
		/// Draws one head at startpt, pointing back along the line toward endpt. For solid, open
		/// and pointer-solid heads, startpt is moved back along the line so that the shaft stops at
		/// the head instead of poking through its tip.
		/// </summary>
		internal static void DrawHead(ref ImGearPoint startpt, ImGearPoint endpt, int angle, int length, ImGearARTLineHeadType headType, Graphics g, Pen border, Color borderColor, Brush fillBrush, ViewState options, Point markPoint)
		{
			ImGearPoint[] points = new ImGearPoint[2];
			points[0] = startpt;
			points[1] = endpt;
			
			ImGearPoint[] pointsStartAngle = ImGearARTLine.GetArrowPoints(points, (double)(angle * System.Math.PI) / 180, 0, length);
			ImGearPoint[] pointsEndAngle = ImGearARTLine.GetArrowPoints(points, -(double)(angle * System.Math.PI) / 180, 0, length);

			Point[] tmparray = new Point[3];
			ImGearPoint[] newpoints_clockwise;
			ImGearPoint[] newpoints_counter_c;
			int width;
			Rectangle r;
			Point[] pts;

			switch (headType)
			{
				case ImGearARTLineHeadType.POINTER:
					//------------------
					//  \            /
					//   \          /
					//    \________/
					//    1    2    3
					//	  endpoint
					tmparray[0] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsStartAngle[0]);
					tmparray[1] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, startpt);
					tmparray[2] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsEndAngle[0]);
					g.DrawLines(border, tmparray);
					break;				
				case ImGearARTLineHeadType.SOLID:
					//
					//  1*******2
					//    *****
					//     ***
					//     * 
					//     3 
					//	endpoint
					newpoints_clockwise = ImGearARTLine.GetArrowPoints(points, 0, 0, length);

					tmparray[0] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsStartAngle[0]);
					tmparray[1] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, startpt);
					tmparray[2] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsEndAngle[0]);
					startpt = newpoints_clockwise[0];
					if (fillBrush != null) 
					{
						g.FillPolygon(fillBrush, tmparray);
					}
					if (border != null) 
					{
						g.DrawPolygon(border, tmparray);
					}
					break;				
				case ImGearARTLineHeadType.OPEN: 
					//
					//  1*******2
					//    *****
					//     *** 
					//      3  
					//	endpoint
					newpoints_counter_c = ImGearARTLine.GetArrowPoints(points, 0, 0, length);

					tmparray[0] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsStartAngle[0]);
					tmparray[1] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsEndAngle[0]);
					tmparray[2] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, startpt);
					// At 90 degrees or more the wings are level with the tip or behind it, so the
					// shaft is not pulled back.
					if (angle < 90)
						startpt = newpoints_counter_c[0];

					if (border != null) 
					{
						g.DrawPolygon(border, tmparray);
					}
					break;				
				case ImGearARTLineHeadType.POINTER_SOLID:
					//---------
					// \ 1* 2/ 
					//  \ * /	
					//   \*/
					//  4 3	
					//endpoint
					newpoints_counter_c = ImGearARTLine.GetArrowPoints(points, 0, 0, length / 2);
					tmparray = new Point[4];
					tmparray[0] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsStartAngle[0]);
					tmparray[1] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, newpoints_counter_c[0]);
					tmparray[2] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, pointsEndAngle[0]);
					tmparray[3] = ImGearARTLine.ConvertPoint(options.Owner, markPoint, startpt);
					startpt = newpoints_counter_c[0];

					if (fillBrush != null)
					{
						g.FillPolygon(fillBrush, tmparray);
					}
					if (border != null) 
					{
						g.DrawPolygon(border, tmparray);
					}
					break;				
				case ImGearARTLineHeadType.SLASH:
					//
					//  /*\
					// / * \
					//   * 
					//   3
					//  endpoint
					width = options.Owner.ToPixelLength(length);

					// The slash is worked out in device pixels, so its length uses the
					// device-scaled width rather than the image-space length.
					Point start1 = ImGearARTLine.ConvertPoint(options.Owner, markPoint, points[0]);
					Point end1 = ImGearARTLine.ConvertPoint(options.Owner, markPoint, points[1]);
					Point base2 = ImGearARTLine.ConvertPoint(options.Owner, markPoint, startpt);
					
					points[0] = new ImGearPoint(start1.X, start1.Y);
					points[1] = new ImGearPoint(end1.X, end1.Y);
				
					pointsStartAngle = ImGearARTLine.GetArrowPoints(points, (double)(angle * System.Math.PI) / 180, 0, width);
					pointsEndAngle = ImGearARTLine.GetArrowPoints(points, -(double)(angle * System.Math.PI) / 180, 0, width);
													
					// This mirrors the wing tip through the base point with a factor of 1.5, and
					// the next step halves the first wing. The slash therefore crosses the line,
					// offset from the base point.
					pointsEndAngle[0].X = (3 * base2.X - pointsStartAngle[0].X) / 2;
					pointsEndAngle[0].Y = (3 * base2.Y - pointsStartAngle[0].Y) / 2;
					
					pointsStartAngle[0].X = (pointsStartAngle[0].X + base2.X) / 2;
					pointsStartAngle[0].Y = (pointsStartAngle[0].Y + base2.Y) / 2;
					
					tmparray = new Point[2];
					tmparray[0].X = pointsStartAngle[0].X;
					tmparray[0].Y = pointsStartAngle[0].Y;
					tmparray[1].X = pointsEndAngle[0].X;
					tmparray[1].Y = pointsEndAngle[0].Y;
					g.DrawLines(border, tmparray);			
					break;				
				case ImGearARTLineHeadType.SQUARE:
				case ImGearARTLineHeadType.CIRCLE:
					width = options.Owner.ToPixelLength(length);
					Point pt = ImGearARTLine.ConvertPoint(options.Owner, markPoint, startpt);
					r = new Rectangle();
					r.X = pt.X - width / 2;
					r.Y = pt.Y - width / 2;
					r.Width = width;
					r.Height = width;
					if (headType == ImGearARTLineHeadType.CIRCLE) 
						g.DrawEllipse(border, r);
					else if (headType == ImGearARTLineHeadType.SQUARE) 
						g.DrawRectangle(border, r);
					break;				
				case ImGearARTLineHeadType.DIAMOND:
					pt = ImGearARTLine.ConvertPoint(options.Owner, markPoint, startpt);
					Point base3 = new Point(pt.X, pt.Y);
					
					width = options.Owner.ToPixelLength(length);
					width = (int)System.Math.Round((double)width / System.Math.Sqrt(2));

					pts = new Point[4];
					pts[0] = new Point(base3.X - width, base3.Y);
					pts[1] = new Point(base3.X, base3.Y + width);
					pts[2] = new Point(base3.X + width, base3.Y);
					pts[3] = new Point(base3.X, base3.Y - width);

					g.DrawPolygon(border, pts);					
					break;			
				default:
					break;
			}
					
		}

		/// <summary>
		/// Converts an image point to device space and makes it relative to markPoint, which is the
		/// origin of the temporary bitmap.
		/// </summary>
		private static Point ConvertPoint(ViewTransform skel, Point pt_offset, ImGearPoint point)
		{
			Point result = skel.ToScreenPoint(point);
			result.X = result.X - pt_offset.X;
			result.Y = result.Y - pt_offset.Y;
			return result;
		}

		internal override void Draw(MarkVisitor visitor, MarkBase mark, UnitConverter converter)
		{
			if (visitor != null)
				visitor.Visit(this, mark, converter);
		}

		// this static method calculates for any point c the two others used to draw the arrow and line heads
		// the array is point[0],point[1]
		// c is the point on the middle of the segment ab where a and b are point[0] and point[1] 
		internal static ImGearPoint[] GetArrowPoints(ImGearPoint[] polypoints, double angle, int point, int height)
		{
			ImGearPoint[] pointOut = new ImGearPoint[2];			
						
			double angle_base, angle_to_orig,vert,horiz;

			vert = polypoints[1].Y - polypoints[0].Y;
			horiz = polypoints[1].X - polypoints[0].X;
						
			int transXY_x = (int)polypoints[point].X;
			int transXY_y = (int)polypoints[point].Y;
			
			// A zero-length line has no direction, so both outputs collapse onto the base point
			// and Atan2 is never given (0,0).
			if(horiz == 0.0 && vert == 0.0)
			{
				pointOut[0].X = pointOut[1].X = transXY_x;
				pointOut[0].Y = pointOut[1].Y = transXY_y;
			}
			else
			{		
				angle_base = System.Math.Atan2(vert,horiz);
							

				angle_to_orig = angle_base + angle ;
				
				double cosa,sina;
			
				cosa = System.Math.Cos(angle_to_orig);
	
				sina = System.Math.Sin(angle_to_orig);
		
				// Adding 0.5 before the int cast rounds toward positive infinity for positive
				// values only. Negative values are truncated toward zero instead.
				pointOut[0].X  =  transXY_x + (int)(height*cosa+0.5);
				pointOut[0].Y = transXY_y + (int)(height*sina+0.5);

				pointOut[1].X  =  transXY_x - (int)(height*cosa +0.5);
				pointOut[1].Y =  transXY_y - (int)(height*sina+0.5);
			}		
			
			return pointOut;
		}

		internal override void InitializeType(ImGearARTMarkType markType)
		{
			this.arrow.Mark.Type = (int)markType;
		}

		internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint point, MarkBase mark, UnitConverter converter, bool doCheckInside)
		{
			if (ImGearARTPage.Defaults != null)
				return ImGearARTPage.Defaults.HitTest(this, point, mark, converter, doCheckInside);
			else
				return ImGearARTMarkHitTest.OUTSIDE;
		}
        #endregion

		/// <summary>
		/// Moves the mark object.
		/// </summary>
		public override void Move(int offsetX, int offsetY)
		{
			this.CheckAccess(ImGearARTAccessRights.Move);

			// Both the stored bounds and every point are shifted, so the two stay in line without
			// calling Refresh.
			this.arrow.Bounds.X += offsetX;
			this.arrow.Bounds.Y += offsetY;

			foreach (ImGearARTXMLpoint p in this.arrow.Points)
			{
				p.X += offsetX;
				p.Y += offsetY;
			}

			// Notifications are raised only for a real move. The end-point setters are bypassed
			// here, so the change names are raised explicitly.
			if (offsetX != 0 || offsetY != 0)
			{
				OnPropertyChanged(StringTable.GetString(129)); 
				OnPropertyChanged(StringTable.GetString(169)); 
				OnMarkMoved(offsetX, offsetY);
			}
		}

		/// <summary>
		/// Rotates the mark object.
		/// </summary>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
		{
			bool done = CanUndo();

			this.StartPoint = ImGearARTMark.RotatePoint(center, ArtPageConverter.PointFromXml(this.arrow.Points[0]), rotationAngle);
			this.EndPoint = ImGearARTMark.RotatePoint(center, ArtPageConverter.PointFromXml(this.arrow.Points[1]), rotationAngle);

			bool cont = CanRedo();

			OnMarkRotated(center, rotationAngle);
		}

		/// <summary>
		/// Flips the mark object.
		/// </summary>
		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
		{
			bool done = CanUndo();

			this.StartPoint = ImGearARTMark.FlipPoint(center, ArtPageConverter.PointFromXml(this.arrow.Points[0]), flipMode);
			this.EndPoint = ImGearARTMark.FlipPoint(center, ArtPageConverter.PointFromXml(this.arrow.Points[1]), flipMode);

			bool cont = CanRedo();

			OnMarkFlipped(center, flipMode);
		}

		/// <summary>
		/// Scales the object.
		/// </summary>
		public override void Scale(double scaleX, double scaleY)
		{	
			// Grouping puts the point, head and width changes into one history step. The group is
			// ended only if it was started here.
			bool done = TryBeginGroupingHistory();

			this.StartPoint = ImGearARTMark.ScalePoint(ArtPageConverter.PointFromXml(this.arrow.Points[0]), scaleX, scaleY);
			this.EndPoint = ImGearARTMark.ScalePoint(ArtPageConverter.PointFromXml(this.arrow.Points[1]), scaleX, scaleY);
			
			if(this.arrow.StartHead != null)
				this.StartHeadLength = ImGearARTMark.ScaleSizeCeiling(this.arrow.StartHead.Length, scaleX, scaleY);
			
			if(this.arrow.EndHead != null)
				this.EndHeadLength = ImGearARTMark.ScaleSizeCeiling(this.arrow.EndHead.Length, scaleX, scaleY);

			if (this.arrow.Line != null)
				this.Width = ImGearARTMark.ScaleSizeCeiling(this.arrow.Line.Width, scaleX, scaleY);
			
			if (done) 
				TryEndGroupingHistory();

			OnMarkScaled(scaleX, scaleY);
		}

		/// <summary>
		/// Gets the rectangle in image coordinates that defines the bounds of the region touched
		/// by this object during rendering.
		/// </summary>
		/// <param name="pageDisplay">An interface that provides access to display-specific properties of the page.</param>
		/// <returns>The bounding rectangle in image coordinates.</returns>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
		{
			AnnotationGeometry hitTest = new AnnotationGeometry(pageDisplay);

			// The bounds come from the shared geometry helper, using caps at both ends, both heads
			// and a selection outline of 4. Draw uses its own padded rectangle instead.
			hitTest.AddLineCap(this.StartPoint, this.EndPoint, this.Width, this.CapStyle);
			hitTest.AddLineCap(this.EndPoint, this.StartPoint, this.Width, this.CapStyle);
			ImGearARTJoinStyle joinStyle = this.CapStyle == ImGearARTCapStyle.Round ? ImGearARTJoinStyle.Round : ImGearARTJoinStyle.Miter;

			if (this.arrow.StartHead != null)
			{
				hitTest.AddLineHead(this.StartPoint, this.EndPoint, this.StartHeadType, this.StartHeadLength, this.StartHeadAngle, this.Width, this.CapStyle, joinStyle);
			}

			if (this.arrow.EndHead != null)
			{
				hitTest.AddLineHead(this.EndPoint, this.StartPoint, this.EndHeadType, this.EndHeadLength, this.EndHeadAngle, this.Width, this.CapStyle, joinStyle);
			}

			hitTest.AddSelectionOutline(this.SelectionType, this.SelectionPoints, 4, this.Bounds, 4);

			return hitTest.GetBounds();
		}

		internal override void Refresh()
		{
			// The stored bounds are rebuilt from the current end points before saving. Code that
			// persists the mark should call this first.
			if (this.arrow != null)
				this.arrow.Bounds = ArtPageConverter.XmlRectFromRectangle(this.Bounds);

			if (this.arrow != null && this.arrow.Mark != null)
			{
				this.arrow.Mark.UserData = SerializeUserData();
				SaveAttributes(this.arrow.Mark);
			}
		}

		internal override void Attach(LoadEventsHolder events)
		{
			// Stale user data is cleared first, so a mark with no stored user data loads with
			// none.
			this.userDataValue = null;
			if (this.arrow != null && this.arrow.Mark != null)
			{
				if (this.arrow.Mark.UserData != null)
				{
					if (this.arrow.Mark.UserData.Length > 0)
					{
						SetUserDataText(this.arrow.Mark.UserData);
					}
				}
				LoadAttributes(this.arrow.Mark);
			}
		}
	}
}
