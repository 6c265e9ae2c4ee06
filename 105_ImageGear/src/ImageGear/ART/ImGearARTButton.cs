using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;

using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Formats;
using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;

namespace ImageGear.ART {
/// <summary>
/// A rectangular button mark. Its geometry, colours, font, text and opacity all live in one XML
/// data object, so saving and reloading go through that object.
/// </summary>
public class ImGearARTButton : ImGearARTMark {
    // Members variables
    public ImGearARTButtonState State;
    private ImageGear.ART.XML.ImGearARTButtonXML xmlData = ArtPageConverter.CreateXmlButton();

    
    internal ImGearARTButton(ImageGear.ART.XML.ImGearARTButtonXML ButtonData)
    : base(ImGearARTMarkType.BUTTON) {
        xmlData= ButtonData;
    }
    /// <summary>
    /// Builds the button from file data. If more than one RTF value is present, the last one sets
    /// Text. Any nonzero transparency flag maps to one fixed opacity, so the exact opacity is not
    /// kept through this format.
    /// </summary>
    internal ImGearARTButton(MarkData FileData)
    : base(ImGearARTMarkType.BUTTON) {
        xmlData .Bounds = ArtPageConverter.XmlRectFromRectangle(FileData.Bounds);
        FillColor = FileData.FillColor;
        TextColor = FileData.TextColor;
        xmlData .Font = ArtPageConverter.XmlFontFromLogFont(FileData);
        if (FileData.Opacity != 0) {
            Opacity = MarkData.HighlighterOpacity;
        }

        foreach (NamedValue entry in FileData.Values) {
            if (entry.Value is ByteBlockText) {
                ByteBlockText rtf;
                rtf=(ByteBlockText)(entry.Value);
                Text=rtf.Text;
                }
        }
    }
    /// <summary>
    /// The defaults are a mid-grey fill and black text. Opacity and font stay as the XML object was
    /// created.
    /// </summary>
    public ImGearARTButton(ImageGear.Core.IImGearRectangle rect, string text) : base(ImGearARTMarkType.BUTTON) {
        xmlData .Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
        xmlData .FillColor = ArtPageConverter.XmlRgbFromBytes(127, 127, 127);
        xmlData .TextColor = ArtPageConverter.XmlRgbFromBytes(0, 0, 0);
        xmlData .Text = text;
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="rect">The button Bounds.</param>
    /// <param name="text">The button text.</param>
    /// <param name="textColor">The button text Color.</param>
    /// <param name="fillColor">The button fill Color.</param>
    /// <param name="opacity">The button opacity.</param>
    /// <param name="fontName">The button font name.</param>
    /// <param name="fontSize">The button font size.</param>
    /// <param name="fontStyle">The button font style.</param>
    public ImGearARTButton(ImageGear.Core.IImGearRectangle rect, string text, ImageGear.Core.IImGearRGBQuad textColor, ImageGear.Core.IImGearRGBQuad fillColor, int opacity, string fontName, float fontSize, ImGearARTFontStyles fontStyle) : base(ImGearARTMarkType.BUTTON) {
        xmlData .Bounds = ArtPageConverter.XmlRectFromRectangle(rect);
        xmlData .Text = text;
        TextColor = textColor;
        FillColor = fillColor;
        Opacity = opacity;
        FontName = fontName;
        FontSize = fontSize;
        FontStyleART = fontStyle;
    }
    public override ImGearARTSelectionType SelectionType {
        /// <summary>
        /// Gets the Selection mode of the <see cref="ImGearARTButton"></see>.
        /// </summary>
        /// <value>
        /// Use the <see cref="SelectionType"></see> to get the <see cref="SelectionType"></see> of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return ImGearARTSelectionType.Rectangle;
        }
    }
    public int X {
        ///<summary>
        ///
        /// Specifies the horizontal coordinate of the upper-left corner of the <see cref="ImGearARTButton"/>.
        ///
        ///</summary>
        /// <value>
        /// Use the <see cref="X"></see> to get or set the X-coordinate of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Bounds.X;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Move);
            // The old value is read before it is overwritten, so the change notification carries
            // both old and new. Assigning an equal value raises no notification. The other setters
            // follow the same pattern.
            if (xmlData .Bounds.X != value) { int _int=X;
            xmlData .Bounds.X = value;
            OnPropertyChanged(StringTable.GetString(611), _int, value);
            }
        }
    }
    /// <summary>
    /// Specifies the vertical coordinate of the upper-left corner of the <see cref="ImGearARTButton"/>.
    /// </summary>
    /// <value>
    /// Use the <see cref="Y"></see> to get or set the Y-coordinate of the <see cref="ImGearARTButton"></see>.
    /// </value>
    public int Y {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Bounds.Y;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Move);
            if (xmlData .Bounds.Y != value) { int _int=Y;
            xmlData .Bounds.Y = value;
            OnPropertyChanged(StringTable.GetString(614), _int, value);
            }
        }
    }
    /// <summary>
    /// Specifies the width of the <see cref="ImGearARTButton"/>.
    /// </summary>
    /// <value>
    /// Use the <see cref="Width"></see> to get or set the width of the <see cref="ImGearARTButton"></see>.
    /// </value>
    public int Width {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Bounds.Width;
        }
        set {
            // Resizing needs the Resize right, while changing position needs the Move right.
            CheckAccess(ImGearARTAccessRights.Resize);
            if (xmlData .Bounds.Width != value) { int _int=Width;
            xmlData .Bounds.Width = value;
            OnPropertyChanged(StringTable.GetString(197), _int, value);
            }
        }
    }
    /// <summary>
    /// Specifies the height of the <see cref="ImGearARTButton"/>.
    /// </summary>
    /// <value>
    /// Use the <see cref="Height"></see> to get or set the height of the <see cref="ImGearARTButton"></see>.
    /// </value>
    public int Height {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Bounds.Height;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Resize);
            if (xmlData .Bounds.Height != value) { int _int=Height;
            xmlData .Bounds.Height = value;
            OnPropertyChanged(StringTable.GetString(617), _int, value);
            }
        }
    }
    public override bool Visible {
        /// <summary>
        /// Gets or sets the visibility of this <see cref="ImGearARTButton"></see>.
        /// </summary>
        /// <value>
        /// Use the <see cref="Visible"></see> to get or set the visibility of the <see cref="ImGearARTButton"></see>.
        /// </value>
        /// <example>
        /// The following code example demonstrates the use of the <see cref="Visible"></see> method or property.
        /// <code>
        /// <![CDATA[
        /// if(page.Marks[0].Visible)
        /// page.Marks[0].Visible = true;
        /// ]]>
        /// </code>
        /// </example>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Mark.Visible;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData .Mark.Visible != value) { bool _bool=Visible;
            xmlData .Mark.Visible = value;
            OnPropertyChanged(StringTable.GetString(114), _bool, value);
            }
        }
    }
    public override ImGearARTMarkType Type {
        /// <summary>
        /// Gets the type of this <see cref="ImGearARTButton"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="Type"></see> to get the type of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return (ImGearARTMarkType)xmlData .Mark.Type;
        }
    }

    public override ImageGear.Core.ImGearRectangle Bounds {
        /// <summary>
        /// Gets the current <see cref="ImGearRectangle"></see> of the <see cref="ImGearARTMark"></see>.
        /// </summary>
        /// <value>
        /// Use this to get the Bounds of the <see cref="ImGearARTButton"></see>.
        /// </value>
        /// <example>
        /// The following code example demonstrates the use of the <see cref="Bounds"></see> method or property.
        /// <code>
        /// <![CDATA[
        /// ImGearRectangle rect = new ImGearRectangle();
        /// rect = Page.Marks[i].Bounds;
        /// ]]>
        /// </code>
        /// </example>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return new ImageGear.Core.ImGearRectangle(X, Y, Width, Height);
        }
    }

    public ImageGear.Core.IImGearRGBQuad FillColor {
        /// <summary>
        /// Contains the fill color property for the <see cref="ImGearARTButton"/>.
        /// The default value is (127, 127, 127).
        /// </summary>
        /// <value>
        /// Use the <see cref="FillColor"></see> to get or set the fill color of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return ArtPageConverter.RgbQuadFromXml(xmlData .FillColor);
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            ImageGear.ART.XML.ImGearARTXMLrgb _ImGearARTXMLrgb=ArtPageConverter.XmlRgbFromQuad(value);
            // The comparison uses the converted XML colour, so the notification fires only when
            // the stored value would actually change.
            if (xmlData .FillColor != _ImGearARTXMLrgb) { ImageGear.Core.IImGearRGBQuad _IImGearRGBQuad=FillColor;
            xmlData .FillColor = _ImGearARTXMLrgb;
            OnPropertyChanged(StringTable.GetString(707), _IImGearRGBQuad, value);
            }
        }
    }
    public ImageGear.Core.IImGearRGBQuad TextColor {
        /// <summary>
        /// Contains the text color property for the <see cref="ImGearARTButton"/>.
        /// The default value is (0, 0, 0).
        /// </summary>
        /// <value>
        /// Use the <see cref="TextColor"></see> to get or set the text color of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return ArtPageConverter.RgbQuadFromXml(xmlData .TextColor);
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            ImageGear.ART.XML.ImGearARTXMLrgb _ImGearARTXMLrgb=ArtPageConverter.XmlRgbFromQuad(value);
            if (xmlData .TextColor != _ImGearARTXMLrgb) { ImageGear.Core.IImGearRGBQuad _IImGearRGBQuad=TextColor;
            xmlData .TextColor = _ImGearARTXMLrgb;
            OnPropertyChanged(StringTable.GetString(726), _IImGearRGBQuad, value);
            }
        }
    }

    public string Text {
        /// <summary>
        /// Contains the text property for the <see cref="ImGearARTButton"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="Text"></see> to get or set the text of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Text;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData .Text != value) { string _string=Text;
            xmlData .Text = value;
            OnPropertyChanged(StringTable.GetString(745), _string, value);
            }
        }
    }

    public string FontName {
        /// <summary>
        /// Contains the FontName property for the <see cref="ImGearARTButton"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="FontName"></see> to get or set the font name of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Font.Name;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData .Font.Name != value) { string _string=FontName;
            xmlData .Font.Name = value;
            OnPropertyChanged(StringTable.GetString(412), _string, value);
            }
        }
    }
    public float FontSize {
        /// <summary>
        /// Contains the FontSize property for the <see cref="ImGearARTButton"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="FontSize"></see> to get or set the font size of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Font.Size;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData .Font.Size != value) { float _float=FontSize;
            xmlData .Font.Size = value;
            OnPropertyChanged(StringTable.GetString(429), _float, value);
            }
        }
    }

    public ImGearARTFontStyles FontStyleART {
        /// <summary>
        /// Contains the FontStyle property for the <see cref="ImGearARTButton"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="FontStyleART"></see> to get or set the font style of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return (ImGearARTFontStyles)xmlData .Font.Style;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData .Font.Style != (int)value) { ImGearARTFontStyles _ImGearARTFontStyles=FontStyleART;
            xmlData .Font.Style = (int)value;
            OnPropertyChanged(StringTable.GetString(446), _ImGearARTFontStyles, value);
            }
        }
    }
    public bool FontDisablePPM {
        /// <summary>
        /// Contains and manages the FontDisablePPM property.
        /// When this method is TRUE then the text of the <see cref="ImGearARTButton"/>
        /// will have the same Size at every Zoom Value of the <see cref="ImGearPageDisplay"/> or
        /// <see cref="ImGearART"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="FontDisablePPM"></see> to get or set the font disabled PPM status of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Font.DisablePPM;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData .Font.DisablePPM != value) { bool _bool=FontDisablePPM;
            xmlData .Font.DisablePPM = value;
            OnPropertyChanged(StringTable.GetString(471), _bool, value);
            }
        }
    }
    public int Opacity {
        /// <summary>
        /// Contains the opacity of the <see cref="ImGearARTButton"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="Opacity"></see> to get or set the Opacity of the <see cref="ImGearARTButton"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData .Opacity;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData .Opacity != value) { int _int=Opacity;
            xmlData .Opacity = value;
            OnPropertyChanged(StringTable.GetString(219), _int, value);
            }
        }
    }
    /// <summary>
    /// Only a binary transparency flag is written. Any opacity below 255 saves as transparent, and
    /// 255 saves as opaque.
    /// </summary>
    internal override void SaveData(MarkData data)
    {
        data.Bounds = ArtPageConverter.RectangleFromXml(xmlData .Bounds);
        data.FillColor = new ImageGear.Core.ImGearRGBQuad(FillColor);
        data.TextColor = new ImageGear.Core.ImGearRGBQuad(TextColor);
        if (Opacity < 255)
            data.Opacity = 1;
        ArtPageConverter.ApplyFontToLogFont(xmlData .Font,data);
        ByteBlockText rtf;
        rtf=new ByteBlockText();
        rtf.Text=Text;
        // The text is stored as an RTF value. The constructor that takes file data reads it back
        // from the value of that type.
        data.AddValue(StringTable.GetString(754),rtf);
    }
    internal override Object GetStorageValue() {
        return GetXml();
    }
    /// <summary>
    /// Gets the XML data.
    /// </summary>
    /// <returns>
    ///  Returns the <see cref="ImGearARTButtonXML"/> object.
    /// </returns>
    internal ImageGear.ART.XML.ImGearARTButtonXML GetXml()
    {
        return xmlData;
    }
    /// <summary>
    /// Both out-of-range ends map to 255. For example, a channel of 200 scaled by 1.5 gives 300,
    /// which becomes 255, while 127 × 1.5 = 190.5 truncates to 190.
    /// </summary>
    private int ClampColor(double value) {
        return (value > 255) || (value < 0) ? 255 : (int)value;
    }
    /// <summary>
    /// Paints the fill, then a bevelled frame that depends on State, then the text. The text is
    /// rendered into a temporary bitmap so it can be rotated to the display orientation and blended
    /// at the mark's opacity.
    /// </summary>
    internal override void Draw(ViewState g, System.Drawing.Graphics graphics) {
        ImageGear.Core.ImGearRectangle rect;
        rect = new ImageGear.Core.ImGearRectangle(Bounds);
        System.Drawing.Rectangle winRect;
        winRect = g.Owner.ToScreenRectangle(rect);

        System.Drawing.SolidBrush fillBru;
        if (FillColor != null) {
            System.Drawing.Color FillCol;
            FillCol= g.ResolveColor(xmlData .Opacity,(int)FillColor.Red, (int)FillColor.Green, (int)FillColor.Blue);
            fillBru= new System.Drawing.SolidBrush(FillCol);
            graphics.FillRectangle(fillBru, winRect);
            fillBru.Dispose();
        }

        if (TextColor != null) {
            // Create a brush for the TextColor.
            System.Drawing.Color TextCol;
            TextCol= g.ResolveColor(xmlData .Opacity,(int)TextColor.Red, (int)TextColor.Green, (int)TextColor.Blue);
            System.Drawing.SolidBrush textBrush;
            textBrush= new System.Drawing.SolidBrush(TextCol);
            System.Drawing.Font font;
            font= g.Owner.ScaleFont(xmlData .Font,PageCoordinateConverter.DefaultDpi);

            System.Drawing.Color col;
            // The highlight pen is the fill colour brightened 1.5 times, and it draws the top and
            // left edges so the button looks raised.
            col= g.ResolveColor(xmlData .Opacity,ClampColor(FillColor.Red*1.5), ClampColor(FillColor.Green*1.5), ClampColor(FillColor.Blue*1.5));
            System.Drawing.Pen upPen;
            upPen= new System.Drawing.Pen(col, (float)1);
            System.Drawing.Color col2;
            // The shadow pen is half the fill brightness, for the bottom and right edges. The
            // frame pen uses a quarter of the brightness for the double outline.
            col2= g.ResolveColor(xmlData .Opacity,ClampColor(FillColor.Red/2), ClampColor(FillColor.Green/2), ClampColor(FillColor.Blue/2));
            System.Drawing.Pen bottomPen;
            bottomPen= new System.Drawing.Pen(col2, (float)1);
            System.Drawing.Color col3;
            col3= g.ResolveColor(xmlData .Opacity,ClampColor(FillColor.Red/4), ClampColor(FillColor.Green/4), ClampColor(FillColor.Blue/4));
            System.Drawing.Pen framePen;
            framePen= new System.Drawing.Pen(col3, (float)1);
            
            System.Drawing.RectangleF textRect;
            textRect= new System.Drawing.RectangleF((float)0, (float)0, (float)0, (float)0);

            System.Drawing.StringFormat format;
            format= new System.Drawing.StringFormat();
            format.Alignment = System.Drawing.StringAlignment.Center;
            format.LineAlignment = System.Drawing.StringAlignment.Center;

            switch (State) {
            case ImGearARTButtonState.NORMAL:
                // The two outlines are nested one pixel apart. The highlight and shadow lines sit
                // just inside them.
                graphics.DrawRectangle(framePen,winRect.Left,winRect.Top, winRect.Width, winRect.Height);
                graphics.DrawRectangle(framePen,winRect.Left + 1,winRect.Top + 1, winRect.Width - 2, winRect.Height - 2);

                graphics.DrawLine(upPen, winRect.Left + 1,
                    winRect.Top + 1, winRect.Right-1, 
                    winRect.Top + 1);
                graphics.DrawLine(upPen, winRect.Left + 1,
                    winRect.Top + 1, winRect.Left + 1, 
                    winRect.Bottom-1);
                graphics.DrawLine(bottomPen, winRect.Left + 2,
                    winRect.Bottom - 2, winRect.Right-2,
                    winRect.Bottom - 2);
                graphics.DrawLine(bottomPen, winRect.Right - 2,
                    winRect.Top + 2, winRect.Right - 2,
                    winRect.Bottom - 2);
                textRect=
                    new System.Drawing.RectangleF(winRect.Left, winRect.Top, winRect.Width
                        , winRect.Height);
                break;
            // The pressed state draws only the double outline, with no highlight or shadow, and
            // moves the text one pixel down and right so it appears pushed in.
            case ImGearARTButtonState.PRESSED:
                graphics.DrawRectangle(framePen,winRect.Left,winRect.Top, winRect.Width, winRect.Height);
                graphics.DrawRectangle(framePen,winRect.Left + 1,winRect.Top + 1, winRect.Width - 2, winRect.Height - 2);
                textRect=
                    new System.Drawing.RectangleF(winRect.Left+1, winRect.Top+1, winRect.Width
                        , winRect.Height);
                break;
            }

            float width;
            float height;
            // When the orientation turns the page a quarter turn, width and height are swapped.
            // After the bitmap is rotated below, it then matches the on-screen rectangle.
            if (ImageGear.Display.ImGearPageDisplay.ZB(g.Owner.Orientation))
            {
                width = textRect.Height;
                height = textRect.Width;
            }
            else
            {
                width = textRect.Width;
                height = textRect.Height;
            }

            System.Drawing.Color col4;
            col4= g.ResolveColor((int)TextColor.Red, (int)TextColor.Green, (int)TextColor.Blue);
            System.Drawing.Bitmap tmp;
            // The bitmap takes the resolution of the target graphics, so the font scale matches
            // the screen.
            tmp= new System.Drawing.Bitmap((int)width, (int)height, graphics);
            System.Drawing.Graphics gfx;
            gfx= System.Drawing.Graphics.FromImage(tmp);

            // Fully aligned TextArea.
            System.Drawing.RectangleF textArea;
            // The pressed text area is inset by 2 pixels to go with the pushed-in look.
            if (State== ImGearARTButtonState.PRESSED) {
                textArea= new System.Drawing.RectangleF(2 , 2,
                    width - 2, height - 2);
            }
            else {
                textArea= new System.Drawing.RectangleF(0, 0, width, height);
            }

            gfx.PageUnit=System.Drawing.GraphicsUnit.Pixel;
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            gfx.DrawString(Text, font, textBrush, textArea, format);
            
            System.Drawing.RotateFlipType flip; 
            flip= ImageGear.Display.ImGearPageDisplay.AC(g.Owner.Orientation);

            // The rotation must follow DrawString. Text drawn upright on the bitmap then ends up
            // aligned with the rotated page.
            tmp.RotateFlip(flip);
            System.Drawing.Imaging.ImageAttributes attr;
            attr= new System.Drawing.Imaging.ImageAttributes();
            System.Drawing.Imaging.ColorMatrix cm;
            cm= new System.Drawing.Imaging.ColorMatrix();
            cm.Matrix00 = cm.Matrix11 = cm.Matrix22 = 1;
            // Only the alpha channel is scaled. For example, an opacity of 128 gives 128/255 ≈
            // 0.50, so the text bitmap is drawn at about half strength.
            cm.Matrix33= (float)Opacity/255 ;
            cm.Matrix44 = 1;
            attr.SetColorMatrix(cm, System.Drawing.Imaging.ColorMatrixFlag.Default,
                System.Drawing.Imaging.ColorAdjustType.Bitmap);

            graphics.DrawImage(tmp, 
                winRect, 
                0, 0, textRect.Width, textRect.Height, 
                System.Drawing.GraphicsUnit.Pixel, 
                attr);
            // The temporary graphics and bitmap are released after each paint.
            gfx.Dispose();
            tmp.Dispose();
            attr.Dispose();
            format.Dispose();
            framePen.Dispose();
            bottomPen.Dispose();
            upPen.Dispose();
            textBrush.Dispose();
            font.Dispose();
        }
    }
    /// <summary>
    /// Any point inside the rectangle counts as a hit. The precise flag does not change the result.
    /// </summary>
    internal override ImGearARTMarkHitTest HitTestByRendering(ImageGear.Core.ImGearPoint hitPoint, ViewState state, bool precise)
    {
        ImageGear.Core.ImGearPoint point;
        point= state.Owner.ToPagePoint(hitPoint);
        if (Bounds.Contains(point)) {
            return ImGearARTMarkHitTest.ONMARK;
        }
        else
            return ImGearARTMarkHitTest.OUTSIDE;
    }
    internal override void InitializeType(ImGearARTMarkType markType)
    {
        xmlData.Mark.Type=(int)markType;
    }
    /// <summary>
    /// Undo state is captured before the coordinates change, and redo state after. The X and Y
    /// setters each raise their own change notification.
    /// </summary>
    public override void Move(int offsetX, int offsetY) {
        CheckAccess(ImGearARTAccessRights.Move);
        CanUndo();
        X+= offsetX;
        Y+= offsetY;
        CanRedo();
        OnMarkMoved(offsetX, offsetY);
    }
    /// <summary>
    /// The rectangle is transformed first and then written back field by field. The undo and redo
    /// captures bracket all four assignments.
    /// </summary>
    public override void Rotate(ImageGear.Core.ImGearPoint center , ImageGear.Core.ImGearRotationValues rotationAngle) {
        ImageGear.Core.ImGearRectangle rect;
        rect= ArtPageConverter.RectangleFromXml(xmlData.Bounds);
        rect= ImGearARTMark.RotateRectangle(center, rect, rotationAngle);

        bool undoResult;
        undoResult=CanUndo();
        X = rect.Left;
        Y = rect.Top;
        Width = rect.Width;
        Height = rect.Height;
        bool redoResult;
        redoResult=CanRedo();
        OnMarkRotated(center, rotationAngle);
    }
    public override void Flip(ImageGear.Core.ImGearPoint center, ImageGear.Core.ImGearFlipModes flipMode) {
        ImageGear.Core.ImGearRectangle rect;
        rect= ArtPageConverter.RectangleFromXml(xmlData.Bounds);
        rect= ImGearARTMark.FlipRectangle(center, rect, flipMode);

        bool undoResult;
        undoResult=CanUndo();
        X= rect.Left;
        Y= rect.Top;
        Width= rect.Width;
        Height= rect.Height;
        bool redoResult;
        redoResult=CanRedo();
        OnMarkFlipped(center, flipMode);
    }
    /// <summary>
    /// History grouping makes the four bounds changes plus the font change a single undo step. The
    /// group is closed only if this call opened it.
    /// </summary>
    public override void Scale(double scaleX, double scaleY) {
        bool grouped;
        grouped=TryBeginGroupingHistory();
        ImageGear.Core.ImGearRectangle rect;
        rect= ArtPageConverter.RectangleFromXml(xmlData.Bounds);
        rect= ImGearARTMark.ScaleRectangle(rect, scaleX, scaleY);

        X= rect.Left;
        Y= rect.Top;
        Width= rect.Width;
        Height= rect.Height;
        // The font scales with the rectangle, so the text keeps its size relative to the button.
        FontSize= ImGearARTMark.ScaleSize(xmlData.Font.Size, scaleX, scaleY);
        if (grouped) TryEndGroupingHistory();
        OnMarkScaled(scaleX, scaleY);
    }

    public override ImageGear.Core.ImGearRectangle GetRenderBounds(ImageGear.Display.IImGearPageDisplay pageDisplay) {
        AnnotationGeometry bounds = new AnnotationGeometry(pageDisplay);
        bounds.AddPoint(new ImageGear.Core.ImGearPoint(X, Y));
        // The extra 4 units leave room for the frame lines drawn at the right and bottom edges.
        bounds.AddPoint(new ImageGear.Core.ImGearPoint(X + Width+4, Y + Height+4));
        bounds.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
        return bounds.GetBounds();
    }
    internal override void Refresh() {
        if (xmlData!=null && xmlData.Mark!=null) {
            // User data and attributes are written into the mark's XML, so they are saved with it.
            xmlData.Mark.UserData=SerializeUserData();
            SaveAttributes(xmlData.Mark);
        }
    }
    internal override void Attach(LoadEventsHolder holder)
    {
        // Any previous user data is cleared first. User data is read only when the stored user
        // data is a non-empty string; the attributes are loaded either way.
        userDataValue= null;
        if (xmlData!=null && xmlData.Mark!=null && xmlData.Mark.UserData!=null) {
            if (xmlData.Mark.UserData.Length>0) {
                SetUserDataText(xmlData.Mark.UserData);
            }
        }
        if (xmlData!=null && xmlData.Mark!=null)
            LoadAttributes(xmlData.Mark);
    }
}
/// <summary>
/// Class that holds event data for the <see cref="ImGearART"></see> class <see cref="Drop"></see> event.
/// </summary>
public class ImGearARTDroppedMarkEventArgs : System.EventArgs {

    private ImGearARTPage page;
    private ImGearARTGroup group;
    private string markData;
    
    /// <summary>
    /// Contains the Event args for the OnDrop event  containing the Page object, the group object and the data
    /// object.
    /// </summary>
    /// <param name="page">The Page object</param>
    /// <param name="group">The group object</param>
    /// <param name="data">The mark data</param>
    internal ImGearARTDroppedMarkEventArgs(ImGearARTPage page, ImGearARTGroup group, string data) {
        this.page= page;
        this.group= group;
        this.markData= data;
    }

    /// <summary>
    /// Gets the dropped page of the <see cref="ImGearART"></see> object.
    /// </summary>
    /// 
    /// <value>
    /// Use <see cref="Page"></see> to get the data the was dropped in the <see cref="ImGearART"></see> object.
    /// </value>
    public ImGearARTPage Page {
        get {
            return this.page;
        }
    }
    /// <summary>
    /// Gets the dropped group of the <see cref="ImGearART"></see> object.
    /// </summary>
    /// 
    /// <value>
    /// Use <see cref="Group"></see> to get the data the was dropped in the <see cref="ImGearART"></see> object.
    /// </value>
    public ImGearARTGroup Group {
        get {
            return  group;
        }
    }
    /// <summary>
    /// Gets the dropped data of the <see cref="ImGearART"></see> object.
    /// </summary>
    /// 
    /// <value>
    /// Use <see cref="MarkData"></see> to get the data the was dropped in the <see cref="ImGearART"></see> object.
    /// </value>
    public string MarkData {
        get {
            return markData;
        }
    }
}
/// <summary>
/// A rectangular mark that encrypts the pixels of a raster page inside its bounds. It keeps enough
/// state to reverse that encryption later.
/// </summary>
public class ImGearARTEncryption : ImGearARTMark {
    private ImGearARTEncryption.EncryptionState encryptionState;
    private ImageGear.ART.XML.ImGearARTEncryptionXML xmlData = ArtPageConverter.CreateXmlEncryptionMark();

    internal ImGearARTEncryption(ImageGear.ART.XML.ImGearARTEncryptionXML EncryptionData)
    : base(ImGearARTMarkType.ENCRYPTION) {
        xmlData= EncryptionData;
    }
    /// <summary>
    /// Builds the mark from file data. The password bytes and method come from the inverted block
    /// value. The region is marked as already applied only when the file data carries a raster
    /// page.
    /// </summary>
    internal ImGearARTEncryption(MarkData FileData)
    : base(ImGearARTMarkType.ENCRYPTION) {
        xmlData.Bounds=ArtPageConverter.XmlRectFromRectangle(FileData.Bounds);

        foreach (NamedValue entry in FileData.Values) {
            if (entry.Value is InvertedBlock) {
                InvertedBlock block;
                block=(InvertedBlock)(entry.Value);
                xmlData.Data.Password=block.Payload;
                xmlData.Data.Method=block.Header;
                if (FileData.RasterPage!= null) {
                    encryptionState= new ImGearARTEncryption.EncryptionState(FileData.RasterPage,
                        new ImageGear.Core.ImGearROIRectangle(X, Y, Width, Height)
                        , Password);
                }
            }
        }
    }

    /// <summary>
    /// The password is set through the property, so a null password throws here as well.
    /// </summary>
    public ImGearARTEncryption(ImageGear.Core.IImGearRectangle rect, string password) : base(ImGearARTMarkType.ENCRYPTION) {
        xmlData.Bounds=ArtPageConverter.XmlRectFromRectangle(rect);
        xmlData.Data=ArtPageConverter.CreateXmlEncryption();
        Password= password;
    }
    public override ImGearARTSelectionType SelectionType {
        /// <summary>
        /// Gets the Selection mode of the <see cref="ImGearARTEncryption"></see>.
        /// </summary>
        /// <value>
        /// Use the <see cref="SelectionType"></see> to get the <see cref="SelectionType"></see> of the <see cref="ImGearARTEncryption"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return ImGearARTSelectionType.Rectangle;
        }
    }
    /// <summary>
    /// True while an encrypted region is held that Decrypt can restore.
    /// </summary>
    public bool Applied {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return (encryptionState!= null);
        }
    }

    public int X {
        ///<summary>
        ///
        /// Specifies the horizontal coordinate of the upper-left corner of the <see cref="ImGearARTEncryption"/>.
        ///
        ///</summary>
        /// <value>
        /// Use the <see cref="X"></see> to get or set the X-coordinate of the <see cref="ImGearARTEncryption"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData.Bounds.X;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Move);
            if (xmlData.Bounds.X != value) { int _int=X;
            xmlData.Bounds.X = value;
            OnPropertyChanged(StringTable.GetString(611), _int, value);
            }
        }
    }
    /// <summary>
    /// Specifies the vertical coordinate of the upper-left corner of the <see cref="ImGearARTEncryption"/>.
    /// </summary>
    /// <value>
    /// Use the <see cref="Y"></see> to get or set the Y-coordinate of the <see cref="ImGearARTEncryption"></see>.
    /// </value>
    public int Y {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData.Bounds.Y;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Move);
            if (xmlData.Bounds.Y != value) { int _int=Y;
            xmlData.Bounds.Y = value;
            OnPropertyChanged(StringTable.GetString(614), _int, value);
            }
        }
    }
    /// <summary>
    /// Specifies the width of the <see cref="ImGearARTEncryption"/>.
    /// </summary>
    /// <value>
    /// Use the <see cref="Width"></see> to get or set the width of the <see cref="ImGearARTEncryption"></see>.
    /// </value>
    public int Width {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData.Bounds.Width;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Resize);
            if (xmlData.Bounds.Width != value) { int _int=Width;
            xmlData.Bounds.Width = value;
            OnPropertyChanged(StringTable.GetString(197), _int, value);
            }
        }
    }
    /// <summary>
    /// Specifies the height of the <see cref="ImGearARTEncryption"/>.
    /// </summary>
    /// <value>
    /// Use the <see cref="Height"></see> to get or set the height of the <see cref="ImGearARTEncryption"></see>.
    /// </value>
    public int Height {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData.Bounds.Height;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Resize);
            if (xmlData.Bounds.Height != value) { int _int=Height;
            xmlData.Bounds.Height = value;
            OnPropertyChanged(StringTable.GetString(617), _int, value);
            }
        }
    }
    public override bool Visible {
        /// <summary>
        /// Gets or sets the visibility of this <see cref="ImGearARTEncryption"></see>.
        /// </summary>
        /// <value>
        /// Use the <see cref="Visible"></see> to get or set the visibility of the <see cref="ImGearARTEncryption"></see>.
        /// </value>
        /// <example>
        /// The following code example demonstrates the use of the <see cref="Visible"></see> method or property.
        /// <code>
        /// <![CDATA[
        /// if(page.Marks[0].Visible)
        /// page.Marks[0].Visible = true;
        /// ]]>
        /// </code>
        /// </example>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return xmlData.Mark.Visible;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (xmlData.Mark.Visible != value) { bool _bool=Visible;
            xmlData.Mark.Visible = value;
            OnPropertyChanged(StringTable.GetString(114), _bool, value);
            }
        }
    }
    public override ImGearARTMarkType Type {
        /// <summary>
        /// Gets the type of this <see cref="ImGearARTEncryption"/>.
        /// </summary>
        /// <value>
        /// Use the <see cref="Type"></see> to get the type of the <see cref="ImGearARTEncryption"></see>.
        /// </value>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return (ImGearARTMarkType)xmlData.Mark.Type;
        }
    }

    public override ImageGear.Core.ImGearRectangle Bounds {
        /// <summary>
        /// Gets the current <see cref="ImGearRectangle"></see> of the <see cref="ImGearARTMark"></see>.
        /// </summary>
        /// <value>
        /// Use this to get the Bounds of the <see cref="ImGearARTEncryption"></see>.
        /// </value>
        /// <example>
        /// The following code example demonstrates the use of the <see cref="Bounds"></see> method or property.
        /// <code>
        /// <![CDATA[
        /// ImGearRectangle rect = new ImGearRectangle();
        /// rect = Page.Marks[i].Bounds;
        /// ]]>
        /// </code>
        /// </example>
        get {
            CheckAccess(ImGearARTAccessRights.View);
            return new ImageGear.Core.ImGearRectangle(X, Y, Width, Height);
        }
    }

    /// <summary>
    /// Returns an empty string when no password bytes are stored. Otherwise it decodes them as
    /// ASCII and trims the characters of a fixed string-table entry from both ends.
    /// </summary>
    public string Password {
        get {
            CheckAccess(ImGearARTAccessRights.View);
            string result;
            result= "";
            if (xmlData.Data.Password!= null) {
                result= System.Text.Encoding.ASCII.GetString(xmlData.Data.Password);
                result= result.Trim(StringTable.GetString(630).ToCharArray());
            }
            return result;
        }
        set {
            CheckAccess(ImGearARTAccessRights.Edit);
            if (value==null) {
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.INVALIDARGUMENT, StringTable.GetString(633));
            }
            byte[] password;
            // Characters outside ASCII are encoded as '?', so such passwords lose information.
            password= System.Text.Encoding.ASCII.GetBytes(value);
            if (!System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(xmlData.Data.Password, password)) { string previous=Password;
            xmlData.Data.Password = password;
            OnPropertyChanged(StringTable.GetString(690), previous, value);
            }
        }
    }
    /// <summary>
    /// The password bytes and method are saved as an inverted block. The constructor that takes
    /// file data reads them back from the value of that type.
    /// </summary>
    internal override void SaveData(MarkData data)
    {
        data.Bounds = ArtPageConverter.RectangleFromXml(xmlData.Bounds);
        InvertedBlock block= new InvertedBlock();

        block.Payload = this.xmlData.Data.Password;
        block.Header = this.xmlData.Data.Method;

        data.AddValue(StringTable.GetString(565), block);
    }

    /// <summary>
    /// Gets the XML data.
    /// </summary>
    /// <returns>
    /// Returns the <see cref="ImGearARTEncryptionXML"/> object.
    /// </returns>
    internal ImageGear.ART.XML.ImGearARTEncryptionXML GetXml() {
        return xmlData;
    }
    internal override Object GetStorageValue() {
        return GetXml();
    }
    /// <summary>
    /// Pages that are not raster pages are ignored. Any earlier encryption is reversed first, so
    /// the region is never encrypted twice.
    /// </summary>
    public void Encrypt(ImageGear.Core.ImGearPage page) { CheckAccess(ImGearARTAccessRights.Edit);
        if (page is ImageGear.Core.ImGearRasterPage) {
            ImageGear.Core.ImGearRasterPage rasPage;
            rasPage=(ImageGear.Core.ImGearRasterPage)(page);
            Decrypt();
            ImageGear.Core.ImGearROI preROI;
            preROI= rasPage.ROI;
            // Processing works on the page ROI. The caller's ROI is saved and put back afterwards,
            // so it is left unchanged.
            rasPage.ROI= new ImageGear.Core.ImGearROIRectangle(X, Y, Width, Height);
            if (Password!= null&& Password.Length> 0) {
                ImageGear.Processing.ImGearRasterProcessing.Encrypt(rasPage, Password);
            }
            // The state is recorded even when the password is empty and no pixels changed, so
            // Applied becomes true.
            encryptionState= new ImGearARTEncryption.EncryptionState(rasPage, rasPage.ROI, Password);
            rasPage.ROI= preROI;
        }
    }
    /// <summary>
    /// Does nothing when nothing is applied. Decryption uses the password captured at encryption
    /// time, and the ROI is set to the stored region for the call.
    /// </summary>
    public void Decrypt() { CheckAccess(ImGearARTAccessRights.Edit);
        if (encryptionState!= null) {
            ImageGear.Core.ImGearROI preROI;
            preROI= encryptionState.Page.ROI;
            encryptionState.Page.ROI= encryptionState.Roi;
            if (encryptionState.Password2!= null && encryptionState.Password2.Length> 0) {
                ImageGear.Processing.ImGearRasterProcessing.Decrypt(encryptionState.Page, encryptionState.Password2);
            }
            encryptionState.Page.ROI= preROI;
            encryptionState= null;
        }
    }

    /// <summary>
    /// This mark paints nothing itself. Its effect is the change made to the page pixels.
    /// </summary>
    internal override void Draw(ViewState state, System.Drawing.Graphics graphics) {
    }

    internal override ImGearARTMarkHitTest HitTestByRendering(ImageGear.Core.ImGearPoint hitPoint, ViewState state, bool precise)
    {
        ImageGear.Core.ImGearPoint point;
        point= state.Owner.ToPagePoint(hitPoint);
        if (Bounds.Contains(point)) {
            return ImGearARTMarkHitTest.ONMARK;
        }
        else
            return ImGearARTMarkHitTest.OUTSIDE;
    }
    internal override void InitializeType(ImGearARTMarkType markType)
    {
        xmlData.Mark.Type=(int)markType;
    }
    public override void Move(int offsetX, int offsetY) {
        CheckAccess(ImGearARTAccessRights.Move); CanUndo();
        X+= offsetX;
        Y+= offsetY;
        CanRedo();
        OnMarkMoved(offsetX, offsetY);
    }
    public override void Rotate(ImageGear.Core.ImGearPoint center , ImageGear.Core.ImGearRotationValues rotationAngle) {
        ImageGear.Core.ImGearRectangle rect;
        rect= ArtPageConverter.RectangleFromXml(xmlData.Bounds);
        rect= ImGearARTMark.RotateRectangle(center, rect, rotationAngle);

        bool undoResult;
        undoResult=CanUndo();
        X = rect.Left;
        Y = rect.Top;
        Width = rect.Width;
        Height = rect.Height;
        bool redoResult;
        redoResult=CanRedo();
        OnMarkRotated(center, rotationAngle);
    }
    public override void Flip(ImageGear.Core.ImGearPoint center, ImageGear.Core.ImGearFlipModes flipMode) {
        ImageGear.Core.ImGearRectangle rect;
        rect= ArtPageConverter.RectangleFromXml(xmlData.Bounds);
        rect= ImGearARTMark.FlipRectangle(center, rect, flipMode);

        bool undoResult;
        undoResult=CanUndo();
        X= rect.Left;
        Y= rect.Top;
        Width= rect.Width;
        Height= rect.Height;
        bool redoResult;
        redoResult=CanRedo();
        OnMarkFlipped(center, flipMode);
    }
    /// <summary>
    /// Unlike the button, there is no font here, so only the bounds are scaled inside the history
    /// group.
    /// </summary>
    public override void Scale(double scaleX, double scaleY) {
        bool grouped;
        grouped=TryBeginGroupingHistory();
        ImageGear.Core.ImGearRectangle rect;
        rect= ArtPageConverter.RectangleFromXml(xmlData.Bounds);
        rect= ImGearARTMark.ScaleRectangle(rect, scaleX, scaleY);

        X= rect.Left;
        Y= rect.Top;
        Width= rect.Width;
        Height= rect.Height;
        if (grouped) TryEndGroupingHistory();
        OnMarkScaled(scaleX, scaleY);
    }
    public override ImageGear.Core.ImGearRectangle GetRenderBounds(ImageGear.Display.IImGearPageDisplay pageDisplay) {
        AnnotationGeometry bounds = new AnnotationGeometry(pageDisplay);
        bounds.AddPoint(new ImageGear.Core.ImGearPoint(X, Y));
        bounds.AddPoint(new ImageGear.Core.ImGearPoint(X + Width, Y + Height));
        bounds.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
        return bounds.GetBounds();
    }

    internal override void Refresh() {
        if (xmlData!=null && xmlData.Mark!=null) {
            xmlData.Mark.UserData=SerializeUserData();
            SaveAttributes(xmlData.Mark);
        }
    }
    internal override void Attach(LoadEventsHolder holder)
    {
        userDataValue= null;
        if (xmlData!=null && xmlData.Mark!=null && xmlData.Mark.UserData!=null) {
            if (xmlData.Mark.UserData.Length>0) {
                SetUserDataText(xmlData.Mark.UserData);
            }
        }
        if (xmlData!=null && xmlData.Mark!=null)
            LoadAttributes(xmlData.Mark);
    }
    /// <summary>
    /// Remembers the page, region and password used for one encryption, so Decrypt can reverse
    /// exactly that operation.
    /// </summary>
    private class EncryptionState {
        public ImageGear.Core.ImGearRasterPage Page;
        public ImageGear.Core.ImGearROI Roi;
        public string Password2= "";
        public EncryptionState(ImageGear.Core.ImGearRasterPage page, ImageGear.Core.ImGearROI roi, String password) {
            this.Page= page;
            this.Roi= roi;
            this.Password2= password;
        }
    }
}

}
