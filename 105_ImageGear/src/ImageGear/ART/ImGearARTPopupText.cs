/*
 * Implements a popup-text annotation mark whose state lives in one XML storage object, m_xml;
 * nearly every property reads or writes that object after an access-right check and raises a
 * change notification with old and new values. When drawn, the mark shows a small icon centred on
 * its anchor point: the view's raster page through a cached page display if there is one,
 * otherwise an embedded GIF. When the mark is open, it also builds a temporary text mark from the
 * same XML data, draws it, and copies that text mark's bounds back. Text is either literal or,
 * when the text type is file name, a path whose file contents are loaded into m_fileText and
 * exposed through ActualText. BeginEdit must come before EndEdit, because EndEdit takes the edited
 * text from the temporary text mark that BeginEdit created.
 */
using System;
using System.Text;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;
using System.Drawing;
using System.IO; 
using System.Reflection;
using AnnotationConversion;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Drawing.Point;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;

namespace ImageGear.ART
{
	/// <summary>
	/// The anchor is stored as an offset from the top-left of the bounds, so the icon centre in
	/// page coordinates is (Bounds.Left + AnchorX, Bounds.Top + AnchorY), and moving the bounds
	/// also moves the icon.
	/// </summary>
	public class ImGearARTPopupText : ImGearARTMark, IImGearARTPopupText
	{ 
        #region Internal Members
 
        /// <summary>
        /// Replaces the default storage made by the field initializer with the given XML object. If
        /// that object's text type is file name, the file is read at once so ActualText has
        /// contents before any property is set.
        /// </summary>
        internal ImGearARTPopupText(ImGearARTPopupTextXML xml) : base( ImGearARTMarkType.POPUPTEXT)
        { 
            m_xml = xml;
            if (TextType == ImGearARTTextType.FILE_NAME)
                LoadFileContents(); 
        } 

        /// <summary>
        /// The field initializer has already created m_xml before this body runs, so Bounds can be
        /// written directly. Text goes through its property, which checks the Edit right and raises
        /// a change event. The trailing load only happens when the default text type from the
        /// storage factory is file name.
        /// </summary>
        public ImGearARTPopupText(IImGearRectangle rect, string text, IImGearRGBQuad textColor) : base(ImGearARTMarkType.POPUPTEXT)
        {
            m_xml.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            TextColor = textColor;
            Text = text;
            if (TextType == ImGearARTTextType.FILE_NAME)
                LoadFileContents();
        }

        /// <summary>
        /// Text is set before TextType, so changing the type to file name inside the TextType
        /// setter already loads the file using the new Text as the path; the final check then reads
        /// the same file again.
        /// </summary>
        public ImGearARTPopupText(IImGearRectangle rect, string text, IImGearRGBQuad textColor, ImGearARTTextType textType, int textOpacity, IImGearRGBQuad fillColor, ImGearARTBorder border, bool isBorderShaded, int opacity, string fontName, float fontSize, ImGearARTFontStyles fontStyle, ImGearARTPin pin, ImGearARTCallout callout) : base(ImGearARTMarkType.POPUPTEXT)
        {
            m_xml.Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
            TextColor = textColor;
            Text = text;
            TextType = textType;
            TextOpacity = textOpacity;
            FillColor = fillColor;
            Border = border;
            Opacity = opacity;
            FontName = fontName;
            FontSize = fontSize;
            FontStyleART = fontStyle;
            if (TextType == ImGearARTTextType.FILE_NAME)
                LoadFileContents();
        }

        /// <summary>
        /// Flattens the mark into a MarkData record: bounds, text colour, border width and style
        /// only when a border exists, the font as a log font, and the raw Text (the path itself for
        /// file-name types) wrapped in a ByteBlockText under a string-table key.
        /// </summary>
        internal override void SaveData(MarkData data)
        {
            data.Bounds = ArtPageConverter.RectangleFromXml(m_xml.Bounds);
            data.Color = new ImGearRGBQuad(TextColor);
            if (Border != null)
            {
                data.Width = Border.Width;
                data.Style = (int)Border.Style;
            }
            // Only a flag is written, not the level: for example, opacity 128 sets data.Opacity to
            // 1, while 255 leaves the record's own value untouched.
            if (Opacity < 255)
                data.Opacity = 1;
            ArtPageConverter.ApplyFontToLogFont(m_xml.Font, data);
            ByteBlockText rtfData = new ByteBlockText();
            rtfData.Text = Text;
            data.AddValue(StringTable.GetString(754), rtfData);
        }
 
        internal ImGearARTPopupTextXML GetXml() 
        {
            return m_xml; 
        }

		internal override object GetStorageValue()
		{
			return GetXml();
		}

        /// <summary>
        /// If Text names an existing file, the whole file is read and decoded as UTF-8 into
        /// m_fileText. If the file does not exist, or any exception is thrown, m_fileText falls
        /// back to the Text string itself, so ActualText never becomes null just because a read
        /// failed.
        /// </summary>
        private void LoadFileContents()
        {
            try
            {
                if (File.Exists(Text))
                {
                    FileStream fsr = File.OpenRead(Text);
                    using (fsr)
                    {
                        byte[] bytes = new byte[fsr.Length];
                        UTF8Encoding utf8 = new UTF8Encoding(true);
                        int number = fsr.Read(bytes, 0, bytes.Length);
                        m_fileText = utf8.GetString(bytes); 
                    }
                }
                else
                    m_fileText = Text; 
            }
            catch (System.Exception)
            {
                m_fileText = Text;
            } 
        } 

		/// <summary>
		/// The page display is cached across calls. It is created on first use, re-pointed when the
		/// view's raster page changes, and dropped when there is no raster page. That choice
		/// decides both which icon is drawn here and what GetDisplaySize returns.
		/// </summary>
		internal override void Draw(ViewState state, Graphics graphics)
		{
			ImGearRectangle rect = new ImGearRectangle(Bounds);
			state.Owner.ToScreenRectangle(rect);
 
            if (state.RasterPage != null)
            {
                if (m_pageDisplay == null)
                    m_pageDisplay = new ImGearPageDisplay((ImGearPage)state.RasterPage, ImGearPageDisplay.HB());
                else if (m_pageDisplay.Page != state.RasterPage)
                    m_pageDisplay.Page = (ImGearPage)state.RasterPage; 
            }
            else
                m_pageDisplay = null; 

			// The absolute anchor point is converted to screen coordinates and used as the centre
			// of the icon.
			Point center = state.Owner.ToScreenPoint(new ImGearPoint(Bounds.Left + AnchorX, Bounds.Top + AnchorY));

            // Device and clip rectangles form a DIB-sized box centred on the anchor. For example,
            // centre (100,50) with a 31x26 DIB gives left 85, top 37, right 115, bottom 63,
            // because integer halves of 31 and 26 are 15 and 13.
            if (m_pageDisplay != null)
            {
                int width = m_pageDisplay.Page.DIB.Width;
                int height = m_pageDisplay.Page.DIB.Height;
                m_pageDisplay.Layout.DeviceRect.Left = center.X - (width/2);
                m_pageDisplay.Layout.DeviceRect.Top = center.Y - (height/2);
                m_pageDisplay.Layout.DeviceRect.Right = center.X + (width / 2);
                m_pageDisplay.Layout.DeviceRect.Bottom = center.Y + (height / 2);
                m_pageDisplay.Layout.ClipRect.Left = center.X - (width / 2);
                m_pageDisplay.Layout.ClipRect.Top = center.Y - (height / 2);
                m_pageDisplay.Layout.ClipRect.Right = center.X + (width / 2);
                m_pageDisplay.Layout.ClipRect.Bottom = center.Y + (height / 2);
                m_pageDisplay.Background.Mode = ImGearBackgroundModes.None;
                m_pageDisplay.Layout.FitMode = ImGearFitModes.ActualSize;     // No scaling
                // The icon is only drawn when InternalUseOnly returns an ImGearPageDisplay;
                // otherwise this branch draws nothing for the icon.
                if (m_pageDisplay.InternalUseOnly() is ImGearPageDisplay)
                {
                    ImGearPageDisplay display = (ImGearPageDisplay)m_pageDisplay.InternalUseOnly();
                    display.YC(
                        state.View,
                        graphics,
                        state.IsHighlighted,
                        false,
                        state.Handle);
                }
            }else{
                // There is no specified HDIB so display the default icon.

                // Fetch the default icon from the embedded resources.
                Assembly assembly = Assembly.GetExecutingAssembly();
                // In this branch m_pageDisplay is null, so GetDisplaySize returns its 31x26
                // fallback, and the embedded GIF is drawn into a box of that size centred on the
                // anchor.
                using (Stream stream = assembly.GetManifestResourceStream("ImageGear.ART.defaultIcons.popup.gif"))
                using (Image defaultImage = Image.FromStream(stream))
                {
                
                // Fetch the image size.
                IImGearSize arstSize = GetDisplaySize();
                
                // The whole image is the source and the display size is the destination, so the
                // GIF is stretched to 31x26 if its own size differs.
                Rectangle src = new Rectangle(0, 0, defaultImage.Width, defaultImage.Height);
                Rectangle dst = new Rectangle(
                    center.X - arstSize.cX / 2,
                    center.Y - arstSize.cY / 2,
                    arstSize.cX,
                    arstSize.cY);
                
                // Draw the new rectangle.
                graphics.DrawImage(defaultImage, dst, src, GraphicsUnit.Pixel);
                }
            }

			// An open popup draws a temporary text mark built from the current XML. Whatever
			// position and size that text mark holds after drawing become this mark's bounds, and
			// a change notification is raised only for the values that differ.
			if (this.IsOpen)
			{
				ImGearARTText text = CreateTextMark();  
				text.Draw(state, graphics);
				SetBoundsFromText(text.X, text.Y, text.Width, text.Height);
			}
		}

		internal override void DrawSelection(ViewState state, Graphics graphics)
		{
			base.DrawSelection(state, graphics);
		}

		/// <summary>
		/// Visitor-based drawing. m_pageDisplay is passed by ref, so the visitor may replace or
		/// clear the cached display; with a null visitor nothing is drawn.
		/// </summary>
		internal override void Draw(MarkVisitor visitor, MarkBase markBase, UnitConverter converter)
		{
			if (visitor != null)
                visitor.Visit(this, markBase, converter, ref m_pageDisplay);
		}

 
		/// <summary>
		/// Hit testing goes through the page-level default visitor; when none is set, the point
		/// always counts as outside.
		/// </summary>
		internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint testPoint, MarkBase markBase, UnitConverter converter, bool forceSelection)
		{
			MarkVisitor visitor = ImGearARTPage.Defaults; 
			if (visitor != null)
				return visitor.HitTest(this, testPoint, markBase, converter, forceSelection);
			return ImGearARTMarkHitTest.OUTSIDE;
		}

		/// <summary>
		/// The icon box is built in screen pixels from GetDisplaySize and is not scaled by zoom.
		/// The icon is tested first; the text bounds count only when the popup is open. For
		/// example, centre (100,50) with size 31x26 gives the box (85,37,31,26), so the point
		/// (90,40) is on the mark.
		/// </summary>
		internal override ImGearARTMarkHitTest HitTestByRendering(ImGearPoint testPoint, ViewState state, bool forceSelection)
		{
            Point center = state.Owner.ToScreenPoint(new ImGearPoint(X + AnchorX, Y + AnchorY));
            IImGearSize arstSize = GetDisplaySize();
            ImGearRectangle arstRect = new ImGearRectangle(
                center.X - arstSize.cX / 2,
                center.Y - arstSize.cY / 2,
                arstSize.cX,
                arstSize.cY);
            // Computed even when the popup is closed, but used only in the open case below.
            Rectangle rect = state.Owner.ToScreenRectangle(Bounds);
            
            Point pointTest = new Point(testPoint.X, testPoint.Y);
            if (arstRect.Contains(testPoint))
				return ImGearARTMarkHitTest.ONMARK;
			if (IsOpen)
			{
                if (rect.Contains(pointTest))
					return ImGearARTMarkHitTest.ONMARK;
			}
			return ImGearARTMarkHitTest.OUTSIDE;
		}

		internal override void InitializeType(ImGearARTMarkType type)
		{
			m_xml.Mark.Type = (int)type;
		}

		/// <summary>
		/// Pushes the user data and attribute values into the XML mark header so the storage object
		/// is current before it is persisted. Nothing happens when the storage or its header is
		/// null.
		/// </summary>
		internal override void Refresh()
		{
            if (m_xml != null && m_xml.Mark != null)
            {
			    m_xml.Mark.UserData = SerializeUserData();
			    SaveAttributes(m_xml.Mark);
            }
		}

		/// <summary>
		/// The reverse of Refresh. The cached user data is cleared first, then restored only from
		/// non-empty XML user data, and attributes are loaded afterwards.
		/// </summary>
		internal override void Attach(LoadEventsHolder events)
		{
			this.userDataValue = null;
			if (m_xml != null && m_xml.Mark != null && m_xml.Mark.UserData != null)
			{
				if (m_xml.Mark.UserData.Length > 0)
				{
					SetUserDataText(m_xml.Mark.UserData);
				}
			}
			if (m_xml != null && m_xml.Mark != null)
				LoadAttributes(m_xml.Mark);
		}
        /// <summary>
        /// Returns the DIB size of the cached page display; if the display, its page or its DIB is
        /// null, it returns a fixed 31x26. Because the cache is set in Draw, the result depends on
        /// whether Draw has run and with which raster page.
        /// </summary>
        internal IImGearSize GetDisplaySize()
        {
            if (m_pageDisplay != null)
            {
                if (m_pageDisplay.Page != null)
                {
                    if (m_pageDisplay.Page.DIB != null)
                    {
                        ImGearSize arstSize = new ImGearSize();
                        arstSize.cX = m_pageDisplay.Page.DIB.Width;
                        arstSize.cY = m_pageDisplay.Page.DIB.Height;
                        return arstSize;
                    }
                }
            }

            ImGearSize defaultArstSize = new ImGearSize();
            defaultArstSize.cX = 31;
            defaultArstSize.cY = 26;
            return defaultArstSize;
        }

		/// <summary>
		/// Builds a fresh text-mark XML from this mark's styling. The bounds go in as a new rect
		/// object, so moving or resizing the text mark does not touch m_xml.Bounds; Draw copies
		/// bounds back explicitly through SetBoundsFromText.
		/// </summary>
		internal ImGearARTText CreateTextMark()
		{
			int x = X;
			int y = Y; 
			ImGearARTXMLrect xmlRect = new ImGearARTXMLrect(); 
			xmlRect.X = x;
			xmlRect.Y = y;
			xmlRect.Width = Width;
			xmlRect.Height = Height;

			// GetStorageValue returns m_xml, so this is the popup's own storage.
			ImGearARTPopupTextXML popupTextXml = (ImGearARTPopupTextXML)GetStorageValue();
			ImGearARTTextXML textXml = new ImGearARTTextXML();
			textXml.Alignment = popupTextXml.Alignment;
			textXml.Border = popupTextXml.Border;
			textXml.Bounds = xmlRect;
			textXml.FillColor = popupTextXml.FillColor;
			textXml.Font = popupTextXml.Font;
			textXml.AutoSize = popupTextXml.AutoSize;
			textXml.Mark = popupTextXml.Mark;
			textXml.Opacity = popupTextXml.Opacity;
			textXml.Orientation = popupTextXml.Orientation;
            textXml.Padding = popupTextXml.Padding;
			// Text, not ActualText, is handed over together with TextType, so for file-name types
			// the text mark receives the path and does its own interpretation.
			textXml.Text = popupTextXml.Text;
			textXml.TextColor = popupTextXml.TextColor;
			textXml.TextOpacity = popupTextXml.TextOpacity;
			textXml.TextTrimming = popupTextXml.TextTrimming;
			textXml.TextType = popupTextXml.TextType;

			return new ImGearARTText(textXml);
		}

        /// <summary>
        /// Writes m_xml.Bounds directly, bypassing the X/Y/Width/Height setters. That means no
        /// access check is made here, and only the components that changed raise a notification,
        /// without old or new values.
        /// </summary>
        internal void SetBoundsFromText(int x, int y, int width, int height)
        {
            if (m_xml.Bounds.X != x)
            {
                m_xml.Bounds.X = x;
                OnPropertyChanged("X");
            }
            if (m_xml.Bounds.Y != y)
            {
                m_xml.Bounds.Y = y;
                OnPropertyChanged("Y");
            }
            if (m_xml.Bounds.Width != width)
            {
                m_xml.Bounds.Width = width;
                OnPropertyChanged("Width");
            }
            if (m_xml.Bounds.Height != height)
            {
                m_xml.Bounds.Height = height;
                OnPropertyChanged("Height");
            }
        }
        #endregion Internal Members

        #region ImGearARTMark Composite

        #region Properties

        public override ImGearARTSelectionType SelectionType
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return ImGearARTSelectionType.Rectangle;
			} 
		}

		#endregion Properties
		#region Methods  
        /// <summary>
        /// Offsets are added straight to the bounds; the anchor is relative, so the icon moves with
        /// them. Property notifications are raised only for non-zero axes, while OnMarkMoved is
        /// raised every time, even for (0,0).
        /// </summary>
        public override void Move(int offsetX, int offsetY)
        {
            CheckAccess(ImGearARTAccessRights.Move);

            m_xml.Bounds.X += offsetX;
            m_xml.Bounds.Y += offsetY;

            if (offsetX != 0)
                OnPropertyChanged("X");
            if (offsetY != 0)
                OnPropertyChanged("Y");
            OnMarkMoved(offsetX, offsetY);
        }
        /// <summary>
        /// The rectangle and the absolute anchor are rotated separately, then the anchor is stored
        /// again as an offset from the new top-left. For example, X=10 with AnchorX=5 is absolute
        /// 15; if rotation yields left 40 and anchor x 47, AnchorX becomes 7. The setters used here
        /// check the Move, Resize and Edit rights.
        /// </summary>
        public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
        {
            ImGearRectangle newBounds = ArtPageConverter.RectangleFromXml(m_xml.Bounds);
            ImGearPoint pointAnchor = new ImGearPoint(m_xml.Bounds.X + m_xml.AnchorX, m_xml.Bounds.Y + m_xml.AnchorY);
            newBounds = RotateRectangle(center, newBounds, rotationAngle);
            pointAnchor = RotatePoint(center, pointAnchor, rotationAngle);

            CanUndo();
            X = newBounds.Left;
            Y = newBounds.Top;
            Width = newBounds.Width;
            Height = newBounds.Height;
            AnchorX = pointAnchor.X - newBounds.Left;
            AnchorY = pointAnchor.Y - newBounds.Top;

            Orientation = CombineOrientation((ImGearOrientationModes)m_xml.Orientation, rotationAngle);

            bool modified = CanRedo();
            OnMarkRotated(center, rotationAngle);
        }
        /// <summary>
        /// Same pattern as Rotate: the rectangle and the absolute anchor are flipped, the anchor is
        /// made relative again, and the orientation is combined with the flip mode.
        /// </summary>
        public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
        {
            ImGearRectangle newBounds = ArtPageConverter.RectangleFromXml(m_xml.Bounds);
            ImGearPoint pointAnchor = new ImGearPoint(m_xml.Bounds.X + m_xml.AnchorX, m_xml.Bounds.Y + m_xml.AnchorY);
            newBounds = FlipRectangle(center, newBounds, flipMode);
            pointAnchor = FlipPoint(center, pointAnchor, flipMode);

            bool canUndo = CanUndo();

            X = newBounds.Left;
            Y = newBounds.Top;
            Width = newBounds.Width;
            Height = newBounds.Height;
            AnchorX = pointAnchor.X - newBounds.Left;
            AnchorY = pointAnchor.Y - newBounds.Top;

            Orientation = CombineOrientation((ImGearOrientationModes)m_xml.Orientation, flipMode);
            CanRedo();
            OnMarkFlipped(center, flipMode);
        }
        /// <summary>
        /// All property changes made here are grouped into one history entry when grouping could be
        /// started. Font size is scaled with ScaleSize, while padding and border width use the
        /// ceiling variant; padding and border are skipped when the XML has none.
        /// </summary>
        public override void Scale(double scaleX, double scaleY)
        {
            bool grouping = TryBeginGroupingHistory();

            ImGearRectangle newBounds = ArtPageConverter.RectangleFromXml(m_xml.Bounds);
            newBounds = ScaleRectangle(newBounds, scaleX, scaleY);
            X = newBounds.Left;
            Y = newBounds.Top;
            Width = newBounds.Width;
            Height = newBounds.Height;
                
            FontSize = ScaleSize(m_xml.Font.Size, scaleX, scaleY);
            
            if (m_xml.Padding != null)
            {
                Padding = new ImGearARTThickness(
                        ScaleSizeCeiling(m_xml.Padding.Left, scaleX, scaleY),
                        ScaleSizeCeiling(m_xml.Padding.Top, scaleX, scaleY),
                        ScaleSizeCeiling(m_xml.Padding.Right, scaleX, scaleY),
                        ScaleSizeCeiling(m_xml.Padding.Bottom, scaleX, scaleY));
            }

            if (m_xml.Border != null)
                Border.Width = ScaleSizeCeiling(m_xml.Border.Width, scaleX, scaleY);

            // The group is closed only if this call opened it, so a scale nested inside an outer
            // group leaves that group open.
            if (grouping)
            {
                bool modified = TryEndGroupingHistory();
            }

            OnMarkScaled(scaleX, scaleY);
        }
        /// <summary>
        /// Computes the dirty area. The icon size comes from the embedded GIF when the resource
        /// stream exists and falls back to 31x26 otherwise, and is then scaled by the DPI ratio.
        /// The icon box is grown by one pixel on every side, and an open popup adds its
        /// border-padded bounds and selection outline.
        /// </summary>
        public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
        {
            // We can't use m_pageDisplay since it could be out of date.  It's also just a
            // preview that we don't want to keep around in memory. NOTE - For simplicity,
            // we're just going to stick with the width x height of the default callout icon.

            // Temporary rendering area to determine dirty rectangles
            AnnotationGeometry render = new AnnotationGeometry(pageDisplay);

            // Fetch the default icon from the embedded resources.
            int width = 31;
            int height = 26;
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                using (Stream stream
                               = assembly.GetManifestResourceStream(
                                      "ImageGear.ART.defaultIcons.popup.gif"))
                {
                    // Load the image.
                    if (stream != null)
                    {
                        using (Image defaultImage = Image.FromStream(stream))
                        {
                            width = defaultImage.Width;
                            height = defaultImage.Height;
                        }
                    }
                }
            }

            // The icon size is multiplied by the ratio and truncated; for example, a ratio of 2
            // turns 31x26 into 62x52.
            float temp = UnitConverter.SourceDpi / UnitConverter.TargetDpi;
            width = (int)(width * temp);
            height = (int)(height * temp);

            int x = X + AnchorX;
            int y = Y + AnchorY;

            // Combine the above with the callout bounds.
            render.AddPoint(new ImGearPoint(x - width / 2 - 1, y - height / 2 - 1));
            // With the anchor at (100,50) and a 31x26 icon, the two corners are (84,36) and
            // (116,64).
            render.AddPoint(new ImGearPoint(x + width / 2 + 1, y + height / 2 + 1));

            if (IsOpen)
            {
                int margin;
                // With no border, no border colour, or a non-positive width, the margin is 0;
                // otherwise it is half the width plus one, so a width of 5 gives 5/2+1 = 3.
                if (Border == null || Border.Color == null || (Border.Width <= 0))
                    margin = 0;
                else
                    margin = (Border.Width / 2) + 1;


                render.AddPoint(new ImGearPoint(X - margin, Y - margin));
                render.AddPoint(new ImGearPoint(X + Width + margin, Y + Height + margin));
                render.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
            }

            // Return the active rect
            return render.GetBounds();
        }

        #endregion Methods
        #endregion ImGearARTMark Composite
        #region IImGearARTPopupText Composite

        /// <summary>
        /// Creates the temporary text mark from the current state and keeps it for EndEdit; the
        /// return value is whatever the text mark's own BeginEdit returns.
        /// </summary>
        public bool BeginEdit(IImGearScrollableView pageView, ImGearPageDisplay pageDisplay)
        {
            CheckAccess(ImGearARTAccessRights.Edit); 

            m_editText = CreateTextMark();
            return m_editText.BeginEdit(pageView, pageDisplay);
        }

        /// <summary>
        /// The edited text goes back through the ActualText setter, so for file-name types only
        /// m_fileText changes and neither the path nor the file is touched. Without a prior
        /// BeginEdit, only the access check runs.
        /// </summary>
        public void EndEdit(IImGearScrollableView pageView)
        {
            CheckAccess(ImGearARTAccessRights.Edit); 

            if (m_editText != null)
            {
                m_editText.EndEdit(pageView);
                ActualText = m_editText.ActualText;
                m_editText = null;
            }
        }
        #endregion IImGearARTPopupText Composite 
        #region Properties
        
        /// <summary>
        /// The setter needs the Move right, while Width and Height below need Resize; each
        /// notification carries the old and new values.
        /// </summary>
        public int X
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Bounds.X;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move); 

				if (m_xml.Bounds.X != value)
				{
                    int oldValue = X;
					m_xml.Bounds.X = value;
                    OnPropertyChanged("X", oldValue, value);
                }
			} 
		} 

		public int Y
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Bounds.Y;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Move); 

				if (m_xml.Bounds.Y != value)
				{
                    int oldValue = Y;
					m_xml.Bounds.Y = value; 
                    OnPropertyChanged("Y", oldValue, value);
                }
			} 
		} 

		public int Width
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Bounds.Width;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize); 

				if (m_xml.Bounds.Width != value)
				{
                    int oldValue = Width;
					m_xml.Bounds.Width = value;
                    OnPropertyChanged("Width", oldValue, value);
                }
			} 
		} 

		public int Height
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Bounds.Height;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Resize); 

				if (m_xml.Bounds.Height != value)
				{
                    int oldValue = Height;
					m_xml.Bounds.Height = value;
                    OnPropertyChanged("Height", oldValue, value);
                }
			} 
		} 

		/// <summary>
		/// The anchor is an offset from Bounds.X, and changing it needs the Edit right rather than
		/// Move.
		/// </summary>
		public int AnchorX
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.AnchorX;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.AnchorX != value)
				{
                    int oldValue = AnchorX;
					m_xml.AnchorX = value;
                    OnPropertyChanged("AnchorX", oldValue, value);
                }
			}
		}

		public int AnchorY
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View);

				return m_xml.AnchorY;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.AnchorY != value)
				{
                    int oldValue = AnchorY;
					m_xml.AnchorY = value;
                    OnPropertyChanged("AnchorY", oldValue, value);
                }
			} 
		} 


		public override bool Visible
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Mark.Visible;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Mark.Visible != value)
				{
					bool oldValue = Visible;
					m_xml.Mark.Visible = value; 
                    OnPropertyChanged("Visible", oldValue, value);
				}
			} 
		} 

		public override ImGearARTMarkType Type
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return (ImGearARTMarkType) m_xml.Mark.Type;
			} 
		} 

		public ImGearOrientationModes Orientation
		{
			get 
			{ 
				CheckAccess(ImGearARTAccessRights.View); 

				return (ImGearOrientationModes)m_xml.Orientation;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Orientation != (int)value)
				{ 
                    ImGearOrientationModes oldValue = Orientation;
					m_xml.Orientation = (int)value;
                    OnPropertyChanged("Orientation", oldValue , value);
                }
			} 
		} 

		/// <summary>
		/// Alignment packs the horizontal mode in the high nibble and the vertical mode in the low
		/// nibble; for example, a stored 0x12 reads as H 0x10 and V 0x02. Each setter recombines
		/// its value with the other half under a lock on this object.
		/// </summary>
		public ImGearAlignmentHModes AlignmentH
		{
			get 
			{
				lock (this)
				{
					CheckAccess(ImGearARTAccessRights.View); 

					return (ImGearAlignmentHModes)((int)m_xml.Alignment & 0xf0);
				}
			} 
			set 
			{
				lock (this)
				{
					CheckAccess(ImGearARTAccessRights.Edit); 

					if ( m_xml.Alignment != (int)value )
					{
                        ImGearAlignmentHModes oldValue = AlignmentH;
						m_xml.Alignment = (int)AlignmentV | (int)value;
                        OnPropertyChanged("Alignment", oldValue, value);
                    }
				}
			}
		} 

		public ImGearAlignmentVModes AlignmentV
		{
			get 
			{
				lock (this)
				{
					CheckAccess(ImGearARTAccessRights.View); 

					return (ImGearAlignmentVModes)((int)m_xml.Alignment & 0x0f);
				}
			} 
			set 
			{
				lock (this)
				{
					CheckAccess(ImGearARTAccessRights.Edit); 

					if (m_xml.Alignment != (int)value)
					{
                        ImGearAlignmentVModes oldValue = AlignmentV;
						m_xml.Alignment = (int)AlignmentH | (int)value;
                        OnPropertyChanged("Alignment", oldValue, value);
                    }
				}
			} 
		}

        /// <summary>
        /// Unlike most setters here, this one raises a notification even when the value does not
        /// change.
        /// </summary>
        public bool AutoSize
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);

                return m_xml.AutoSize;
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);
                
                bool oldValue = AutoSize;
                m_xml.AutoSize = value;
                OnPropertyChanged("AutoSize", oldValue, value);
            }
        }

        /// <summary>
        /// The getter returns a new thickness on each call, or a default one when the XML has none,
        /// so changing the returned object does not change the mark; assign Padding instead. The
        /// setter creates the XML padding on first use.
        /// </summary>
        public ImGearARTThickness Padding
        {
            get
            {
                CheckAccess(ImGearARTAccessRights.View);
                if (m_xml.Padding != null)
                    return new ImGearARTThickness(m_xml.Padding.Left, m_xml.Padding.Top, m_xml.Padding.Right, m_xml.Padding.Bottom);
                else
                    return new ImGearARTThickness();
            }
            set
            {
                CheckAccess(ImGearARTAccessRights.Edit);

                ImGearARTThickness oldPadding = Padding;
                if (m_xml.Padding == null)
                    m_xml.Padding = new ImGearARTXMLthickness();

                m_xml.Padding.Left = value.Left;
                m_xml.Padding.Top = value.Top;
                m_xml.Padding.Right = value.Right;
                m_xml.Padding.Bottom = value.Bottom;
                OnPropertyChanged("Padding", oldPadding, value);
            }
        }

        /// <summary>
        /// With a file-name type, the file is reloaded before the notification, so listeners
        /// already see the new ActualText.
        /// </summary>
        public string Text
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Text;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Text != value)
				{
                    string oldValue = Text;
					m_xml.Text = value;
                    if (TextType == ImGearARTTextType.FILE_NAME)
                        LoadFileContents();
                    OnPropertyChanged("Text", oldValue, value);
                }
			} 
		} 

		/// <summary>
		/// For file-name types this returns the loaded contents, and setting it stores into
		/// m_fileText only, keeping the path in Text; for other types it maps straight to Text.
		/// </summary>
		public string ActualText
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				if (TextType == ImGearARTTextType.FILE_NAME)
					return m_fileText;
				else
					return Text;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (Text != value)
				{
                    string oldValue = ActualText;
					if (TextType == ImGearARTTextType.FILE_NAME)
						m_fileText = value;
					else
						Text = value;
                    OnPropertyChanged("ActualText", oldValue, value);
                }
			} 
		} 

		/// <summary>
		/// Switching to file name loads the file using the current Text as the path. Switching away
		/// leaves m_fileText as it is, and ActualText then simply returns Text.
		/// </summary>
		public ImGearARTTextType TextType
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return (ImGearARTTextType)m_xml.TextType;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.TextType != (int)value)
				{
                    ImGearARTTextType oldValue = TextType;
					m_xml.TextType = (int)value;
                    // We don't want the actual text to have the filename
                    if (TextType == ImGearARTTextType.FILE_NAME)
                        LoadFileContents();
                    OnPropertyChanged("TextType", oldValue, value);
                }
			} 
		} 

		public IImGearRGBQuad TextColor
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return ArtPageConverter.RgbQuadFromXml(m_xml.TextColor);
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				ImGearARTXMLrgb newColor = ArtPageConverter.XmlRgbFromQuad(value);
				if (m_xml.TextColor != newColor)
				{
                    IImGearRGBQuad oldValue = TextColor;
					m_xml.TextColor = newColor;
                    OnPropertyChanged("TextColor", oldValue, value);
                }
			} 
		} 

		/// <summary>
		/// Read-only here and rebuilt from the XML on every call; change it through X, Y, Width and
		/// Height.
		/// </summary>
		public override ImGearRectangle Bounds
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return ArtPageConverter.RectangleFromXml(m_xml.Bounds);
			} 
		} 

		public IImGearRGBQuad FillColor
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return ArtPageConverter.RgbQuadFromXml(m_xml.FillColor);
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				ImGearARTXMLrgb newColor = ArtPageConverter.XmlRgbFromQuad(value);
				if (m_xml.FillColor != newColor)
				{
                    IImGearRGBQuad oldValue = FillColor;
					m_xml.FillColor = newColor;
                    OnPropertyChanged("FillColor", oldValue, value);
                }
			} 
		} 

		/// <summary>
		/// Each read builds a border object from the XML and subscribes this mark to its events, so
		/// edits made on the returned object are reported as "Border" or "Border.&lt;name&gt;"
		/// changes. The getter returns null when the XML has no border.
		/// </summary>
		public ImGearARTBorder Border
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				ImGearARTBorder border = ArtPageConverter.BorderFromXml(m_xml.Border);
                if (border != null)
                {
                    border.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(BorderPropertyChanged);
                    border.ARTPropertyChanged += new ARTPropertyChangedEventHandler(BorderPropertyChanged);
                }
                return border;
			} 
			// The border's XmlLine becomes the stored border; assigning null clears it and raises
			// a notification only if one was set.
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (value != null)
				{
					if (m_xml.Border != value.XmlLine )
					{
                        ImGearARTBorder oldValue = Border;
						m_xml.Border = value.XmlLine;
                        OnPropertyChanged("Border", oldValue, value);
                   }
				}
				else
				{
					if (m_xml.Border != null)
					{
                        ImGearARTBorder oldValue = Border;
						m_xml.Border = null;
                        OnPropertyChanged("Border", oldValue, value);
                    }
				}
			} 
		} 
        /// <summary>
        /// Forwards only when the sender still wraps the current XML border, so a border object
        /// obtained before the border was replaced stays silent.
        /// </summary>
        private void BorderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (((ImGearARTBorder)sender).XmlLine == this.m_xml.Border)
                this.OnPropertyChanged("Border");
        }
        private void BorderPropertyChanged(object sender, ImGearARTPropertyChangedEventArgs e)
        {
            if (((ImGearARTBorder)sender).XmlLine == this.m_xml.Border)
                this.OnPropertyChanged("Border." + e.PropertyName, e.OldPropertyValue, e.NewPropertyValue);                        
        }

		public int Opacity
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Opacity;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Opacity != value)
				{
                    int oldValue = Opacity;
					m_xml.Opacity = value;
                    OnPropertyChanged("Opacity", oldValue, value);
                }
			} 
		}

		/// <summary>
		/// For example, with a stored value of -1 and Opacity 200, the getter returns 200, while
		/// the setter's old value reports -1.
		/// </summary>
		public int TextOpacity
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				// If the text opacity is less than zero then we should retrieve the opacity of the mark itself
				return m_xml.TextOpacity >= 0 ? m_xml.TextOpacity : Opacity;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.TextOpacity != value)
				{
					int oldValue = m_xml.TextOpacity; //We are intentionally not using TextOpacity since we want to return -1
					m_xml.TextOpacity = value;
                    OnPropertyChanged("TextOpacity", oldValue, value);
                }
			} 
		} 


		/// <summary>
		/// This and the other font properties read through m_xml.Font without a null check, so the
		/// storage object must carry a font.
		/// </summary>
		public string FontName
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Font.Name;
			}
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Font.Name != value)
				{
                    string oldValue = FontName;
					m_xml.Font.Name = value;
                    OnPropertyChanged("FontName", oldValue, value);
                }
			} 
		} 

		public float FontSize 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Font.Size;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Font.Size != value)
				{
                    float oldValue = FontSize;
					m_xml.Font.Size = value;
                    OnPropertyChanged("FontSize", oldValue, value);
                }
			} 
		} 

		public ImGearARTFontStyles FontStyleART
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return (ImGearARTFontStyles)m_xml.Font.Style;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Font.Style != (int)value)
				{
                    ImGearARTFontStyles oldValue = FontStyleART;
					m_xml.Font.Style = (int)value;
                    OnPropertyChanged("FontStyleART", oldValue, value);
                }
			} 
		} 

		public bool FontDisablePPM 
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_xml.Font.DisablePPM;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				if (m_xml.Font.DisablePPM != value)
				{
					bool oldValue = FontDisablePPM;
					m_xml.Font.DisablePPM = value; 
                    OnPropertyChanged("FontDisablePPM", oldValue, value);
				}
			} 
		} 


		public ImGearARTTextTrimming TextTrimming 
		{
			get
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return (ImGearARTTextTrimming)m_xml.TextTrimming;
			} 
			set 
			{ 
				CheckAccess(ImGearARTAccessRights.Edit); 
			
				if (m_xml.TextTrimming != (int)value)
				{
                    ImGearARTTextTrimming oldValue = TextTrimming;
					m_xml.TextTrimming = (int)value;
                    OnPropertyChanged("TextTrimming", oldValue, value);
                }
			}
		}

		/// <summary>
		/// The open state is not part of the XML storage, so it is not persisted through
		/// GetStorageValue. It controls whether Draw, hit testing and GetRenderBounds include the
		/// text box, and its setter notifies even when the value is unchanged.
		/// </summary>
		public bool IsOpen
		{
			get 
			{
				CheckAccess(ImGearARTAccessRights.View); 

				return m_isopen;
			} 
			set 
			{
				CheckAccess(ImGearARTAccessRights.Edit); 

				bool oldValue = IsOpen;
				m_isopen = value; 
				OnPropertyChanged("IsOpen", oldValue, value);
			}
		} 

		#endregion Properties 

		#region Member Variables 
			/// <summary>
			/// Field initializers run before constructor bodies, so every constructor starts with
			/// storage in place; the internal constructor replaces it.
			/// </summary>
			private ImGearARTPopupTextXML m_xml = ArtPageConverter.CreateXmlPopupText();
            /// <summary>
            /// Cached display set by Draw and by the visitor; it also drives GetDisplaySize.
            /// </summary>
            private IImGearPageDisplay m_pageDisplay;
            private bool m_isopen = false;
            /// <summary>
            /// Holds the temporary text mark between BeginEdit and EndEdit; it is null otherwise.
            /// </summary>
            private ImGearARTText m_editText;
            /// <summary>
            /// Decoded file contents, or the raw Text as a fallback, used only when the text type
            /// is file name.
            /// </summary>
            private string m_fileText;
        #endregion Member Variables 
    } 
} 
