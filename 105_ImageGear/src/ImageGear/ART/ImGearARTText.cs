using System;
using System.Reflection;
using System.IO;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using ImageGear.Core;
using ImageGear.Display;
using ImageGear.ART.XML;
using AnnotationConversion;

namespace ImageGear.ART
{
	/// <summary>Represents a text ART mark.</summary>
	/// The ImGearARTText class provides properties and methods
	/// to manage and manipulate text ART mark in a page.
	public class ImGearARTText : ImGearARTMark, IImGearARTText
	{
		string m_actual_text; //the actual displayed text. set if text is a file name
		TextBox m_editor_ctrl; //the text editor control
		ImGearARTTextXML m_text = ArtPageConverter.CreateXmlText();

		internal ImGearARTText(ImGearARTTextXML obj) : base(ImGearARTMarkType.TEXT)
		{
			m_text = obj;
			if (TextType == ImGearARTTextType.FILE_NAME)
				InitActualText();
		}

		internal enum AppearanceMode
		{
			Modern,
			Legacy
		}
		internal AppearanceMode ActualMarkType { get { return m_actual_mark_type; } set { m_actual_mark_type = value; } }
		private AppearanceMode m_actual_mark_type = AppearanceMode.Modern;

		internal ImGearARTText(MarkData obj) : base(ImGearARTMarkType.TEXT)
		{
			m_text.Bounds = ArtPageConverter.XmlRectFromRectangle(obj.Bounds);				
			switch ((ImGearARTMarkType)obj.Type)
			{
			case ImGearARTMarkType.CALLOUT:
				//Transparent Callouts are actually Text objects
				TextColor = obj.TextColor;
				break;
			case ImGearARTMarkType.TYPED_TEXT:
				TextColor = obj.TextColor;
				break;
			case ImGearARTMarkType.TEXT_FROM_FILE:
				TextColor = obj.TextColor;
				break;
			case ImGearARTMarkType.TEXT_STAMP:
				TextColor = obj.TextColor;
				break;
			case ImGearARTMarkType.ATTACH_A_NOTE:
				FillColor = obj.TextColor;
				TextColor = obj.Color;
				m_text.Border = ArtPageConverter.CreateXmlLineStyled(obj.Width, obj.Style, new ImGearRGBQuad(0,0,0));
				BorderShading = true;
				if (m_text.Border.Width == 0)
					m_text.Border.Width = 1;
				m_text.Bounds.Width -= m_text.Border.Width;
				m_text.Bounds.Height -= m_text.Border.Width;
				break;
			case ImGearARTMarkType.PIN_UP_TEXT:
				TextColor = obj.TextColor;
				m_text.Pin = ArtPageConverter.CreateXmlPinAligned(0, obj.Color);
				break;
			}
			m_text.Font = ArtPageConverter.XmlFontFromLogFont(obj);
			if (obj.Opacity != 0)
				Opacity = MarkData.HighlighterOpacity;
			foreach (NamedValue astruct in obj.Values)
			{
				if (astruct.Value is ByteBlockText)						
				{
					ByteBlockText sobj = (ByteBlockText)astruct.Value;
					Text = sobj.Text;
				}
				if (astruct.Value is PointList2)						
				{
					PointList2 cobj = (PointList2)astruct.Value;
					if (cobj != null)
						m_text.Callout = ArtPageConverter.CreateXmlCalloutWithLine(0, cobj.Points[0].X, cobj.Points[0].Y, new ImGearARTBorder(obj.TextColor, obj.Width, (ImGearARTPenStyle)obj.Style));										
				}
			}
			if (TextType == ImGearARTTextType.FILE_NAME)
				InitActualText();
		}

		/// <summary>Initializes a new instance of the ImGearARTText class.</summary>
		/// <param name="rect">The ART mark bounds in page (image) coordinates.</param>
		/// <param name="text">The text.</param>
		/// <param name="textColor">The color for the text.</param>
		/// <remarks>This is a convenient constructor intended for use from C or C++ project types.
		/// <p>Use the other constructor, with more parameters (the ones which have default values), when
		/// you want more control when creating a new text ART mark.</p></remarks>
		/// <see cref="ImGearARTText(ImageGear.Core.IImGearRectangle, string, ImageGear.Core.IImGearRGBQuad, ImGearARTTextType, int, ImageGear.Core.IImGearRGBQuad, ImGearARTBorder, bool, int, string, float, ImGearARTFontStyles, ImGearARTPin, ImGearARTCallout)"/>
		public ImGearARTText(
			IImGearRectangle rect, 
			string text, 
			IImGearRGBQuad textColor) : base(ImGearARTMarkType.TEXT) 
		{
			//init
			m_text.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
			TextColor = textColor;
			Text = text;
			//init file name text
			if (TextType == ImGearARTTextType.FILE_NAME)
				InitActualText();
		}

		/// <summary>Initializes a new instance of the ImGearARTText class.</summary>
		/// <param name="rect">The ART mark bounds in page (image) coordinates.</param>
		/// <param name="text">The text.</param>
		/// <param name="textColor">The color for the text.</param>
		/// <param name="textType">The type of the text. The default is ImGearARTTextType.TEXT.</param>
		/// <param name="textOpacity">The opacity of the text.</param>
		/// <param name="fillColor">The color used to fill (where is applicable) this ART mark inside its bounds. The default is <b>null</b>.</param>
		/// <param name="border">The border that surrounds the ART mark. The default is <b>null</b>.</param>
		/// <param name="isBorderShaded">Indicates whether this ART mark should be shaded or not. Shaded means a line is drawn right under and to the right of the ART mark's rectangle border.</param>
		/// <param name="opacity">The opacity used when displaying the text mark. The default is 255 (completely opaque).</param>
		/// <param name="fontName">Name of the text font.</param>
		/// <param name="fontSize">The size of the text font.</param>
		/// <param name="fontStyle">The style of the text font.</param>
		/// <param name="pin">A Pin object specifying the type and the color of this ART text.</param>
		/// <param name="callout">A Callout object specifying the type, position, and the properties of this ART text.</param>
		/// <see cref="ImGearARTText(ImageGear.Core.IImGearRectangle, string, ImageGear.Core.IImGearRGBQuad)"/>
		public ImGearARTText(
			IImGearRectangle rect, 
			string text, 
			IImGearRGBQuad textColor,
			ImGearARTTextType textType, 
			int textOpacity,
			IImGearRGBQuad fillColor,
			ImGearARTBorder border,
			bool isBorderShaded,
			int opacity,
			string fontName,
			float fontSize,
			ImGearARTFontStyles fontStyle,
			ImGearARTPin pin,
			ImGearARTCallout callout) : base(ImGearARTMarkType.TEXT) 
		{
			//init
			m_text.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
			TextColor = textColor;
			Text = text;										
			TextType = textType;
			TextOpacity = textOpacity;
			FillColor = fillColor;
			Border = border;
			BorderShading = isBorderShaded;
			Opacity = opacity;
			FontName = fontName;
			FontSize = fontSize;
			FontStyleART = fontStyle;
			Pin = pin;
			Callout = callout;
			//init file name text
			if (TextType == ImGearARTTextType.FILE_NAME)
				InitActualText();
		}
					
		/// <summary>Gets a value that indicates the selection(s) used to select this ART mark.</summary>
		/// <value>A value that indicates whether this ART mark is selected using the outline, the anchor rectangle, or the four rubber corners.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public override ImGearARTSelectionType SelectionType
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ImGearARTSelectionType.Rectangle;
			}
		}

		/// <summary>Gets or sets the X coordinate of the top-left corner (coordinate origin is top-left of image) of this ART mark.</summary>
		/// <value>The x-coordinate of the top-left corner of this ART mark.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public int X
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Bounds.X;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if (m_text.Bounds.X != value)
				{
					int old_value = X;
					m_text.Bounds.X = value;
					OnPropertyChanged(StringTable.GetString(611), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the Y coordinate of the top-left corner (coordinate origin is top-left of image) of this ART mark.</summary>
		/// <value>The y-coordinate of the top-left corner of this ART mark.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public int Y
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Bounds.Y;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move);
				if (m_text.Bounds.Y != value)
				{
					int old_value = Y;
					m_text.Bounds.Y = value;
					OnPropertyChanged(StringTable.GetString(614), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the width of this ART mark.</summary>
		/// <value>The width, in image pixels, of this ART mark.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public int Width
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Bounds.Width;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				if (!m_text.AutoSize)
				{
					if (m_text.Bounds.Width != value)
					{
						int old_value = Width;
						m_text.Bounds.Width = value;
						OnPropertyChanged(StringTable.GetString(197), old_value, value);
					}
				}
			}
		}

		/// <summary>Gets or sets the height of this ART mark.</summary>
		/// <value>The height, in image pixels, of this ART mark.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public int Height
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Bounds.Height;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize);
				if (!m_text.AutoSize)
				{
					if (m_text.Bounds.Height != value)
					{
						int old_value = Height;
						m_text.Bounds.Height = value;
						OnPropertyChanged(StringTable.GetString(617), old_value, value);
					}
				}
			}
		}
  
		/// <summary>Gets or sets a value indicating whether the ART mark is visible.</summary>
		/// <value>A value indicating whether the ART mark is visible.</value>
		/// <remarks>
		/// <p><b>Required state:</b> Open.</p>
		/// </remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public override bool Visible
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Mark.Visible; 
			}
			set 
			{ 
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Mark.Visible != value)
				{
					bool old_value = Visible;
					m_text.Mark.Visible = value; 
					OnPropertyChanged(StringTable.GetString(114), old_value, value);
				}
			}
		}

		/// <summary>Gets the type of this ART mark.</summary>
		/// <value>The type of this ART mark.</value>
		/// <seealso cref="ImageGear.ART.ImGearARTMarkType"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public override ImGearARTMarkType Type
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTMarkType)m_text.Mark.Type; 
			}
		}

		/// <summary>Gets or sets the display orientation of the text.</summary>
		/// <value>The orientation of the text.</value>
		/// <seealso cref="ImageGear.Core.ImGearOrientationModes"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public ImGearOrientationModes Orientation
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearOrientationModes)m_text.Orientation;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Orientation != (int)value)
				{
					ImGearOrientationModes old_value = Orientation;
					m_text.Orientation = (int)value;
					OnPropertyChanged(StringTable.GetString(1243), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets a value indicating the horizontal alignment of the text.</summary>
		/// <value>A ImGearAlignmentHModes value indicating the horizontal alignment of the text.</value>
		/// <seealso cref="ImageGear.Display.ImGearAlignmentHModes"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public ImGearAlignmentHModes AlignmentH
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearAlignmentHModes)(m_text.Alignment & 0xf0);
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Alignment != (int)value)
				{
					ImGearAlignmentHModes old_value = AlignmentH;
					m_text.Alignment = (int)AlignmentV | (int)value;
					OnPropertyChanged(StringTable.GetString(1281), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets a value indicating the vertical alignment of the text.</summary>
		/// <value>A ImGearAlignmentVModes value indicating the vertical alignment of the text.</value>
		/// <seealso cref="ImageGear.Display.ImGearAlignmentVModes"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public ImGearAlignmentVModes AlignmentV
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearAlignmentVModes)(m_text.Alignment & 0xf); 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Alignment != (int)value)
				{
					ImGearAlignmentVModes old_value = AlignmentV;
					m_text.Alignment = (int)AlignmentH | (int)value;
					OnPropertyChanged(StringTable.GetString(1302), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether the ART text auto fits its contents.</summary>
		/// <value>A value indicating whether the ART mark resizes its bounding rectangle to fit its contents. The default is true, when a new ART file is created.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public bool AutoSize
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.AutoSize; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
                bool old_value = AutoSize;
				m_text.AutoSize = value;
                OnPropertyChanged(StringTable.GetString(2648), old_value, value);
			}
		}

		/// <summary>Gets or sets the padding for rendering the text</summary>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public ImGearARTThickness Padding
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				if (m_text.Padding != null)
					return new ImGearARTThickness (m_text.Padding.Left, m_text.Padding.Top, m_text.Padding.Right, m_text.Padding.Bottom);
				return new ImGearARTThickness(); 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
                ImGearARTThickness old_value = Padding;
				if (m_text.Padding == null)
					m_text.Padding = new ImGearARTXMLthickness();
                m_text.Padding.Left = value.Left;
                m_text.Padding.Top = value.Top;
                m_text.Padding.Right = value.Right;
                m_text.Padding.Bottom = value.Bottom;
                OnPropertyChanged(StringTable.GetString(2665), old_value, value);
			}
		}


		/// <summary>Gets or sets the text of this ART mark.</summary>
		/// <value>
		/// <p>The text of this ART mark.</p>
		/// <p>Unlike the <b>ActualText</b> property, <b>Text</b> returns the contents of the text string even if <see cref="ImageGear.ART.ImGearARTTextType">this.TextType</see> is <see cref="ImGearARTTextType.FILE_NAME"/>.</p>
		/// </value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public string Text
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Text; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Text != value)
				{
					string old_value = Text;
					m_text.Text = value; 
					//if this text is a file name, initialize the actual text
					if (TextType == ImGearARTTextType.FILE_NAME)
						InitActualText();
					OnPropertyChanged(StringTable.GetString(745), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the actual text.</summary>
		/// <value>The text that is drawn. If this text markup is a "TextType = ImGearARTTextType.FILE_NAME", the actual text is what is contained in the file name specified by <b>Text</b> property.</value>
		/// <seealso cref="ImageGear.ART.ImGearARTTextType"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public string ActualText
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				if (TextType == ImGearARTTextType.FILE_NAME)
					return m_actual_text;
				return Text; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (Text != value)
				{
					string old_value = ActualText;
					if (TextType == ImGearARTTextType.FILE_NAME)
						m_actual_text = value; 
					else
						Text = value; //it is not a file name, so set the text
					OnPropertyChanged(StringTable.GetString(2680), old_value, value);
				}
			}			
		}
		
		/// <summary>Gets or sets a value that indicates the text type.</summary>
		/// <value>The type of the text.</value>
		/// <seealso cref="ImageGear.ART.ImGearARTTextType"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public ImGearARTTextType TextType
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTTextType)m_text.TextType;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.TextType != (int)value)
				{
					ImGearARTTextType old_value = TextType;
					m_text.TextType = (int)value; 
					if (TextType == ImGearARTTextType.FILE_NAME)
						InitActualText();
					OnPropertyChanged(StringTable.GetString(2701), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the color of the text.</summary>
		/// <value>The color of the text in the text ART mark.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public IImGearRGBQuad TextColor
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.RgbQuadFromXml(m_text.TextColor); 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				ImGearARTXMLrgb rgb = ArtPageConverter.XmlRgbFromQuad(value);
				if (m_text.TextColor != rgb)
				{
					IImGearRGBQuad old_value = TextColor;
					m_text.TextColor = rgb; 
					OnPropertyChanged(StringTable.GetString(726), old_value, value);
				}
			}
		}

		/// <summary>Gets the bounds of the ART mark excluding the extra rendering bounds which covers border and callout</summary>
		/// <remarks>See <see cref="ImGearARTMark.Bounds"/> for detail information.</remarks>
		public override ImGearRectangle Bounds 
		{ 
			get 
			{ 
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.RectangleFromXml(m_text.Bounds); 
			} 
		}

		/// <summary>What this text's extra rendering bounds which covers border or callout.</summary>
		public override ImGearRectangle HitTestBounds
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);
				ImGearRectangle hit_test_rc = Bounds;
				if (Callout != null)
				{
					hit_test_rc.Left = Math.Min(hit_test_rc.Left, hit_test_rc.Left + Callout.X);
					hit_test_rc.Top = Math.Min(hit_test_rc.Top, hit_test_rc.Top + Callout.Y);
					hit_test_rc.Right = Math.Max(hit_test_rc.Right, hit_test_rc.Left + Callout.X);
					hit_test_rc.Bottom = Math.Max(hit_test_rc.Bottom, hit_test_rc.Top + Callout.Y);
				}
				//so far we haven't consider the line width of borders and callouts
				return hit_test_rc;
			}
		}

		/// <summary>Gets or sets the color used to fill this ART text.</summary>
		/// <value>The color, as an IImGearRGBQuad object, used to fill this text ART mark inside its bounds. To make the ART mark's background transparent, set this to <b>null</b>.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public IImGearRGBQuad FillColor
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return ArtPageConverter.RgbQuadFromXml(m_text.FillColor); 
			}
			set
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				ImGearARTXMLrgb rgb = ArtPageConverter.XmlRgbFromQuad(value);
				if (m_text.FillColor != rgb)
				{
					IImGearRGBQuad old_value = FillColor;
					m_text.FillColor = rgb; 
					OnPropertyChanged(StringTable.GetString(707), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the border that surrounds the ART text.</summary>
		/// <value>An ImGearARTBorder that describes the border around this text's bounding rectangle, or null if there is no border.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		/// <seealso cref="ImageGear.ART.ImGearARTBorder"/>
		public ImGearARTBorder Border
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
                ImGearARTBorder border = ArtPageConverter.BorderFromXml(m_text.Border); 
                if (border != null)
                {
                    border.PropertyChanged += new PropertyChangedEventHandler(OnBorderItemPropertyChanged);
                    border.ARTPropertyChanged += new ARTPropertyChangedEventHandler(OnBorderARTPropertyChanged);
                }
				return border;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (value != null)
				{                   
					if (m_text.Border != value.XmlLine)
					{
						ImGearARTBorder old_value = Border;
						m_text.Border = value.XmlLine; 
						OnPropertyChanged(StringTable.GetString(1346), old_value, value);
					}
				}
				else
				{
					if (m_text.Border != null)
					{
						ImGearARTBorder old_value = Border;
						m_text.Border = null; 
						OnPropertyChanged(StringTable.GetString(1346), old_value, value);
					}
				}
			}
		}

        //Updates Border item's properties
        private void OnBorderItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (((ImGearARTBorder)sender).XmlLine == m_text.Border)
                OnPropertyChanged(StringTable.GetString(1346));
        }

        //Updates Border item's properties
        private void OnBorderARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            if (((ImGearARTBorder)sender).XmlLine == m_text.Border)
            {
                OnPropertyChanged(StringTable.GetString(1359) + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
            }
        }

		/// <summary>Gets or sets the pin attached for displaying and editing the text.</summary>
		/// <value>The type of pin used.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		/// <seealso cref="ImageGear.ART.ImGearARTPin"/>
		public ImGearARTPin Pin
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				ImGearARTPin pin = ArtPageConverter.PinFromXml(m_text.Pin);
                if (pin != null)
                {
                    pin.PropertyChanged += new PropertyChangedEventHandler(OnPinItemPropertyChanged);
                    pin.ARTPropertyChanged += new ARTPropertyChangedEventHandler(OnPinARTPropertyChanged);
                }
                return pin;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (value != null)
				{                   
					if (m_text.Pin != value.XmlPin)
					{
						ImGearARTPin old_value = Pin;
						m_text.Pin = value.XmlPin; 
						OnPropertyChanged(StringTable.GetString(6540), old_value, value);
					}
				}
				else
				{
					if (m_text.Pin != null)
					{
						ImGearARTPin old_value = Pin;
						m_text.Pin = null; 
						OnPropertyChanged(StringTable.GetString(6540), old_value, value);
					}
				}
			}
		}        
        
        //Updates Pin item's properties
        private void OnPinItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (((ImGearARTPin)sender).XmlPin == m_text.Pin)
                OnPropertyChanged(StringTable.GetString(6540));
        }

        //Updates Pin item's properties
        private void OnPinARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            if (((ImGearARTPin)sender).XmlPin == m_text.Pin)
            {
                OnPropertyChanged(StringTable.GetString(6547) + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
            }
        }

		/// <summary>Gets or sets the callout for this text ART mark.</summary>
		/// <value>The callout used when drawing this text.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		/// <seealso cref="ImageGear.ART.ImGearARTCallout"/>
		public ImGearARTCallout Callout
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				ImGearARTCallout callout = ArtPageConverter.CalloutFromXml(m_text.Callout);
                if (callout != null)
                {
                    callout.PropertyChanged += new PropertyChangedEventHandler(OnCalloutItemPropertyChanged);
                    callout.ARTPropertyChanged += new ARTPropertyChangedEventHandler(OnCalloutARTPropertyChanged);
                }
                return callout;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (value != null)
				{                   
					if (m_text.Callout != value.XmlCallout)
					{
						ImGearARTCallout old_value = Callout;
						m_text.Callout = value.XmlCallout; 
						OnPropertyChanged(StringTable.GetString(6307), old_value, value);
					}
				}
				else
				{
					if (m_text.Callout != null)
					{
						ImGearARTCallout old_value = Callout;
						m_text.Callout = null; 
						OnPropertyChanged(StringTable.GetString(6307), old_value, value);
					}
				}
			}
		}

        //Updates Callout item's properties
        private void OnCalloutItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (((ImGearARTCallout)sender).XmlCallout == m_text.Callout)
                OnPropertyChanged(StringTable.GetString(6307));
        }

        //Updates Callout item's properties
        private void OnCalloutARTPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            if (((ImGearARTCallout)sender).XmlCallout == m_text.Callout)
            {
                OnPropertyChanged(StringTable.GetString(6322) + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);
            }
        }

		/// <summary>Gets or sets the opacity of the ART mark.</summary>
		/// <value>The opacity, where 255 represents completely opaque, and 0 represents completely transparent.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public int Opacity
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Opacity; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Opacity != value)
				{
					int old_value = Opacity;
					m_text.Opacity = value; 
					OnPropertyChanged(StringTable.GetString(219), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the opacity of the text of the ART mark.</summary>
		/// <value>The opacity, where 255 represents completely opaque, and 0 represents completely transparent.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public int TextOpacity
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				if (m_text.TextOpacity >= 0)
					return m_text.TextOpacity;
				return Opacity; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.TextOpacity != value)
				{
					int old_value = m_text.TextOpacity;
					m_text.TextOpacity = value; 
					OnPropertyChanged(StringTable.GetString(2718), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether the border of this text is shaded.</summary>
		/// <value>A value indicating whether the border of this text is shaded.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public bool BorderShading
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return 0 != m_text.BorderShading; 
			}
			set 
			{ 
				CheckAccess(ImGearARTAccessRights.Edit);
				byte new_value = (byte)(value ? 1 : 0);
				if (m_text.BorderShading != new_value)
				{
					bool old_value = BorderShading;
					m_text.BorderShading = new_value; 
					OnPropertyChanged(StringTable.GetString(6556), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the name of the font used to draw the text.</summary>
		/// <value>The name of the font.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public string FontName
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Font.Name; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Font.Name != value)
				{
					string old_value = FontName;
					m_text.Font.Name = value; 
					OnPropertyChanged(StringTable.GetString(412), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets the size of the font used to draw the text.</summary>
		/// <value>The size of the font.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public float FontSize
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Font.Size; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Font.Size != value)
				{
					float old_value = FontSize;
					m_text.Font.Size = value; 
					OnPropertyChanged(StringTable.GetString(429), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets a value indicating the style of the font used to draw the text.</summary>
		/// <value>A ImGearARTFontStyles value indicating the style of the font.</value>
		/// <seealso cref="ImageGear.ART.ImGearARTFontStyles"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public ImGearARTFontStyles FontStyleART
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTFontStyles)m_text.Font.Style; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Font.Style != (int)value)
				{
					ImGearARTFontStyles old_value = FontStyleART;
					m_text.Font.Style = (int)value; 
					OnPropertyChanged(StringTable.GetString(446), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether or not pixels per meter (ppm) should be disabled when displaying font text.</summary>
		/// <value>A value indicating whether or not pixels per meter (ppm) should be disabled when displaying font text. Enabling ppm in font text ART results in smaller font text than what is specified in character, but displays more accurate font text.</value>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public bool FontDisablePPM
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return m_text.Font.DisablePPM; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.Font.DisablePPM != value)
				{
					bool old_value = FontDisablePPM;
					m_text.Font.DisablePPM = value; 
					OnPropertyChanged(StringTable.GetString(471), old_value, value);
				}
			}
		}

		/// <summary>Gets or sets a value indicating trimming options of this text</summary>
		/// <value>A ImGearARTTextTrimming value indicating trimming options of this text.</value>
		/// <seealso cref="ImageGear.ART.ImGearARTTextTrimming"/>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public ImGearARTTextTrimming TextTrimming
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View);
				return (ImGearARTTextTrimming)m_text.TextTrimming; 
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit);
				if (m_text.TextTrimming != (int)value)
				{
					ImGearARTTextTrimming old_value = TextTrimming;
					m_text.TextTrimming = (int)value; 
					OnPropertyChanged(StringTable.GetString(2741), old_value, value);
				}
			}
		}

		/// <summary>Initializes the mark struct.</summary>
		/// <param name="src">The source ART mark struct.</param>
		internal override void SaveData(MarkData src)
		{
			src.Bounds = ArtPageConverter.RectangleFromXml(m_text.Bounds);
			src.TextColor = new ImGearRGBQuad(TextColor);
			if (Border != null)
			{
				src.Width = Border.Width;
				src.Style = (int)Border.Style;
			}
			if (Pin != null && Pin.Color != null)
			{                
				src.Color = new ImGearRGBQuad(Pin.Color);
			}
			else //Cannot show pin because no pin color for attach pin
			{
				if (FillColor != null)
				{
					src.TextColor = new ImGearRGBQuad(FillColor);
					src.Color = new ImGearRGBQuad(TextColor);
				}
			}
			if (Opacity < 255)
				src.Opacity = 1;
			ArtPageConverter.ApplyFontToLogFont(m_text.Font, src);			
			ByteBlockText markLabelInfo = new ByteBlockText();
			markLabelInfo.Text = Text;
			src.AddValue(StringTable.GetString(754), markLabelInfo);
			if (m_text.Callout != null)
			{
				if (Callout.Line != null)
				{
					src.Width = Callout.Line.Width;
				}
				PointList2 markCalloutInfo = new PointList2(1);
				markCalloutInfo.Points[0].X = m_text.Callout.X;
				markCalloutInfo.Points[0].Y = m_text.Callout.Y;
				src.AddValue(StringTable.GetString(565), markCalloutInfo);
			}
		}

		internal ImGearARTTextXML GetXmlModel()
		{
			return m_text;
		}

		internal override object GetStorageValue()
		{
			return GetXmlModel();
		}

		//initialize the actual text which should be set if Text field is a file name
		void InitActualText()
		{
			try
			{
				//if it is a valid file name, read in the the content
				if (System.IO.File.Exists(Text))
				{
					using (System.IO.FileStream fs = System.IO.File.OpenRead(Text))
					{
						byte[] bytearray = new byte[fs.Length];
						System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding(true);
						fs.Read(bytearray, 0, bytearray.Length);
						m_actual_text = encoding.GetString(bytearray);
					}
				}
				else //not a valid file name
					m_actual_text = Text;
			}
			catch (Exception)
			{
				m_actual_text = Text;
			}
		}

		// Obtains the mark position and size in image pixel units.
		ImGearRectangle GetAdjustedBounds(ViewState dt, Graphics graph)
		{
			string text;
			if (TextType == ImGearARTTextType.FILE_NAME)
				text = m_actual_text;
			else
				text = Text;

			// To prevent GDI+ exception 'Additional information: Parameter is not valid.' (when string is too long)
			int MAX_LENGTH = 65535;
			if (text.Length > MAX_LENGTH)
				text = text.Remove(MAX_LENGTH, text.Length - MAX_LENGTH);

			Font font = dt.Owner.ScaleFont(m_text.Font, PageCoordinateConverter.DefaultDpi); //true font size
			StringFormat format = System.Drawing.StringFormat.GenericTypographic;

			SizeF szf_measured = graph.MeasureString(text, font, 0, format);        
			ImGearOrientation orient = ImGearOrientation.L(dt.Owner.Orientation, Orientation);
			if (!IsPortrait(orient.Value))
				szf_measured = new SizeF(szf_measured.Height, szf_measured.Width);                  
			szf_measured = dt.Owner.MeasureSizeByRect(new ImGearSize { cX = (int)szf_measured.Width + 1, cY = (int)szf_measured.Height + 1 });
            return new ImGearRectangle(X, Y, (int)Math.Round(szf_measured.Width), (int)Math.Round(szf_measured.Height));
		}

		private static void DisposeAll(params IDisposable[] items)
		{
			foreach (IDisposable item in items)
				if (item != null)
					item.Dispose();
		}

		private static bool IsPortrait(ImGearOrientationModes orient)
		{
			int value = (int)orient;
			return value >= 1 && value <= 4;
		}

		// Draws this text ART onto the pageDestBitmap.
		internal override void Draw(ViewState dt, Graphics graph)
		{
			ImGearRectangle markBounds;
			if (AutoSize)
			{
				markBounds = GetAdjustedBounds(dt, graph);
				ImGearARTThickness padding = Padding;
				if (padding != new ImGearARTThickness(0))
					markBounds	= new ImGearRectangle(X, Y, markBounds.Width + padding.Left + padding.Right, markBounds.Height + padding.Top + padding.Bottom);
				SetBounds(X, Y, markBounds.Width, markBounds.Height);
			}
			else
				markBounds = new ImGearRectangle(Bounds);
				
			Rectangle markRect = dt.Owner.ToScreenRectangle(markBounds);
			SolidBrush brush = null;
			if (FillColor != null) //render fill color
			{
				Color zFillColor = dt.ResolveColor(m_text.Opacity, FillColor.Red, FillColor.Green, FillColor.Blue);
				brush = new SolidBrush(zFillColor);
				graph.FillRectangle(brush, markRect);
			}

			//render border
			Color penColor = System.Drawing.Color.Transparent;
			Pen pen = null;
			if (Border != null)
			{
				if (Border.Color != null)
				{
					if (Border.Width > 0)
					{
						penColor = dt.ResolveColor(m_text.Opacity, Border.Color.Red, Border.Color.Green, Border.Color.Blue);
						float penWidth = dt.Owner.ToPixelLength(Border.Width);
						pen = new Pen(penColor, penWidth);
						//Draw Shading border.
						if (BorderShading)
						{
							PointF[] points = new PointF[3];
							points[0].X = markRect.X + penWidth * 2;
							points[0].Y = markRect.Y + markRect.Height + penWidth;
							points[1].X = markRect.X + markRect.Width + penWidth;
							points[1].Y = markRect.Y + markRect.Height + penWidth;
							points[2].X = markRect.X + markRect.Width + penWidth;
							points[2].Y = markRect.Y + penWidth * 2;
							graph.DrawLines(pen, points);
						}
						ImGearARTBorder.ApplyDashStyle(pen, Border.Style);
					}
				}
			}

			// render text
			ImGearARTThickness padding2 = Padding;
			if (padding2 != new ImGearARTThickness(0))
			{
				markBounds.Left = markBounds.Left + padding2.Left;
				markBounds.Top = markBounds.Top + padding2.Top;
				markBounds.Right = markBounds.Right - padding2.Right;
				markBounds.Bottom = markBounds.Bottom - padding2.Bottom;
				if (!markBounds.IsWellFormed())
				{
					markBounds.Right = markBounds.Left;
					markBounds.Bottom = markBounds.Top;
					DisposeAll(brush, pen);
					return;
				}
			}
			Rectangle textRect = dt.Owner.ToScreenRectangle(markBounds);

			StringFormat format = System.Drawing.StringFormat.GenericTypographic;
			StringAlignment align_x = System.Drawing.StringAlignment.Near;
			if (AlignmentH == ImGearAlignmentHModes.CENTER)
				align_x = System.Drawing.StringAlignment.Center;
			if (AlignmentH == ImGearAlignmentHModes.RIGHT)
				align_x = System.Drawing.StringAlignment.Far;
			StringAlignment align_y = System.Drawing.StringAlignment.Near;
			if (AlignmentV == ImGearAlignmentVModes.CENTER)
				align_y = System.Drawing.StringAlignment.Center;
			if (AlignmentV == ImGearAlignmentVModes.BOTTOM)
				align_y = System.Drawing.StringAlignment.Far;
			format.Alignment = align_x;
			format.LineAlignment = align_y;
			ImGearOrientation orient = ImGearOrientation.L(dt.Owner.Orientation, Orientation);
			RectangleF markRectF = new RectangleF(textRect.Left, textRect.Top, textRect.Width, textRect.Height); 
			Color textColor = Color.Transparent;
			if (TextColor != null)
			{
				string text = null;
				if (TextType == ImGearARTTextType.FILE_NAME)
					text = m_actual_text;
				else
	                text = Text;

				// To prevent GDI+ exception 'Additional information: Parameter is not valid.' (when string is too long)
				int MAX_LENGTH = 65535;
				if (text.Length > MAX_LENGTH)
					text = text.Remove(MAX_LENGTH, text.Length - MAX_LENGTH);

				textColor = dt.ResolveColor(TextColor.Red, TextColor.Green, TextColor.Blue);
				SolidBrush brushtext = new SolidBrush(textColor);
				Font font = dt.Owner.ScaleFont(m_text.Font, PageCoordinateConverter.DefaultDpi); //true font size
				if (font != null)
				{
					float width;
					float height;
					if (ImGearPageDisplay.ZB(orient.Value))
					{
						width = markRectF.Height;
						height = markRectF.Width;
					}
					else
					{
						width = markRectF.Width;
						height = markRectF.Height;
					}
					RectangleF tempRectF = new RectangleF(0, 0, width, height);

                    Bitmap bitmapWithText = null;
                    try
                    {
                       bitmapWithText = new Bitmap((int)tempRectF.Width, (int)tempRectF.Height, graph);
                    }
                    catch (ArgumentException)
                    {
                        DisposeAll(brushtext, font, brush, pen);
                        return;
                    }

					Graphics graphWithText =  Graphics.FromImage(bitmapWithText);
					graphWithText.PageUnit = System.Drawing.GraphicsUnit.Pixel;

					graphWithText.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

					SizeF szf_measured = graphWithText.MeasureString(text, font, (int)tempRectF.Width, format);
					// draw string to the temporarily bitmap
					graphWithText.DrawString(text, font, brushtext, new RectangleF(tempRectF.Left, tempRectF.Top, tempRectF.Width, Math.Max(tempRectF.Height, szf_measured.Height + 1)), format);

					// after that, rotate the bitmap
                    RotateFlipType flip = ImGearPageDisplay.AC(orient.Value);
					bitmapWithText.RotateFlip(flip);
										
					// draw the rotated bitmap to the destination bitmap with text opacity(changed)
					// draw and blend this bitmap with background
					ImageAttributes ia = new ImageAttributes();
					ColorMatrix cm = new ColorMatrix();
					cm.Matrix00 = cm.Matrix11 = cm.Matrix22 = 1; // initialize diagonals to 1 to leave those colors unchanged.
					cm.Matrix33 = TextOpacity / 255f; // to change the opacity of the color, set the last diagonal element to the opacity multiplier
					cm.Matrix44 = 1;
					ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);            
					graph.DrawImage(bitmapWithText, textRect, 0, 0, markRectF.Width, markRectF.Height, System.Drawing.GraphicsUnit.Pixel, ia);
					ia.Dispose();
					graphWithText.Dispose();
					bitmapWithText.Dispose();
					font.Dispose();
				}
				brushtext.Dispose();
			}

			// draw pin
			if (Pin != null)
			{				
				ImGearARTPinAlignment align = Pin.Alignment;
				switch(align)
				{
					case ImGearARTPinAlignment.LEFT_TOP:
						format.Alignment = System.Drawing.StringAlignment.Near;
						format.LineAlignment = System.Drawing.StringAlignment.Near;
						break;
					case ImGearARTPinAlignment.LEFT_BOTTOM:
						format.Alignment = System.Drawing.StringAlignment.Near;
						format.LineAlignment = System.Drawing.StringAlignment.Far;
						break;
					case ImGearARTPinAlignment.RIGHT_TOP:
						format.Alignment = System.Drawing.StringAlignment.Far;
						format.LineAlignment = System.Drawing.StringAlignment.Near;
						break;
					case ImGearARTPinAlignment.RIGHT_BOTTON:
						format.Alignment = System.Drawing.StringAlignment.Far;
						format.LineAlignment = System.Drawing.StringAlignment.Far;
						break;
				}

				if (Pin.Color != null)
				{
					Assembly assembly = Assembly.GetExecutingAssembly();
					Stream s = assembly.GetManifestResourceStream(StringTable.GetString(6583));
					Image attachPin = Image.FromStream(s);
					ImageAttributes imAttr = new ImageAttributes();
					// Replace red color default transparent in png file with Pin.ImGearRGBQuad
					System.Drawing.Imaging.ColorMap[] remapTable = new System.Drawing.Imaging.ColorMap[2];
					remapTable[0] = new System.Drawing.Imaging.ColorMap();
					remapTable[0].OldColor = Color.Red;
					remapTable[0].NewColor = Color.Transparent;
					remapTable[1] = new System.Drawing.Imaging.ColorMap();
					remapTable[1].OldColor = Color.White;
					remapTable[1].NewColor = Color.FromArgb(Pin.Color.Red, Pin.Color.Green, Pin.Color.Blue);
					imAttr.SetRemapTable(remapTable, System.Drawing.Imaging.ColorAdjustType.Bitmap);
					Rectangle rect = new Rectangle();
					//Adjust Pin position with respect to text
					if (IsLegacyAppearanceModeEnabled)
					{
						if (ActualMarkType == AppearanceMode.Legacy)
						{
							ImGearRectangle markBounds2 = new ImGearRectangle(X, Y, attachPin.Width, attachPin.Height);
							rect = dt.Owner.ToScreenRectangle(markBounds2);
						}
						else
						{
							switch(Pin.Alignment)
							{
								case ImGearARTPinAlignment.LEFT_TOP:
									rect = new Rectangle(markRect.X, markRect.Y, attachPin.Width, attachPin.Height);
									markRectF = new RectangleF(markRect.X + attachPin.Width, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
									break;
								case ImGearARTPinAlignment.LEFT_BOTTOM:
									rect = new Rectangle(markRect.X, markRect.Y + markRect.Height - attachPin.Height, attachPin.Width, attachPin.Height);
									markRectF = new RectangleF(markRect.X + attachPin.Width, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
									break;
								case ImGearARTPinAlignment.RIGHT_TOP:
									rect = new Rectangle(markRect.X + markRect.Width - attachPin.Width, markRect.Y, attachPin.Width, attachPin.Height);
									markRectF = new RectangleF(markRect.X, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
									break;
								case ImGearARTPinAlignment.RIGHT_BOTTON:
									rect = new Rectangle(markRect.X + markRect.Width - attachPin.Width, markRect.Y + markRect.Height - attachPin.Height, attachPin.Width, attachPin.Height);
									markRectF = new RectangleF(markRect.X, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
									break;
							}
						}
					}
					else
					{
						switch(Pin.Alignment)
						{
							case ImGearARTPinAlignment.LEFT_TOP:
								rect = new Rectangle(markRect.X, markRect.Y, attachPin.Width, attachPin.Height);
								markRectF = new RectangleF(markRect.X + attachPin.Width, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
								break;
							case ImGearARTPinAlignment.LEFT_BOTTOM:
								rect = new Rectangle(markRect.X, markRect.Y + markRect.Height - attachPin.Height, attachPin.Width, attachPin.Height);
								markRectF = new RectangleF(markRect.X + attachPin.Width, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
								break;
							case ImGearARTPinAlignment.RIGHT_TOP:
								rect = new Rectangle(markRect.X + markRect.Width - attachPin.Width, markRect.Y, attachPin.Width, attachPin.Height);
								markRectF = new RectangleF(markRect.X, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
								break;
							case ImGearARTPinAlignment.RIGHT_BOTTON:
								rect = new Rectangle(markRect.X + markRect.Width - attachPin.Width, markRect.Y + markRect.Height - attachPin.Height, attachPin.Width, attachPin.Height);
								markRectF = new RectangleF(markRect.X, markRect.Y, markRect.Width - attachPin.Width, markRect.Height); 
								break;
						}
					}		
					graph.DrawImage(attachPin, rect, 0, 0, attachPin.Width, attachPin.Height, System.Drawing.GraphicsUnit.Pixel, imAttr);
					imAttr.Dispose();
					attachPin.Dispose();
					s.Dispose();
				}
			}
			// draw callout
			object MarkP = null;
			if (Callout != null)
			{
				Pen calloutPen = null;
				if (Callout.Line != null)
				{
					float penWidth = dt.Owner.ToPixelLength(Callout.Line.Width);
					Color calloutPenColor = System.Drawing.Color.Transparent;
					if (Callout.Line.Color != null)
						calloutPenColor = dt.ResolveColor(m_text.Opacity, Callout.Line.Color.Red, Callout.Line.Color.Green, Callout.Line.Color.Blue);
					else 
						calloutPenColor = penColor;
					if (calloutPenColor != System.Drawing.Color.Transparent) 
					{
						calloutPen = new Pen(calloutPenColor, penWidth);
						ImGearARTBorder.ApplyDashStyle(calloutPen, Callout.Line.Style);
					}
				}
				if (calloutPen == null && pen != null)
					calloutPen = pen; 
				ImGearPoint tia_p2 = ArtPageConverter.PointFromCoords(X + Callout.X, Y + Callout.Y);
				Point p2 = dt.Owner.ToScreenPoint(tia_p2);
				MarkP = Callout.DrawCallout(graph, calloutPen, brush, markRect, p2);
				if (calloutPen != pen)
					calloutPen.Dispose();
			}
			if (pen != null)
			{
				if (MarkP == null || MarkP is Rectangle)
					graph.DrawRectangle(pen, markRect);
				else if (MarkP is Point[])
				{
					Point[] lines = (Point[])MarkP;   
					graph.DrawLines(pen, lines);
				}
			}
			DisposeAll(brush, pen);
		}

		// Draws the selection of this text ART mark, including the callout handle.
		internal override void DrawSelection(ViewState dt, Graphics graph)
		{
			base.DrawSelection(dt, graph);
			if (Callout != null)
			{
				ImGearPoint tia_p2 = ArtPageConverter.PointFromCoords(X + Callout.X, Y + Callout.Y);
				Brush brush = new SolidBrush(fillColor);
				Pen frame = new Pen(outlineColor, 1);
				Point p2 = dt.Owner.ToScreenPoint(tia_p2);
				graph.FillRectangle(brush, p2.X - 2, p2.Y - 2, 4, 4);
				graph.DrawRectangle(frame, p2.X - 2, p2.Y - 2, 4, 4);
				brush.Dispose();
				frame.Dispose();
			}
		}

		internal override void Draw(MarkVisitor evnt, MarkBase dt, UnitConverter pi)
		{
			if (evnt != null)
				evnt.Visit(this, dt, pi);
		}

		internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint pt, MarkBase dt, UnitConverter pi, bool bIgnoreLockFlag)
		{
			MarkVisitor theEventInfo = ImGearARTPage.Defaults;
			if (theEventInfo != null)
				return theEventInfo.HitTest(this, pt, dt, pi, bIgnoreLockFlag);
			return ImGearARTMarkHitTest.OUTSIDE;
		}

		internal override void InitializeType(ImGearARTMarkType type)
		{
			m_text.Mark.Type = (int)type;
		}

		internal override void Refresh()
		{
			if (m_text != null && m_text.Mark != null)
			{
				m_text.Mark.UserData = SerializeUserData();
				SaveAttributes(m_text.Mark);
			}
		}

		internal override void Attach(LoadEventsHolder holder)
		{
			userDataValue = null;
			if (m_text != null)
			{
				if (m_text.Mark != null && m_text.Mark.UserData != null && m_text.Mark.UserData.Length > 0)
				{
					SetUserDataText(m_text.Mark.UserData);
				}
				if (m_text.Mark != null)
					LoadAttributes(m_text.Mark);
			}
		}

		internal void SetBounds(int x, int y, int width, int height)
		{
			if (m_text.Bounds.X != x)
				m_text.Bounds.X = x;
			if (m_text.Bounds.Y != y)
				m_text.Bounds.Y = y;
			if (m_text.Bounds.Width != width)
				m_text.Bounds.Width = width;
			if (m_text.Bounds.Height != height)
				m_text.Bounds.Height = height;
		}

		/// <summary>Moves this text ART mark.</summary>
		/// <param name="offsetX">The number of image pixels that a ART box is moved to the right.</param>
		/// <param name="offsetY">The number of image pixels that a ART box is moved down.</param>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public override void Move(int offsetX, int offsetY)
		{
			CheckAccess(ImGearARTAccessRights.Move);

			m_text.Bounds.X += offsetX;
            m_text.Bounds.Y += offsetY;
			if (offsetX != 0)
				OnPropertyChanged(StringTable.GetString(611));
			if (offsetY != 0)
				OnPropertyChanged(StringTable.GetString(614));
            OnMarkMoved(offsetX, offsetY);
		}

		/// <summary>Rotates this text ART mark.</summary>
		/// <param name="center">A ImGearPoint specifying the center of rotation inside the ART control, in image pixel coordinates.</param>
		/// <param name="rotationAngle">A value indicating the degree to rotate this ART mark.</param>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		/// <exception cref="ArgumentException">rotationAngle is an invalid value.</exception>
		/// <exception cref="ArgumentNullException">center is null.</exception>
		public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
		{
			ImGearRectangle rectNew = ArtPageConverter.RectangleFromXml(m_text.Bounds);
			rectNew = RotateRectangle(center, rectNew, rotationAngle);
            if (m_text.Callout != null)
            {
				ImGearPoint calloutCenter = ArtPageConverter.PointFromCoords(X + m_text.Callout.X, Y + m_text.Callout.Y);
                calloutCenter = RotatePoint(center, calloutCenter, rotationAngle);
                m_text.Callout.X = calloutCenter.X - rectNew.Left;
                m_text.Callout.Y = calloutCenter.Y - rectNew.Top;
            }
			CanUndo();
			X = rectNew.Left;
			Y = rectNew.Top;
			Width = rectNew.Width;
			Height = rectNew.Height;
			Orientation = CombineOrientation((ImGearOrientationModes)m_text.Orientation, rotationAngle);
            bool changedProperties = CanRedo();
            OnMarkRotated(center, rotationAngle);
		}

		/// <summary>Flip this text ART mark.</summary>
		/// <param name="center">A ImGearPoint specifying the center of flip inside the ART control, in image pixel coordinates.</param>
		/// <param name="flipMode">A value indicating whether this ART mark should be flip or not.</param>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		/// <exception cref="ArgumentException">flipMode is an invalid value.</exception>
		/// <exception cref="ArgumentNullException">center is null.</exception>
		public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
		{
			ImGearRectangle rectNew = ArtPageConverter.RectangleFromXml(m_text.Bounds);
			rectNew = FlipRectangle(center, rectNew, flipMode);
            if (m_text.Callout != null)
            {
				ImGearPoint calloutCenter = ArtPageConverter.PointFromCoords(X + m_text.Callout.X, Y + m_text.Callout.Y);
                calloutCenter = FlipPoint(center, calloutCenter, flipMode);
                m_text.Callout.X = calloutCenter.X - rectNew.Left;
                m_text.Callout.Y = calloutCenter.Y - rectNew.Top;
            }
			bool changedProperties = CanUndo();
			X = rectNew.Left;
			Y = rectNew.Top;
			Width = rectNew.Width;
			Height = rectNew.Height;
			Orientation = CombineOrientation((ImGearOrientationModes)m_text.Orientation, flipMode);
            bool changedProperties2 = CanRedo();
            OnMarkFlipped(center, flipMode);
		}

		/// <summary>Scale this text ART mark.</summary>
		/// <param name="scaleX">The scale factor applied to the x-axis. For example, 2 means the mark on the page is twice as wide in the x-axis.</param>
		/// <param name="scaleY">The scale factor applied to the y-axis. For example, 2 means the mark on the page is twice as tall in the y-axis.</param>
		/// <remarks><p><b>Required state:</b> Open.</p>
		/// <p>This method is usually used after zoom operation or page rescan operation which may change the content of the page and the position of the ART mark.
		/// For example, if you zoom(zoom factor = 2) an ART page, you can call the <b>ImGearARTDocument.ScaleAllMarks</b> or <b>ImGearARTMark.Scale</b> method
		/// to minor adjust the position of all marks on ART page.</p>
		/// <p><b>X:</b> Mark.X = Mark.X * 2;</p>
		/// <p><b>Y:</b> Mark.Y = Mark.Y * 2;</p>
		/// <p><b>Width:</b> Mark.Width = Mark.Width * 2;</p>
		/// <p><b>Height:</b> Mark.Height = Mark.Height * 2;</p>
		/// <p><b>Border.Width:</b> if (Mark.Border != null) Mark.Border.Width = Mark.Border.Width * 2;</p>
		/// <p><b>Callout.X:</b> if (Mark.Callout != null) Mark.Callout.X = Mark.Callout.X * 2;</p>
		/// <p><b>Callout.Y:</b> if (Mark.Callout != null) Mark.Callout.Y = Mark.Callout.Y * 2;</p>		
		/// </remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		public override void Scale(double scaleX, double scaleY)
		{
			bool isTextAutoSized = TryBeginGroupingHistory();
			ImGearRectangle rectNew = ArtPageConverter.RectangleFromXml(m_text.Bounds);
			rectNew = ScaleRectangle(rectNew, scaleX, scaleY);
			X = rectNew.Left;
			Y = rectNew.Top;
			Width = rectNew.Width;
			Height = rectNew.Height;

			FontSize = ScaleSize(m_text.Font.Size, scaleX, scaleY);                          
            if(m_text.Padding != null)
                Padding = new ImGearARTThickness(ScaleSizeCeiling(m_text.Padding.Left, scaleX, scaleY), 
                    ScaleSizeCeiling(m_text.Padding.Top, scaleX, scaleY),
                    ScaleSizeCeiling(m_text.Padding.Right, scaleX, scaleY),
                    ScaleSizeCeiling(m_text.Padding.Bottom, scaleX, scaleY));
            
            if (m_text.Border != null)
                Border.Width = ScaleSizeCeiling(m_text.Border.Width, scaleX, scaleY);

			if (m_text.Callout != null)
            {
				ImGearPoint calloutCenter = new ImGearPoint(m_text.Callout.X, m_text.Callout.Y);
				calloutCenter = ScalePoint(calloutCenter, scaleX, scaleY);
				Callout.X = calloutCenter.X;
				Callout.Y = calloutCenter.Y;
				if (m_text.Callout.Line != null)
					Callout.Line.Width = ScaleSizeCeiling(m_text.Callout.Line.Width, scaleX, scaleY);
			}
			if (isTextAutoSized)
			{
				bool changedProperties = TryEndGroupingHistory();
			}
			OnMarkScaled(scaleX, scaleY);
		}

		/// <summary>Gets the modified bounding rectangle resulting from rendering this ART mark.</summary>
		/// <param name="pageDisplay">The ImGearPageDisplay object containing rendering parameters.</param>
		/// <remarks>This method returns the rectangle bound for this ART mark that includes its selection points.</remarks>
		public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
		{
			AnnotationGeometry rbm = new AnnotationGeometry(pageDisplay);

			// take border into account
			int nBorderExtra = (Border != null && Border.Color != null && Border.Width > 0) ? Border.Width+2 : 0;
			int nBorderExtra2 = (BorderShading && Border != null && Border.Color != null && Border.Width > 0) ? Border.Width*2+2 : 0;

			rbm.AddPoint(new ImGearPoint(X-nBorderExtra, Y-nBorderExtra));
			rbm.AddPoint(new ImGearPoint(X+Width+nBorderExtra+nBorderExtra2, Y+Height+nBorderExtra+nBorderExtra2));

			// take callout into account
			if (Callout != null)
			{
				int offset_x = 0;
				int offset_y = 0;
				ImGearPoint[] vp_points = new ImGearPoint[0];
				ImGearPoint calloutTail;
				// calculate the calloutTail
				if ((Callout.X - Callout.Y*Width/Height) > 0)
				{
					if ((Callout.X + Callout.Y*Width/Height) > Width)
					{
						offset_y = Height/8;
						if (Callout.Y < Height/2)
							calloutTail = new ImGearPoint(X + Width, Y + Height / 4);
						else
							calloutTail = new ImGearPoint(X + Width, Y + Height * 3 / 4);
					} 
					else
					{
						offset_x = Width/8;

						if (Callout.X < Width/2)
							calloutTail = new ImGearPoint(X + Width / 4, Y);
						else
							calloutTail = new ImGearPoint(X + Width * 3 / 4, Y);
					}
				} 
				else
				{
					if ((Callout.X + Callout.Y*Width/Height) > Width)
					{
						offset_x = Width/8;
						if (Callout.X < Width/2)
							calloutTail = new ImGearPoint(X + Width / 4, Y + Height);
						else
							calloutTail = new ImGearPoint(X + Width * 3 / 4, Y + Height);
					} 
					else
					{
						offset_y = Height/8;

						if (Callout.Y < Height/2)
							calloutTail = new ImGearPoint(X, Y + Height / 4);
						else
							calloutTail = new ImGearPoint(X, Y + Height * 3 / 4);
					}
				}
				// calculate the callout points according to its type
				switch (Callout.Type)
				{
					case ImGearARTCalloutType.LINE:
						vp_points = new ImGearPoint[2];
						vp_points[0] = new ImGearPoint(Callout.X + X, Callout.Y + Y);
						vp_points[1] = calloutTail;
						break;
					case ImGearARTCalloutType.TRIANGLE:
						vp_points = new ImGearPoint[3];
						vp_points[0] = new ImGearPoint(Callout.X + X, Callout.Y + Y);
						vp_points[1] = new ImGearPoint(calloutTail.X-offset_x, calloutTail.Y-offset_y);
						vp_points[2] = new ImGearPoint(calloutTail.X+offset_x, calloutTail.Y+offset_y);
						break;
				}
				int nLineWidth;
				if (Callout.Line != null && Callout.Line.Color != null)
					nLineWidth = Callout.Line.Width;
				else if (Border != null && Border.Color != null)
					nLineWidth = Border.Width;
				else
					nLineWidth = 0;
				for ( int i = 1; i < vp_points.Length; ++i)
				{
					rbm.AddLineCap(vp_points[0], vp_points[i], nLineWidth, ImGearARTCapStyle.Flat);
					rbm.AddLineCap(vp_points[i], vp_points[0], nLineWidth, ImGearARTCapStyle.Flat);
				}
			}

			// take selection point(s) into account
			rbm.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);

			return rbm.GetBounds();      
		}

		/// <summary>Begins editing this text ART mark.</summary>
		/// <param name="pageView">An ImGearPageDisplayEx object that is the pageView in which this ART mark is being edited.</param>
		/// <param name="pageDisplay">An ImGearPageDisplay object that is the display object for pageView.</param>
		/// <returns>true if the ART mark begins editing successfully; otherwise false.</returns>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		/// <seealso cref="ImageGear.ART.ImGearARTText.EndEdit"/>
		public bool BeginEdit(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay)
		{
			CheckAccess(ImGearARTAccessRights.Edit);
            bool bRet = true;
            try
            {
                Graphics editGraph = ((System.Windows.Forms.UserControl)(pageView)).CreateGraphics();
                PageCoordinateConverter dt = new PageCoordinateConverter(pageView, pageDisplay, (ImGearARTPage)(pageDisplay.ARTPage), editGraph, 0, 0);
                Rectangle markRect = dt.ToScreenRectangle(Bounds);
                m_editor_ctrl = new TextBox();
                m_editor_ctrl.Multiline = true;
                m_editor_ctrl.BorderStyle = BorderStyle.FixedSingle;
                if (TextType == ImGearARTTextType.FILE_NAME)
                    m_editor_ctrl.Text = m_actual_text;
                else
                    m_editor_ctrl.Text = Text;
                m_editor_ctrl.ForeColor = Color.FromArgb(TextColor.Red, TextColor.Green, TextColor.Blue);
                if (FillColor != null)
                    m_editor_ctrl.BackColor = Color.FromArgb(FillColor.Red, FillColor.Green, FillColor.Blue);
                else
                    m_editor_ctrl.BackColor = Color.White;
                m_editor_ctrl.Font = dt.ScaleFont(m_text.Font, PageCoordinateConverter.DefaultDpi);
                editGraph.Dispose();
                if (AutoSize)
                {
                    m_editor_ctrl.Left = markRect.Left - m_editor_ctrl.Margin.Left;
                    m_editor_ctrl.Top = markRect.Top - m_editor_ctrl.Margin.Top;
                    m_editor_ctrl.Width = markRect.Width + m_editor_ctrl.Margin.Left + m_editor_ctrl.Margin.Right + 10;
                    m_editor_ctrl.Height = markRect.Height + m_editor_ctrl.Margin.Top + m_editor_ctrl.Margin.Bottom + 1;
                    m_editor_ctrl.Tag = new SizeF(m_editor_ctrl.Width, m_editor_ctrl.Height);
                    m_editor_ctrl.TextChanged += new EventHandler(ResizeTextBox);
                }
                else
                {
                    m_editor_ctrl.Bounds = markRect;
                }
                ((System.Windows.Forms.UserControl)pageView).Controls.Add(m_editor_ctrl);
                ((System.Windows.Forms.UserControl)pageView).Update();
                m_editor_ctrl.Focus();
            }
            catch (Exception)
            {
                bRet = false;
                EndEdit(pageView);
            }
            return bRet;
		}

		/// <summary>Ends editing this ART mark.</summary>
		/// <param name="pageView">An ImGearPageDisplayEx object that is the pageView in which this ART mark is being edited.</param>
		/// <remarks><p><b>Required state:</b> Open.</p></remarks>
		/// <exception cref="InvalidOperationException">The document is closed.</exception>
		/// <seealso cref="ImageGear.ART.ImGearARTText.BeginEdit"/>
		public void EndEdit(IImGearScrollableView pageView)
		{
			CheckAccess(ImGearARTAccessRights.Edit);
            if (m_editor_ctrl != null)
            {
                if (TextType == ImGearARTTextType.FILE_NAME)
                    m_actual_text = m_editor_ctrl.Text;
                else
                    Text = m_editor_ctrl.Text;
            }
            ((System.Windows.Forms.UserControl)pageView).Controls.Remove(m_editor_ctrl);
            if (m_editor_ctrl != null)
                m_editor_ctrl.Dispose();
            ((System.Windows.Forms.UserControl)pageView).Update();
            m_editor_ctrl = null;
		}

		/// <summary>Gets the recommended size that this text should be resized to so the whole text can fit into this text's bounding rectangle.</summary>
		/// <param name="pageView">The ImGearPageDisplayEx that is supposed to host this ART text and make it viewable to users. It can be null if the ART mark is embedded with some ImGearRasterViewBase based objects rather than a Windows UserControl.</param>
		/// <param name="pageDisplay">The ImGearPageDisplay that is the PageDisplay object for <i>pageView</i>.</param>
		/// <param name="autoFitMode">A value that indicates how to adjust this ART text's size, for example maintaining width and width to fit into the text; by default both the height and the width are adjusted.</param> 
		/// <returns>An ImGearSize structure that specifies the recommended size for this text ART mark.</returns>
		public ImGearSize GetAutoFitSize(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay, ImGearARTTextAutoFitMode autoFitMode)
		{
			ImGearRectangle markBounds = Bounds;
			string actualText = ActualText;
			if (actualText.Length == 0 || pageDisplay == null)
				return new ImGearSize { cX = markBounds.Width, cY = markBounds.Height }; 

			// To prevent GDI+ exception 'Additional information: Parameter is not valid.' (when string is too long)
			int MAX_LENGTH = 65535;
			if (actualText.Length > MAX_LENGTH)
				actualText = actualText.Remove(MAX_LENGTH, actualText.Length - MAX_LENGTH);

			Graphics graph = null;
            Bitmap bitmap = null;
            if (pageView != null && pageView is System.Windows.Forms.UserControl)
            {
                graph = ((System.Windows.Forms.UserControl)pageView).CreateGraphics();
            }
            else
            {
                try
                {
                    bitmap = new Bitmap(markBounds.Width, markBounds.Height);
                }
                catch (ArgumentException)
                {
                    return new ImGearSize { cX = markBounds.Width, cY = markBounds.Height }; 
                }
                graph = Graphics.FromImage(bitmap);                                   
            }

			//Sometimes the rectangles we're dealing with are zero size thus making them non well formed.
			//Normalization does not take care of this at the moment so we ignore the possibility of
			//attempting to draw within such marks for the time being.

			ImGearARTThickness padding = Padding;
			if (padding != new ImGearARTThickness(0))
			{
				markBounds.Left = markBounds.Left + padding.Left;
				markBounds.Top = markBounds.Top + padding.Top;
				markBounds.Right = markBounds.Right - padding.Right;
				markBounds.Bottom = markBounds.Bottom - padding.Bottom;
				if (!markBounds.IsWellFormed())
				{
					markBounds.Right = markBounds.Left;
					markBounds.Bottom = markBounds.Top;
					graph.Dispose();
					if (bitmap != null) bitmap.Dispose();
					return new ImGearSize { cX = markBounds.Width, cY = markBounds.Height }; 
				}
			}
            ImGearARTPage page = ParentGroup == null || ParentGroup.ParentPage == null ? (ImGearARTPage)(pageDisplay.ARTPage) : ParentGroup.ParentPage;
			PageCoordinateConverter dt = new PageCoordinateConverter(pageView, (ImGearPageDisplay)pageDisplay, page, graph, 0, 0);
			StringFormat format = System.Drawing.StringFormat.GenericTypographic;

			switch(AlignmentH)
			{
				case ImGearAlignmentHModes.CENTER:
					format.Alignment = System.Drawing.StringAlignment.Center;
					break;
				case ImGearAlignmentHModes.RIGHT:
					format.Alignment = System.Drawing.StringAlignment.Far;
					break;
				default:
					format.Alignment = System.Drawing.StringAlignment.Near;
					break;
			}

			switch(AlignmentV)
			{
				case ImGearAlignmentVModes.CENTER:
					format.LineAlignment = System.Drawing.StringAlignment.Center;
					break;
				case ImGearAlignmentVModes.BOTTOM:
					format.LineAlignment = System.Drawing.StringAlignment.Far;
					break;
				default:
					format.LineAlignment = System.Drawing.StringAlignment.Near;
					break;
			}
			Rectangle markRect = dt.ToScreenRectangle(markBounds);
			SizeF layout_size = new SizeF(markRect.Width, markRect.Height);
			SizeF preferred_size = layout_size;
			Font font = dt.ScaleFont(m_text.Font, PageCoordinateConverter.DefaultDpi); //true font size
			graph.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			
			switch(autoFitMode)
			{
				case ImGearARTTextAutoFitMode.AdjustHeight:
					{
						//only adjust height
						// measure text according to the current layout width
						preferred_size = graph.MeasureString(actualText, font, (int)layout_size.Width, format);
						break;
					}
				case ImGearARTTextAutoFitMode.None:
					break;
				default:
					{
						preferred_size = ImGearARTText.MeasureTextExact(actualText, font, format, graph);
						break;
					}
			}

			ImGearOrientation orient = ImGearOrientation.L(dt.Orientation, Orientation);
			if (!IsPortrait(orient.Value)) //XOR: reverse width and height
				preferred_size = new SizeF(preferred_size.Height, preferred_size.Width);

			//convert preferred_size from adaptedPixels to imagePixels
			Size preferredSize = dt.MeasureSizeByRect(new ImGearSize { cX = (int)preferred_size.Width, cY = (int)preferred_size.Height });

			//Width and Height now are different or perhaps same because of text size we expect
			switch(autoFitMode)
			{
				case ImGearARTTextAutoFitMode.AdjustWidth | ImGearARTTextAutoFitMode.AdjustHeight:
					markBounds.Right = markBounds.Left + preferredSize.Width;
					markBounds.Bottom = markBounds.Top + preferredSize.Height;
					break;
				case ImGearARTTextAutoFitMode.AdjustHeight:
					markBounds.Bottom = markBounds.Top + preferredSize.Height;
					break;
				case ImGearARTTextAutoFitMode.AdjustWidth:
					markBounds.Right = markBounds.Left + preferredSize.Width;
					break;
			}
			graph.Dispose();
			if (bitmap != null)
				bitmap.Dispose();

			if (padding != new ImGearARTThickness(0))
			{
				markBounds.Left = markBounds.Left - padding.Left;
				markBounds.Top = markBounds.Top - padding.Top;
				markBounds.Right = markBounds.Right + padding.Right;
				markBounds.Bottom = markBounds.Bottom + padding.Bottom;
			}

			return new ImGearSize { cX = markBounds.Width, cY = markBounds.Height };
		}

        // Measures the text and replaces the width reported by MeasureString, which includes extra
        // space, with the width of the bounds of the measured character range.
        private static SizeF MeasureTextExact(string text, Font font, StringFormat format, Graphics graph)
        {
          SizeF size = graph.MeasureString(text, font, 0, format);

          CharacterRange[] cr ={new CharacterRange(0,text.Length)} ;
          Region[] getCharRange = new Region[1];
          RectangleF  measureRectangle = new RectangleF();
          format.SetMeasurableCharacterRanges(cr);
          getCharRange = graph.MeasureCharacterRanges(text, font, measureRectangle, format);
          measureRectangle = getCharRange[0].GetBounds(graph);
          size.Width = measureRectangle.Width;
          return size;
        }                 

		void ResizeTextBox(object sender, EventArgs e)
		{
			using (Graphics graph = m_editor_ctrl.CreateGraphics())
			{
				string text = m_editor_ctrl.Text;
				StringFormat format = System.Drawing.StringFormat.GenericTypographic;
				if (!string.IsNullOrEmpty(text))
				{
                    // Graphics.MeasureString doesn't return height for text ending with a line break.
					if (text[text.Length-1] == '\n') 
						text += StringTable.GetString(1203);
				}
				SizeF bounds = graph.MeasureString(text, m_editor_ctrl.Font, 0, format);

				SizeF oldSize = (SizeF)m_editor_ctrl.Tag;
				bounds.Width = bounds.Width + (m_editor_ctrl.Margin.Left + m_editor_ctrl.Margin.Right + 10);
				bounds.Height = bounds.Height + (m_editor_ctrl.Margin.Top + m_editor_ctrl.Margin.Bottom + 1);
				
				bounds.Width = Math.Max(bounds.Width, oldSize.Width);
				bounds.Height = Math.Max(bounds.Height, oldSize.Height);
				
				m_editor_ctrl.Width = (int)bounds.Width + 1;
                m_editor_ctrl.Height = (int)bounds.Height + 1;
			}
		}
        /// <summary>Returns the number of text characters that cannot be contained within the layout rectangle setting for the text mark.</summary>
        /// <param name="pageView">The ImGearPageDisplayEx that is supposed to host this ART text and make it viewable to users. It can be null if the ART mark is embedded with some ImGearRasterViewBase based objects rather than a Windows UserControl.</param>
        /// <param name="pageDisplay">The ImGearPageDisplay that is the PageDisplay object for <i>pageView</i>.</param>
        /// <returns>Zero or a positive integer number. Zero indicates that the mark's text fits inside its bounds. A positive integer indicates that it overflowed by that many text characters. A negative integer value indicates error.</returns>
        public int GetOverflowedTextLength(IImGearScrollableView pageView, IImGearPageDisplay pageDisplay)
        {
            string actualText = ActualText;
            if (actualText.Length == 0 || pageDisplay == null)
                return 0;
            ImGearRectangle markBounds = Bounds;

            // To prevent GDI+ exception 'Additional information: Parameter is not valid.' (when string is too long)
            int MAX_LENGTH = 65535;
            if (actualText.Length > MAX_LENGTH)
                actualText = actualText.Remove(MAX_LENGTH, actualText.Length - MAX_LENGTH);

            Graphics graph = null;
            Bitmap bitmap = null;
            if (pageView != null && pageView is System.Windows.Forms.UserControl)
            {
                graph = ((System.Windows.Forms.UserControl)pageView).CreateGraphics();
            }
            else
            {
                try
                {
                    bitmap = new Bitmap(markBounds.Width, markBounds.Height);
                }
                catch (ArgumentException)
                {
                    return 0;
                }
                graph = Graphics.FromImage(bitmap);
            }

            //Sometimes the rectangles we're dealing with are zero size thus making them non well formed.
            //Normalization does not take care of this at the moment so we ignore the possibility of
            //attempting to draw within such marks for the time being.

            ImGearARTThickness padding = Padding;
            if (padding != new ImGearARTThickness(0))
            {
                markBounds.Left = markBounds.Left + padding.Left;
                markBounds.Top = markBounds.Top + padding.Top;
                markBounds.Right = markBounds.Right - padding.Right;
                markBounds.Bottom = markBounds.Bottom - padding.Bottom;
                if (!markBounds.IsWellFormed())
                {
                    markBounds.Right = markBounds.Left;
                    markBounds.Bottom = markBounds.Top;
                    graph.Dispose();
                    if (bitmap != null) bitmap.Dispose();
                    return 0;
                }
            }
            ImGearARTPage page = ParentGroup == null || ParentGroup.ParentPage == null ? (ImGearARTPage)(pageDisplay.ARTPage) : ParentGroup.ParentPage;
            PageCoordinateConverter dt = new PageCoordinateConverter(pageView, (ImGearPageDisplay)pageDisplay, page, graph, 0, 0);
            StringFormat format = System.Drawing.StringFormat.GenericTypographic;

            switch (AlignmentH)
            {
                case ImGearAlignmentHModes.CENTER:
                    format.Alignment = System.Drawing.StringAlignment.Center;
                    break;
                case ImGearAlignmentHModes.RIGHT:
                    format.Alignment = System.Drawing.StringAlignment.Far;
                    break;
                default:
                    format.Alignment = System.Drawing.StringAlignment.Near;
                    break;
            }

            switch (AlignmentV)
            {
                case ImGearAlignmentVModes.CENTER:
                    format.LineAlignment = System.Drawing.StringAlignment.Center;
                    break;
                case ImGearAlignmentVModes.BOTTOM:
                    format.LineAlignment = System.Drawing.StringAlignment.Far;
                    break;
                default:
                    format.LineAlignment = System.Drawing.StringAlignment.Near;
                    break;
            }
            Rectangle markRect = dt.ToScreenRectangle(markBounds);
            SizeF layout_size = new SizeF(markRect.Width, markRect.Height);            
            Font font = dt.ScaleFont(m_text.Font, PageCoordinateConverter.DefaultDpi); //true font size

            graph.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            graph.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            int charactersFitted, linesFilled;
            graph.MeasureString(actualText, font, layout_size, format, out charactersFitted, out linesFilled);
            int numOverflow = actualText.Length - charactersFitted;

            graph.Dispose();
            if (bitmap != null)
                bitmap.Dispose();

            return numOverflow;
        }
	}
}
