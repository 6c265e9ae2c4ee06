using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART.XML;
using AnnotationConversion;

namespace ImageGear.ART
{
	/// <summary>
	/// <para>
	/// The <see cref="ImGearARTHotSpot"/> class produces a highlighted 
	/// area on the image. <see cref="ImGearARTHotSpot"/> is usually 
	/// transparent, but displays a highlighted rectangular area based 
	/// on the positions given.
	/// </para>
	/// <para>
	/// Specifcally, <see cref="ImGearARTHotSpot"/> is used to  highlight 
	/// an area on an image by specifying both the outline of the rectangle 
	/// and an interior color to fill the rectangle.
	/// </para>
	/// <para>
	/// <img src="ImageGear.ART.NET.ImGearARTHotSpot.bmp"/>
	/// </para>
	/// </summary>
	public class ImGearARTHotSpot : ImGearARTMark
	{
		/// <summary>
		/// Each constructor except the one taking an existing XML object writes into this fresh
		/// instance.
		/// </summary>
		private ImGearARTHotSpotXML xmlClass = ArtPageConverter.CreateXmlHotSpot();
		
		internal ImGearARTHotSpot(ImGearARTHotSpotXML xml) : base(ImGearARTMarkType.HOTSPOT)
		{
			this.xmlClass = xml;
		}

		internal ImGearARTHotSpot(MarkData newMark) : 
			base(ImGearARTMarkType.HOTSPOT)
		{
			xmlClass.Bounds = ArtPageConverter.XmlRectFromRectangle(newMark.Bounds);
			this.FillColor = newMark.Color;

			// The stored opacity is treated as a flag: any nonzero value becomes the fixed
			// highlighter opacity.
			if( newMark.Opacity != 0 )
				this.Opacity = MarkData.HighlighterOpacity;
		}

		/// <summary>
		/// <para>
		/// Constructs a new <see cref="ImGearARTHotSpot"/> based on the rect and fillColor 
		/// specified.
		/// </para>
		/// </summary>
		/// <param name="rect">Specifies the inital Bounds of the <see cref="ImGearARTHotSpot"/>.</param>
		/// <param name="fillColor">Specifies the FillColor of the <see cref="ImGearARTHotSpot"/>.</param>
		public ImGearARTHotSpot(IImGearRectangle rect, IImGearRGBQuad fillColor ) : 
			base(ImGearARTMarkType.HOTSPOT)
		{
			xmlClass.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
			xmlClass.FillColor = ArtPageConverter.XmlRgbFromQuad(fillColor);
		}

		/// <summary>
		/// <para>
		/// Constructs a new <see cref="ImGearARTHotSpot"/> based on the rect, fillColor 
		/// and opacity specified.
		/// </para>
		/// </summary>
		/// <param name="rect">Specifies the inital Bounds of the <see cref="ImGearARTHotSpot"/>.</param>
		/// <param name="fillColor">Specifies the FillColor of the <see cref="ImGearARTHotSpot"/>.</param>
		/// <param name="opacity">Specifies the opacity of the <see cref="ImGearARTHotSpot"/>.</param>
		public ImGearARTHotSpot(IImGearRectangle rect, IImGearRGBQuad fillColor, int opacity) : 
			base(ImGearARTMarkType.HOTSPOT)
		{
			xmlClass.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
			xmlClass.FillColor = ArtPageConverter.XmlRgbFromQuad(fillColor);
			xmlClass.Opacity = opacity;
		}

		/// <summary>
		/// <para>For more details, see 
		/// <see cref="ImGearARTMark.SelectionType"/>.</para>
		/// </summary>
		public override ImGearARTSelectionType SelectionType
		{
			get
			{
				CheckAccess( ImGearARTAccessRights.View );
				return ImGearARTSelectionType.Rectangle;
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the x coordinate of the upper left corner of the 
		/// <see cref="ImGearARTHotSpot"/> .
		/// </para>
		/// </summary>
		public int X
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlClass.Bounds.X;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if( xmlClass.Bounds.X != value )
				{
					// Read before the write so the change event reports the previous value.
					int old = X;

					xmlClass.Bounds.X = value;
                    OnPropertyChanged(StringTable.GetString(611), old, value);
				}
			}
		}
		/// <summary>
		/// <para>
		/// Gets or sets the y coordinate of the upper left corner of the 
		/// <see cref="ImGearARTHotSpot"/>.
		/// </para>
		/// </summary>
		public int Y 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlClass.Bounds.Y;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if( xmlClass.Bounds.Y != value )
				{
					int old = Y;

					xmlClass.Bounds.Y = value;
                    OnPropertyChanged(StringTable.GetString(614), old, value);
				}
			}
		}
		/// <summary>
		/// <para>
		/// Gets or sets the width of the <see cref="ImGearARTHotSpot"/>.
		/// </para>
		/// </summary>
		public int Width 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlClass.Bounds.Width;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				if( xmlClass.Bounds.Width != value )
				{
					int old = Width;

					xmlClass.Bounds.Width = value;
                    OnPropertyChanged(StringTable.GetString(197), old, value);
				}
			}
		}
		/// <summary>
		/// <para>
		/// Gets or sets the height of the <see cref="ImGearARTHotSpot"/>.
		/// </para>
		/// </summary>
		public int Height 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlClass.Bounds.Height;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				// Equal values raise no event; the same rule holds for the other setters.
				if( 
					(xmlClass.Bounds.Height != value))
				{
					int old = Height;

					xmlClass.Bounds.Height = value;
                    OnPropertyChanged(StringTable.GetString(617), old, value);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the Visibility of the <see cref="ImGearARTHotSpot"/>.
		/// </para>
		/// </summary>
		public override bool Visible
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlClass.Mark.Visible;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (xmlClass.Mark.Visible != value)
				{
					bool old = Visible;

					xmlClass.Mark.Visible = value;

                    OnPropertyChanged(StringTable.GetString(114), old, value);
				}
			}
		}

		/// <summary>
		/// <para>For more details, see 
		/// <see cref="ImGearARTMark.Type"/>.</para>
		/// </summary>
		public override ImGearARTMarkType Type
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTMarkType) xmlClass.Mark.Type;
			}
		}

		/// <summary>
		/// <para>For more details, see 
		/// <see cref="ImGearARTMark.Bounds"/>.</para>
		/// </summary>
		public override ImGearRectangle Bounds
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return new ImGearRectangle( X, Y, Width, Height ); 
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the fill color of the hot spot as an 
		/// <see cref="ImGearRGBQuad"/>.
		/// </para>
		/// </summary>
		public IImGearRGBQuad FillColor 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.RgbQuadFromXml( xmlClass.FillColor );
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);

				ImGearARTXMLrgb xmlColor = ArtPageConverter.XmlRgbFromQuad( value );

				// This compares object references, and the converter builds a new XML color here,
				// so the event likely fires on every set, even when the color is unchanged.
				if( (object)(xmlClass.FillColor) != (object)xmlColor )
				{
					IImGearRGBQuad old = FillColor;

					xmlClass.FillColor = xmlColor;

                    OnPropertyChanged(StringTable.GetString(707), old, value);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the opacity of this <see cref="ImGearARTHotSpot"/>,
		/// where 0 is completely transparent and 255 is completely opaque.
		/// </para>
		/// </summary>
		public int Opacity
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				return xmlClass.Opacity;
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (xmlClass.Opacity != value)
				{
					int old = Opacity;

					xmlClass.Opacity = value;

                    OnPropertyChanged(StringTable.GetString(219), old, value);
				}
			}
		}

		internal override void SaveData(MarkData legacyMark)
		{
			// The legacy format keeps only bounds, color and a flag for translucency.
			legacyMark.Bounds = ArtPageConverter.RectangleFromXml( xmlClass.Bounds );
			
			if( FillColor != null )
				legacyMark.Color = new ImGearRGBQuad(FillColor);

			// Any opacity below 255 is saved as flag 1, so the exact level is lost; loading turns
			// it back into the highlighter opacity.
			if( Opacity < 255 )
				legacyMark.Opacity = 1;
		}

		/// <summary>
		/// Gets the underlying XML data type for this mark.
		/// </summary>
		/// <returns>The underlying XML data type.</returns>
		internal ImGearARTHotSpotXML GetXmlHotSpot()
		{
			return xmlClass;
		}
		internal override object GetStorageValue()
		{ 
			return GetXmlHotSpot();
		}

		// Draws the mark 
		internal override void Draw(ViewState args, Graphics graphics)
		{
			ImGearRectangle boundingRect = new ImGearRectangle( this.Bounds );
			System.Drawing.Rectangle rect = args.Owner.ToScreenRectangle( boundingRect );

			if( FillColor != null )
			{	
				// The color is resolved with the stored opacity, then drawn as a 20 percent hatch
				// over a transparent background, so the image stays visible beneath.
				Color brushColor = args.ResolveColor( this.xmlClass.Opacity , FillColor.Red, FillColor.Green, FillColor.Blue );
				HatchBrush brush = new HatchBrush(HatchStyle.Percent20, brushColor, Color.Transparent);
				graphics.FillRectangle( brush, rect );
			}
		}

		internal override void InitializeType (ImGearARTMarkType type)
		{
			xmlClass.Mark.Type = (int) type;
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Move"/>.
		/// </para>
		/// </summary>
		public override void Move(int offsetX, int offsetY)
		{
			CheckAccess(ImGearARTAccessRights.Move);
			// The coordinate writes between CanUndo and CanRedo are recorded as one undoable step.
			// Each setter still raises its own change event.
			CanUndo();

			X += offsetX;
			Y += offsetY;

			CanRedo();
			OnMarkMoved(offsetX, offsetY);
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Rotate"/>.
		/// </para>
		/// </summary>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
		{
			ImGearRectangle newRect = ArtPageConverter.RectangleFromXml(xmlClass.Bounds);
			newRect = RotateRectangle(center, newRect, rotationAngle);
			
			bool bUndo = CanUndo();

			// The four setters run in order, so listeners can see an intermediate state, such as a
			// new position with the old size.
			X = newRect.Left;
			Y = newRect.Top;
			Width = newRect.Width;
			Height = newRect.Height;

			bool bNotify = CanRedo();
			OnMarkRotated(center, rotationAngle);
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Flip"/>.
		/// </para>
		/// </summary>
		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
		{
			ImGearRectangle newRect = ArtPageConverter.RectangleFromXml(xmlClass.Bounds);
			newRect = FlipRectangle(center, newRect, flipMode);

			CanUndo();

			X = newRect.Left;
			Y = newRect.Top;
			Width = newRect.Width;
			Height = newRect.Height;

			CanRedo();
			OnMarkFlipped(center, flipMode);
		}

		/// <summary>
		/// <para>
		/// For more details, see <see cref="ImGearARTMark.Scale"/>.
		/// </para>
		/// </summary>
		public override void Scale(double scaleX, double scaleY)
		{
			// Grouping is ended only if this call began it, so a scale nested inside an outer
			// group does not close that group.
			bool bUndo = TryBeginGroupingHistory();
			
			ImGearRectangle scaledRect = ArtPageConverter.RectangleFromXml(xmlClass.Bounds);
			scaledRect = ScaleRectangle(scaledRect, scaleX, scaleY);

			X	   = scaledRect.Left;
			Y	   = scaledRect.Top;
			Width  = scaledRect.Width;
			Height = scaledRect.Height;

			if( bUndo )
				TryEndGroupingHistory();
			OnMarkScaled(scaleX, scaleY);
		}
		
		/// <summary>
		/// Gets the minimum rectangle that encompasses this mark when rendered. This rectangle is useful
		/// for canceling parts of the display behind this mark when the mark is moved or changed.
		/// </summary>
		/// <param name="pageDisplay">The display that would be used to perform the rendering.</param>
		/// <returns>The bounding rectangle of the rendered mark.</returns>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
		{
			AnnotationGeometry pv = new AnnotationGeometry(pageDisplay);

			pv.AddPoint(new ImGearPoint(X, Y));
			pv.AddPoint(new ImGearPoint(X + Width, Y + Height));
			// Pads the outline by 4 so the selection handles fall inside the area that gets
			// repainted.
			pv.AddSelectionOutline(this.SelectionType, this.SelectionPoints, 4, this.Bounds, 4);

			return pv.GetBounds();
		}

		/// <summary>
		/// Pre-set UserData so that we don't waste time trying to serialize a new object when the page gets saved.
		/// </summary>
		internal override void Refresh()
		{
			// Stores the user data text ahead of time so that saving the page does not serialize
			// it again.
			if (xmlClass != null)
				if (xmlClass.Mark != null)
				{
					xmlClass.Mark.UserData = SerializeUserData();
					SaveAttributes(xmlClass.Mark);
				}
		}

		internal override void Attach(LoadEventsHolder holder)
		{
			// Clears the cached value first so that stale user data is not kept when the XML holds
			// none.
			userDataValue = null;
			if (xmlClass != null && xmlClass.Mark != null && xmlClass.Mark.UserData != null)
			{
				// Empty user data text is skipped; the attributes are loaded either way.
				if (xmlClass.Mark.UserData.Length > 0)
				{
					SetUserDataText(xmlClass.Mark.UserData);
				}
			}
			if (xmlClass != null && xmlClass.Mark != null)
				LoadAttributes(xmlClass.Mark);
		}
	}
}
