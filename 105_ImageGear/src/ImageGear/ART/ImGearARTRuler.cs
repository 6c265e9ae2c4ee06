using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Collections.ObjectModel;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;
using AnnotationConversion;

namespace ImageGear.ART
{

  /// <summary>
  /// <para>This class represents ruler object. A ruler measures the distance between
  /// two points. The ruler object consists of a line and a text containing distance
  /// between the points.</para>
  /// </summary>
  /// <seealso cref="ImGearARTMark"/>
  /// <seealso cref="ImGearARTPen"/>
  public class ImGearARTRuler : ImGearARTMark, IImGearARTRuler
  {

    private ImGearARTRulerXML _rulerXML = ArtPageConverter.CreateXmlRulerMark();
    /// <summary>
    /// The legacy flag is captured once per instance. Changing the global setting later does not
    /// affect rulers that already exist.
    /// </summary>
    private bool _isLegacyAppearanceModeEnabled = ImGearART.IsLegacyRulerAppearanceModeEnabled;

    internal ImGearARTRuler(ImGearARTRulerXML rulerXML)
      : base(ImGearARTMarkType.RULER)
    {
      _rulerXML = rulerXML;
    }

    internal ImGearARTRuler(MarkData header)
      : base(ImGearARTMarkType.RULER)
    {
      _rulerXML.Bounds = ArtPageConverter.XmlRectFromRectangle(header.Bounds);
      this.Color = header.Color;
      // The start and end are first set to the bounds corner so that Bounds, which is rebuilt from
      // these two points, returns that corner for the offsets below. Reading Bounds before these
      // lines would give the empty points.
      this.StartPoint = new ImGearPoint(_rulerXML.Bounds.X, _rulerXML.Bounds.Y);
      this.EndPoint = this.StartPoint;
      this.Width = header.Width;
      this.Style = (ImGearARTPenStyle)header.Style;

      // A zero flag means the ruler was saved fully opaque, so the default opacity stays in place.
      if (header.Opacity != 0)
      {
        this.Opacity = MarkData.HighlighterOpacity;
      }

      // In legacy mode, rulers get round caps by default. Other modes keep whatever cap style the
      // XML object starts with.
      if (this.IsLegacyAppearanceModeEnabled)
      {
        this.CapStyle = ImGearARTCapStyle.Round;
      }

      foreach (NamedValue element in header.Values)
      {
        if (element.Value is TwoPointBlock)
        {
          TwoPointBlock parametersHeader = element.Value as TwoPointBlock;

          // Convert coordinates to absolute values.
          ImGearPoint startPoint = parametersHeader.Points[0];
          // The saved points are relative to the bounds' top-left corner, and adding the corner
          // back makes them absolute. SaveData performs the inverse subtraction.
          startPoint.Offset(this.Bounds.Left, this.Bounds.Top);
          this.StartPoint = startPoint;

          ImGearPoint endPoint = parametersHeader.Points[1];
          endPoint.Offset(this.Bounds.Left, this.Bounds.Top);
          this.EndPoint = endPoint;

          // The generic block fields carry the ruler values: Flags/Version hold the X aspect,
          // Width/Height the Y aspect, OffsetX/OffsetY the tick lengths, and Extra the precision.
          // This mapping must match SaveData exactly.
          this.AspectNumeratorX = parametersHeader.Flags;
          this.AspectDenominatorX = parametersHeader.Version;
          this.AspectNumeratorY = parametersHeader.Width;
          this.AspectDenominatorY = parametersHeader.Height;
          this.StartLineLength = parametersHeader.OffsetX;
          this.EndLineLength = parametersHeader.OffsetY;
          this.Precision = parametersHeader.Extra;
        }
        else if (element.Value is ByteBlockText)
        {
          ByteBlockText rulerHeader = element.Value as ByteBlockText;
          this.Label = rulerHeader.Text;
        }
      }

      // The font is read last, after all elements, and replaces the default font created with the
      // XML object.
      _rulerXML.Font = ArtPageConverter.XmlFontFromLogFont(header);
    }

    /// <summary>
    /// Constructs a <b>ImGearARTRuler</b> object. While creating ruler object,
    /// <paramref name="startPoint"/> can exceed right and bottom edges but
    /// <paramref name="endPoint"/> point coordinates should be non-negative.
    /// </summary>
    /// <param name="startPoint">
    /// The point at which the wire of the ruler starts in absolute coordinates (x0, y0).
    /// </param>
    /// <param name="endPoint">
    /// The point at which the wire of the ruler ends in absolute coordinates (x1, y1).
    /// </param>
    /// <param name="color">
    /// The initial color of the ruler.
    /// </param>
    public ImGearARTRuler(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color)
      : base(ImGearARTMarkType.RULER)
    {
      _rulerXML.Bounds = ArtPageConverter.XmlRectFromPoints(startPoint, endPoint);
      this.StartPoint = new ImGearPoint(startPoint.X, startPoint.Y);
      this.EndPoint = new ImGearPoint(endPoint.X, endPoint.Y);
      this.Color = color;

      if (this.IsLegacyAppearanceModeEnabled)
      {
        this.CapStyle = ImGearARTCapStyle.Round;
      }

      // New rulers start with the default unit label from the string table.
      this.Label = StringTable.GetString(1206);
    }

    /// <summary>
    /// <para>Constructs a <b>ImGearARTRuler</b> object whose measurement units are
    /// derived from the given resolution.</para>
    /// 
    /// <para>Note that <paramref name="startPoint"/> can exceed right and bottom edges
    /// but <paramref name="endPoint"/> point coordinates should be non-negative.</para>
    /// 
    /// <para>Resolution could be initialized by one of the two public methods:</para>
    /// <para>i) use the destination object's resolution;</para>
    /// <para>ii) construct a new resolution object and assign it to the ruler.</para>
    /// </summary>
    /// 
    /// <param name="startPoint">
    /// The point at which the wire of the ruler starts in absolute coordinates (x0, y0).
    /// </param>
    /// <param name="endPoint">
    /// The point at which the wire of the ruler ends in absolute coordinates (x1, y1).
    /// </param>
    /// <param name="resolution">
    /// Reference to a resolution object. Its units are converted to meters.
    /// </param>
    /// <param name="color">
    /// Color of the ruler.
    /// </param>
    public ImGearARTRuler(ImGearPoint startPoint, ImGearPoint endPoint, IImGearRGBQuad color, IImGearResolution resolution)
      : base(ImGearARTMarkType.RULER)
    {
      _rulerXML.Bounds = ArtPageConverter.XmlRectFromPoints(startPoint, endPoint);
      this.StartPoint = new ImGearPoint(startPoint.X, startPoint.Y);
      this.EndPoint = new ImGearPoint(endPoint.X, endPoint.Y);
      this.Color = color;
      this.Label = StringTable.GetString(1206);

      // ConvertUnits is called on the caller's resolution object itself before its values are
      // read.
      resolution.ConvertUnits(ImGearResolutionUnits.METERS);
      // The X and Y aspects are built independently, so a page with unequal X and Y resolution
      // gives a ruler whose two axes scale differently.
      int aspectNumeratorX = 1000;
      int aspectDenominatorX = 1;
      // After conversion to meters, this is pixels per meter rounded to an int. With a numerator
      // of 1000, one pixel measures 1000/ppm units. For example, 300 dpi is about 11811 px/m, so
      // one pixel is about 0.0847.
      aspectDenominatorX *= (int)Math.Round((double)resolution.XNumerator / resolution.XDenominator);
      int aspectNumeratorY = 1000;
      int aspectDenominatorY = 1;
      aspectDenominatorY *= (int)Math.Round((double)resolution.YNumerator / resolution.YDenominator);
      this.AspectNumeratorX = aspectNumeratorX;
      this.AspectNumeratorY = aspectNumeratorY;
      this.AspectDenominatorX = aspectDenominatorX;
      this.AspectDenominatorY = aspectDenominatorY;

      if (this.IsLegacyAppearanceModeEnabled)
      {
        this.CapStyle = ImGearARTCapStyle.Round;
      }
    }

    /// <summary>
    /// <para>Constructs a <b>ImGearARTRuler</b> object with all of its drawing and
    /// measurement parameters.</para>
    /// </summary>
    /// 
    /// <remarks>
    /// Note that <paramref name="startPoint"/> can exceed right and bottom edges of ruler's
    /// containing <b>ImGearARTGroup</b> or height and width of a source drawing area but
    /// <paramref name="endPoint"/> point coordinates must be non-negative.
    /// </remarks>
    /// 
    /// <param name="startPoint">
    /// The point at which the wire of the ruler starts in absolute coordinates (x0, y0).
    /// </param>
    /// <param name="endPoint">
    /// The point at which the wire of the ruler ends in absolute coordinates (x1, y1).
    /// </param>
    /// <param name="color">
    /// Color of the ruler.
    /// </param>
    /// <param name="style">
    /// Ruler line style.
    /// </param>
    /// <param name="width">
    /// Width of ruler line.
    /// </param>
    /// <param name="opacity">
    /// The value must be between 0 and 255. Zero means total transparency.
    /// </param>
    /// <param name="aspectNumeratorX">
    /// A x-coordinate exponent to calculate ruler units.
    /// The length in x-coordinate units =
    /// sqrt((X1-X0) * (X1-X0) * aspectNumeratorX/aspectDenominatorX * aspectNumeratorX/aspectDenominatorX
    /// + (Y1-Y0) * (Y1-Y0) * aspectNumeratorY/aspectDenominatorY * aspectNumeratorY/aspectDenominatorY)
    /// </param>
    /// <param name="aspectDenominatorX">
    /// A x-coordinate divisor to calculate ruler units (see above).
    /// </param>
    /// <param name="aspectNumeratorY">
    /// A y-coordinate exponent to calculate ruler units (see above).
    /// </param>
    /// <param name="aspectDenominatorY">
    /// A y-coordinate divisor to calculate ruler units (see above).
    /// </param>
    /// <param name="startLineLength">
    /// Length of the short line at the start of the ruler.
    /// </param>
    /// <param name="endLineLength">
    /// Length of the short line at the end of the ruler.
    /// </param>
    /// <param name="precision">
    /// Quantity of digits after period to output for reviewer.
    /// </param>
    /// <param name="label">
    /// this is text to output ruler units measured on acquire image.
    /// </param>
    /// <param name="fontName">
    /// This is name of the font.
    /// </param>
    /// <param name="fontSize">
    /// Font size in points.
    /// </param>
    /// <param name="fontStyle">
    /// Font style.
    /// </param>
    public ImGearARTRuler(
      ImGearPoint startPoint,
      ImGearPoint endPoint,
      IImGearRGBQuad color,
      ImGearARTPenStyle style,
      int width,
      int opacity,
      int aspectNumeratorX,
      int aspectDenominatorX,
      int aspectNumeratorY,
      int aspectDenominatorY,
      int startLineLength,
      int endLineLength,
      int precision,
      string label,
      string fontName,
      float fontSize,
      ImGearARTFontStyles fontStyle)
      : base(ImGearARTMarkType.RULER)
    {
      _rulerXML.Bounds = ArtPageConverter.XmlRectFromPoints(startPoint, endPoint);
      this.StartPoint = new ImGearPoint(startPoint.X, startPoint.Y);
      this.EndPoint = new ImGearPoint(endPoint.X, endPoint.Y);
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

      if (this.IsLegacyAppearanceModeEnabled)
      {
        this.CapStyle = ImGearARTCapStyle.Round;
      }
    }

    /// <inheritdoc/>
    public override bool Visible
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Mark.Visible;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Mark.Visible != value)
        {
          bool oldValue = this.Visible;
          _rulerXML.Mark.Visible = value;
          OnPropertyChanged(StringTable.GetString(114), oldValue, value);
        }
      }
    }

    /// <inheritdoc/>
    public override ImGearARTMarkType Type
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return (ImGearARTMarkType)_rulerXML.Mark.Type;
      }
    }

    /// <inheritdoc/>
    public override ImGearRectangle Bounds
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        // The bounds are rebuilt from the two points on each call. The stored XML bounds are
        // updated only in Move, Refresh and the constructors.
        return new ImGearRectangle(StartPoint, EndPoint);
      }
    }

    /// <inheritdoc/>
    public override ImGearARTSelectionType SelectionType
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return ImGearARTSelectionType.PointList;
      }
    }

    /// <inheritdoc/>
    public override ReadOnlyCollection<ImGearPoint> SelectionPoints
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        // A new list is built on each call, so changes to the points after reading do not show in
        // an earlier result.
        List<ImGearPoint> pointList = new List<ImGearPoint>();
        pointList.Add(this.StartPoint);
        pointList.Add(this.EndPoint);
        ReadOnlyCollection<ImGearPoint> selectionPoints = new ReadOnlyCollection<ImGearPoint>(pointList);
        return selectionPoints;
      }
    }

    # region Ruler implementation

    ///<summary>
    /// Gets or sets a starting point of initial line for this ruler.
    /// </summary>
    /// <value>
    /// The absolute coordinates of the point at which the wire of the ruler starts.
    /// </value>
    public ImGearPoint StartPoint
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return ArtPageConverter.PointFromXml(_rulerXML.Points[0]);
      }
      set
      {
        // Moving an endpoint counts as a resize, so it needs Resize rights rather than Edit.
        CheckAccess(ImGearARTAccessRights.Resize);

        ImGearARTXMLpoint newValueXML = ArtPageConverter.XmlPointFromPoint(value);
        // A change is raised only when the value actually differs. The old value is read before
        // the write so listeners and history get both values.
        if (_rulerXML.Points[0] != newValueXML)
        {
          ImGearPoint oldValue = this.StartPoint;
          _rulerXML.Points[0] = newValueXML;
          OnPropertyChanged(StringTable.GetString(129), oldValue, value);
        }
      }
    }

    ///<summary>
    /// Gets or sets an ending point of initial line for this ruler.
    /// </summary>
    /// <value>
    /// The absolute coordinates of the point at which the wire of the ruler ends.
    /// </value>
    public ImGearPoint EndPoint
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return ArtPageConverter.PointFromXml(_rulerXML.Points[1]);
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Resize);

        ImGearARTXMLpoint newValueXML = ArtPageConverter.XmlPointFromPoint(value);
        if (_rulerXML.Points[1] != newValueXML)
        {
          ImGearPoint oldValue = this.EndPoint;
          _rulerXML.Points[1] = newValueXML;
          OnPropertyChanged(StringTable.GetString(169), oldValue, value);
        }
      }
    }


    /// <summary>
    /// Gets or sets the color of ruler wire.
    /// </summary>
    /// <value>
    /// <see cref="ImGear.Core.IImGearRGBQuad"/> object.
    /// </value>
    public IImGearRGBQuad Color
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return ArtPageConverter.RgbQuadFromXml(_rulerXML.Line.Color);
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        ImGearARTXMLrgb newValueXML = ArtPageConverter.XmlRgbFromQuad(value);
        if (_rulerXML.Line.Color != newValueXML)
        {
          IImGearRGBQuad oldValue = this.Color;
          _rulerXML.Line.Color = newValueXML;
          OnPropertyChanged(StringTable.GetString(186), oldValue, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the width of ruler line.
    /// </summary>
    /// <value>
    /// Ruler width in pixels.
    /// </value>
    public int Width
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Line.Width;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Line.Width != value)
        {
          int oldValue = this.Width;
          _rulerXML.Line.Width = value;
          OnPropertyChanged(StringTable.GetString(197), oldValue, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the line style of ruler line.
    /// </summary>
    /// <value>The line style of lines inside ruler line.</value>
    /// <seealso cref="ImGearARTPen"/>
    /// <seealso cref="ImGearARTPenStyle"/>
    public ImGearARTPenStyle Style
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return (ImGearARTPenStyle)_rulerXML.Line.Style;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Line.Style != (int)value)
        {
          ImGearARTPenStyle oldValue = this.Style;
          _rulerXML.Line.Style = (int)value;
          OnPropertyChanged(StringTable.GetString(208), oldValue, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the opacity of ruler wire.
    /// </summary>
    /// <value>
    /// Range of values is 0-255.
    /// </value>
    public int Opacity
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Opacity;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Opacity != value)
        {
          int oldValue = this.Opacity;
          _rulerXML.Opacity = value;
          OnPropertyChanged(StringTable.GetString(219), oldValue, value);
        }
      }
    }

    /// <summary>
    /// <para>Gets or sets the numerator of the X-axis exponent to calculate ruler
    /// measurement line units.</para>
    /// 
    /// <para>When this property and other properties that specify the X and Y axis measurement
    /// unit are not all equal-valued, then the numerators value is used to calculate
    /// the length of measurement line:</para>
    /// 
    /// <para>Length = Sqrt((A - B) * (A - B) * (numerator/denominator) *
    /// (numerator/denominator) + (C - D) * (C - D) * (numerator/denominator)
    /// * (numerator/denominator))</para>
    /// 
    /// <para>Where:</para>
    /// <para>A and B are x-coordinates of ruler end points.</para>
    /// <para>C and D are y-coordinates of ruler end points.</para>
    /// 
    /// <para>Valid <b>ImGearARTMeasurementUnit</b> members help determine the measurement
    /// unit values of AspectNumerX, AspectDenomX, AspectNumerY, and
    /// AspectDenomY that are suitable for rulers attached to a single raster pages.</para>
    /// </summary>
    /// 
    /// <value>
    /// Any non-negative value.
    /// </value>
    /// 
    public int AspectNumeratorX
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.AspectNumeratorX;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.AspectNumeratorX != value)
        {
          int oldValue = this.AspectNumeratorX;
          _rulerXML.AspectNumeratorX = value;
          OnPropertyChanged(StringTable.GetString(234), oldValue, value);
        }
      }
    }

    /// <summary>
    /// <para>Gets or sets the denominator of the X-axis exponent to calculate ruler
    /// measurement line units.</para>
    /// 
    /// <para>When this property and other properties that specify the X and Y axis measurement
    /// unit are not all equal-valued, then the denominator value is used to calculate
    /// the length of measurement line:</para>
    /// 
    /// <para>Length = Sqrt((A - B) * (A - B) * (numerator/denominator) *
    /// (numerator/denominator) + (C - D) * (C - D) * (numerator/denominator)
    /// * (numerator/denominator))</para>
    /// 
    /// <para>Where:</para>
    /// <para>A and B are x-coordinates of ruler end points.</para>
    /// <para>C and D are y-coordinates of ruler end points.</para>
    /// 
    /// <para>Valid <b>ImGearARTMeasurementUnit</b> members help determine these aspect
    /// values that are suitable for rulers attached to a single raster pages.</para>
    /// </summary>
    /// 
    /// <value>
    /// Any non-negative value.
    /// </value>
    /// 
    public int AspectDenominatorX
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.AspectDenominatorX;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.AspectDenominatorX != value)
        {
          int oldValue = this.AspectDenominatorX;
          _rulerXML.AspectDenominatorX = value;
          OnPropertyChanged(StringTable.GetString(267), oldValue, value);
        }
      }
    }

    /// <summary>
    /// <para>Gets or sets the numerator of the Y-axis exponent to calculate ruler
    /// measurement line units.</para>
    /// 
    /// <para>When this property and other properties that specify the X and Y axis measurement
    /// unit are not all equal-valued, then the numerators value is used to calculate
    /// the length of measurement line:</para>
    /// 
    /// <para>Length = Sqrt((A - B) * (A - B) * (numerator/denominator) *
    /// (numerator/denominator) + (C - D) * (C - D) * (numerator/denominator)
    /// * (numerator/denominator))</para>
    /// 
    /// <para>Where:</para>
    /// <para>A and B are x-coordinates of ruler end points.</para>
    /// <para>C and D are y-coordinates of ruler end points.</para>
    /// 
    /// <para>Valid <b>ImGearARTMeasurementUnit</b> members help determine the measurement
    /// unit values of AspectNumerX, AspectDenomX, AspectNumerY, and
    /// AspectDenomY that are suitable for rulers attached to a single raster pages.</para>
    /// </summary>
    /// 
    /// <value>
    /// Any non-negative value.
    /// </value>
    /// 
    public int AspectNumeratorY
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.AspectNumeratorY;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.AspectNumeratorY != value)
        {
          int oldValue = this.AspectNumeratorY;
          _rulerXML.AspectNumeratorY = value;
          OnPropertyChanged(StringTable.GetString(304), oldValue, value);
        }
      }
    }

    /// <summary>
    /// <para>Gets or sets the denominator of the Y-axis exponent to calculate ruler
    /// measurement line units.</para>
    /// 
    /// <para>When this property and other properties that specify the X and Y axis measurement
    /// unit are not all equal-valued, then the denominator value is used to calculate
    /// the length of measurement line:</para>
    /// 
    /// <para>Length = Sqrt((A - B) * (A - B) * (numerator/denominator) *
    /// (numerator/denominator) + (C - D) * (C - D) * (numerator/denominator)
    /// * (numerator/denominator))</para>
    /// 
    /// <para>Where:</para>
    /// <para>A and B are x-coordinates of ruler end points.</para>
    /// <para>C and D are y-coordinates of ruler end points.</para>
    /// 
    /// <para>Valid <b>ImGearARTMeasurementUnit</b> members help determine these aspect
    /// values that are suitable for rulers attached to a single raster pages.</para>
    /// </summary>
    /// 
    /// <value>
    /// Any non-negative value.
    /// </value>
    /// 
    public int AspectDenominatorY
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.AspectDenominatorY;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.AspectDenominatorY != value)
        {
          int oldValue = this.AspectDenominatorY;
          _rulerXML.AspectDenominatorY = value;
          OnPropertyChanged(StringTable.GetString(337), oldValue, value);
        }
      }
    }

    /// <summary>
    /// <para>Gets or sets the length of the short line on the start end of the ruler line.</para>
    /// </summary>
    /// 
    /// <value>
    /// Any non-negative value. If set to zero (0) then line will not appear.
    /// </value>
    /// 
    public int StartLineLength
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.StartLineLength;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.StartLineLength != value)
        {
          int oldValue = this.StartLineLength;
          _rulerXML.StartLineLength = value;
          OnPropertyChanged(StringTable.GetString(771), oldValue, value);
        }
      }
    }

    /// <summary>
    /// <para>Gets or sets the length of the short line on the end end of the ruler line.</para>
    /// </summary>
    /// 
    /// <value>
    /// Any non-negative value. If set to zero (0), then line will not appear.
    /// </value>
    /// 
    public int EndLineLength
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.EndLineLength;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.EndLineLength != value)
        {
          int oldValue = this.EndLineLength;
          _rulerXML.EndLineLength = value;
          OnPropertyChanged(StringTable.GetString(802), oldValue, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the number of decimal digits shown in the ruler's length text.
    /// </summary>
    /// <value>At most 10 digits are drawn.</value>
    public int Precision
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Precision;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Precision != value)
        {
          int oldValue = this.Precision;
          _rulerXML.Precision = value;
          OnPropertyChanged(StringTable.GetString(393), oldValue, value);
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the ruler units. The <i>Label</i> is displayed near to the
    /// ruler line.
    /// </summary>
    /// 
    /// <value>
    /// Arbitrary string that corresponds to the current units.
    /// </value>
    public string Label
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Label;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Label != value)
        {
          string oldValue = this.Label;
          _rulerXML.Label = value;
          OnPropertyChanged(StringTable.GetString(829), oldValue, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the family to use when drawing this ruler's label.
    /// </summary>
    /// 
    /// <value><b>String</b> object that contains the name of the font.</value>
    /// 
    public string FontName
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Font.Name;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Font.Name != value)
        {
          string oldValue = this.FontName;
          _rulerXML.Font.Name = value;
          OnPropertyChanged(StringTable.GetString(412), oldValue, value);
        }
      }
    }

    /// <inheritdoc/>
    public float FontSize
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Font.Size;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Font.Size != value)
        {
          float oldValue = this.FontSize;
          _rulerXML.Font.Size = value;
          OnPropertyChanged(StringTable.GetString(429), oldValue, value);
        }
      }
    }

    /// <inheritdoc/>
    public ImGearARTFontStyles FontStyleART
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return (ImGearARTFontStyles)_rulerXML.Font.Style;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Font.Style != (int)value)
        {
          ImGearARTFontStyles oldValue = this.FontStyleART;
          _rulerXML.Font.Style = (int)value;
          OnPropertyChanged(StringTable.GetString(446), oldValue, value);
        }
      }
    }

    /// <inheritdoc/>
    public bool FontDisablePPM
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.Font.DisablePPM;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.Font.DisablePPM != value)
        {
          bool oldValue = this.FontDisablePPM;
          _rulerXML.Font.DisablePPM = value;
          OnPropertyChanged(StringTable.GetString(471), oldValue, value);
        }
      }
    }

    ///<summary>
    /// Gets or sets a value that indicates whether the ruler label is visible.
    ///</summary>
    ///
    ///<value>
    /// True to make the ruler label visible
    /// otherwise False.
    ///</value>
    public bool IsLabelVisible
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return _rulerXML.IsLabelVisible;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        if (_rulerXML.IsLabelVisible != value)
        {
          bool oldValue = this.IsLabelVisible;
          _rulerXML.IsLabelVisible = value;
          OnPropertyChanged(StringTable.GetString(500), oldValue, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the line cap style. The cap style is applied to the ends of the ruler.
    /// </summary>
    /// <value>The cap style applied to the ends of the ruler.</value>
    /// <seealso cref="ImGearARTCapStyle"/>
    public ImGearARTCapStyle CapStyle
    {
      get
      {
        CheckAccess(ImGearARTAccessRights.View);

        return (ImGearARTCapStyle)_rulerXML.CapStyle;
      }
      set
      {
        CheckAccess(ImGearARTAccessRights.Edit);

        int newValueXML = (int)value;
        if (_rulerXML.CapStyle != newValueXML)
        {
          ImGearARTCapStyle oldValue = this.CapStyle;
          this._rulerXML.CapStyle = newValueXML;
          this.OnPropertyChanged(StringTable.GetString(529), oldValue, value);
        }
      }
    }

    /// <summary>
    /// <para>Gets the length of the ruler.</para>
    /// 
    /// <para>Throws if the ruler is not added to a page, or if the page's aspect kind
    /// requires a resolution and the page has none.</para>
    /// </summary>
    /// 
    /// <value>
    /// The length of a ruler.
    /// </value>
    public double Length
    {
      get
      {
        // Length needs the page's aspect kind, so a ruler outside a group or page cannot be
        // measured.
        if (ParentGroup == null || ParentGroup.ParentPage == null)
        {
          ImGearException.ThrowError(ImGearErrorCodes.ERR_PARAMETER, StringTable.GetString(840));
        }

        IImGearResolution resolution = null;
        // Only AspectKind Other scales by resolution, and there a missing page resolution is an
        // error. Other kinds measure with the stored aspects alone.
        if (ParentGroup.ParentPage.AspectKind == ImGearARTAspectKind.Other)
        {
          resolution = ParentGroup.ParentPage.Resolution;

          if (resolution == null)
          {
            ImGearException.ThrowError(ImGearErrorCodes.ERR_REFUSE, StringTable.GetString(927));
          }
        }

        return GetLength(this.StartPoint, this.EndPoint, resolution);
      }
    }

    /// <summary>
    /// <para>Gets or sets the unit of measurement applied to the ruler.</para>
    /// <para>Setting the value affects these ruler properties: AspectNumeratorX,
    /// AspectDenominatorX, AspectNumeratorY, AspectDenominatorY, Label.</para>
    /// </summary>
    /// <value>A <b>ImGearARTMeasurementUnit</b> object that represents the
    /// measurement unit applied to the ruler and how it is measured.</value>
    /// 
    public ImGearARTMeasurementUnit MeasurementUnit
    {
      get
      {
        // The unit depends on the page, so reading it without a parent page throws.
        if (ParentGroup == null || ParentGroup.ParentPage == null)
        {
          ImGearException.ThrowError(ImGearErrorCodes.ERR_PARAMETER, StringTable.GetString(840));
        }

        // When the X and Y aspects differ, no single stored unit matches. A custom unit is
        // returned that carries the larger numerator and the larger denominator.
        if (AspectNumeratorX != AspectNumeratorY ||
            AspectDenominatorX != AspectDenominatorY)
        {
          return new ImGearARTMeasurementUnit(StringTable.GetString(1044), String.Empty,
            Math.Max(AspectNumeratorX, AspectNumeratorY),
            Math.Max(AspectDenominatorX, AspectDenominatorY));
        }

        int aspectDenominator = AspectDenominatorX;
        // Under Absolute, the stored denominator includes the page resolution and must be divided
        // out before the lookup.
        if (ParentGroup.ParentPage.AspectKind == ImGearARTAspectKind.Absolute)
        {
          IImGearResolution pageResolution = ParentGroup.ParentPage.Resolution;
          if (pageResolution == null)
          {
            ImGearException.ThrowError(ImGearErrorCodes.ERR_REFUSE, StringTable.GetString(927));
          }

          ScaleCalibration unit = new ScaleCalibration();
          unit.Resolution = pageResolution;

          // This divides out the page's pixels-per-unit, which the resolution constructor folds
          // into the denominator. The result is the plain unit denominator that
          // ImGearARTMeasurementUnit.Find expects. For example, 11811 / 11811 gives 1.
          int pageAspectDenominator = (int)Math.Round((double)unit.Resolution.XNumerator / unit.Resolution.XDenominator);
          // A resolution that rounds to zero pixels per unit leaves the denominator as stored,
          // which avoids a division by zero.
          if (pageAspectDenominator != 0)
            aspectDenominator /= pageAspectDenominator;
        }

        return ImGearARTMeasurementUnit.Find(AspectNumeratorX, aspectDenominator);
      }

      set
      {
        if (ParentGroup == null || ParentGroup.ParentPage == null)
        {
          ImGearException.ThrowError(ImGearErrorCodes.ERR_PARAMETER, StringTable.GetString(1057));
        }

        // The new unit is applied according to the page's aspect kind, and one general change
        // notification follows the individual property notifications.
        ApplyMeasurementUnit(value, ParentGroup.ParentPage.AspectKind);
        OnPropertyChanged(StringTable.GetString(1144));
      }
    }

    internal override void SaveData(MarkData header)
    {
      header.Bounds = ArtPageConverter.RectangleFromXml(_rulerXML.Bounds);
      header.Color = new ImGearRGBQuad(this.Color);
      header.Width = this.Width;
      header.Style = (int)this.Style;
      // Only a translucent ruler writes a non-zero opacity flag. Loading turns any non-zero flag
      // into MarkData.LatestOpacity, so the exact value below 255 is not kept through this format.
      if (this.Opacity < 255)
      {
        header.Opacity = 1;
      }

      // store ruler specific parameters
      TwoPointBlock parameters = new TwoPointBlock();
      parameters.Points[0] = this.StartPoint;
      parameters.Points[1] = this.EndPoint;
      // convert these points relative to the ruler rect
      parameters.Points[0].Offset(-this.Bounds.Left, -this.Bounds.Top);
      parameters.Points[1].Offset(-this.Bounds.Left, -this.Bounds.Top);
      // This is the same field reuse as the loading constructor. Changing one side without the
      // other corrupts round trips.
      parameters.Flags = this.AspectNumeratorX;
      parameters.Version = this.AspectDenominatorX;
      parameters.Width = this.AspectNumeratorY;
      parameters.Height = this.AspectDenominatorY;
      parameters.OffsetX = this.StartLineLength;
      parameters.OffsetY = this.EndLineLength;
      parameters.Extra = this.Precision;
      header.AddValue(StringTable.GetString(565), parameters);

      ArtPageConverter.ApplyFontToLogFont(_rulerXML.Font, header);

      // store label
      ByteBlockText rulerHeader = new ByteBlockText();
      rulerHeader.Text = this.Label;
      header.AddValue(StringTable.GetString(754), rulerHeader);
    }

    internal ImGearARTRulerXML GetXml()
    {
      return _rulerXML;
    }

    internal override object GetStorageValue()
    {
      return GetXml();
    }

    internal override void Draw(ViewState state, System.Drawing.Graphics graphics)
    {
      // The white fill pass draws straight onto the target with origin (0,0). It skips the
      // off-screen bitmap and therefore the opacity matrix.
      if (state.FillModeSetting == ViewState.FillMode.White)
      {
        DrawMark(state, graphics, new System.Drawing.Point(0, 0), graphics);
        return;
      }

      System.Drawing.Rectangle bounds = GetMarkRectangle(state, graphics);
      System.Drawing.Point pt = new System.Drawing.Point(bounds.Left, bounds.Top);

      // When a saved area is given, drawing is clipped to it. A ruler that does not overlap the
      // area draws nothing. The bitmap origin moves with the clipped corner so GetPoint still maps
      // correctly.
      if (state.Handle != -1)
      {
        if (state.Bounds != null)
        {
          System.Drawing.Rectangle savedArea = new System.Drawing.Rectangle(state.Bounds.Left, state.Bounds.Top, state.Bounds.Width, state.Bounds.Height);

          if (!bounds.IntersectsWith(savedArea))
            return;

          bounds.Intersect(savedArea);
          pt.X = bounds.Left;
          pt.Y = bounds.Top;
        }
      }

      // The ruler is drawn into a bitmap of exactly the mark rectangle, then blended onto the
      // display. This lets the opacity apply to the whole ruler at once, so overlapping tick and
      // line pixels are not darkened twice.
      using (Bitmap rulerBitmap = new Bitmap(bounds.Width, bounds.Height))
      {
        using (Graphics graphicContext = Graphics.FromImage(rulerBitmap))
        {
          ColorMatrix colorMatrix = new ColorMatrix();
          // Matrix33 scales the alpha channel. For example, an opacity of 128 gives about 0.502,
          // and 255 leaves pixels opaque.
          colorMatrix.Matrix33 = this.Opacity / 255f;
          ImageAttributes attributes = new ImageAttributes();
          attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
          // DrawMark receives the display graphics as well, so the text is measured with the
          // display DPI rather than the bitmap's.
          DrawMark(state, graphicContext, pt, graphics);
          
          // draw ruler
          graphics.DrawImage(rulerBitmap, bounds, 0, 0, bounds.Width, bounds.Height, GraphicsUnit.Pixel, attributes);
          attributes.Dispose();
        }
      }
    }

    /// <summary>
    /// This draws the line, both end ticks and the optional label. Coordinates are shifted by
    /// checkPoint so they land inside a bitmap whose top-left is checkPoint on screen.
    /// </summary>
    private void DrawMark(ViewState state, Graphics graphics, System.Drawing.Point checkPoint, Graphics gDisplay)
    {
      ImGearPoint startPoint = StartPoint;
      ImGearPoint endPoint = EndPoint;

      System.Drawing.Point startPt = GetPoint(state.Owner, checkPoint, startPoint);
      System.Drawing.Point endPt = GetPoint(state.Owner, checkPoint, endPoint);

      // The pen width follows the zoom, so a width-2 ruler at 200% is drawn with a pen about 4
      // pixels wide.
      float penWidth = state.Owner.ToPixelLength(this.Width);
      // dx is half the pen width rounded up, and at least 1. For example, a zoomed width of 5
      // gives 3 and a width of 0.5 gives 1. It is passed to GetArrowPoints as the offset for the
      // line ends.
      int dx = (int)Math.Max(1.0f, (penWidth + 1.0f) / 2.0f);
      // Alpha is fixed at 255 here; transparency comes only from the bitmap blend in Draw.
      System.Drawing.Color color = state.ResolveColor(255, (int)this.Color.Red, (int)this.Color.Green, (int)this.Color.Blue);
      Pen p = new Pen(color, penWidth);
      ImGearARTBorder.ApplyDashStyle(p, Style);

      // Cap styles other than Flat and Round keep the pen's default caps and join.
      switch (this.CapStyle)
      {
        case ImGearARTCapStyle.Flat: // flat
          p.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
          p.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
          p.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
          p.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
          break;
        case ImGearARTCapStyle.Round: // round
          p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
          p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
          p.DashCap = System.Drawing.Drawing2D.DashCap.Round;
          p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
          break;
      }

      ImGearPoint[] points = new ImGearPoint[2];
      points[0].X = startPt.X;
      points[0].Y = startPt.Y;
      points[1].X = endPt.X;
      points[1].Y = endPt.Y;
      ImGearPoint[] p41 = ImGearARTLine.GetArrowPoints(points, 0.0, 0, dx);
      System.Drawing.Point[] drawLine = new System.Drawing.Point[2];
      drawLine[0].X = p41[0].X;
      drawLine[0].Y = p41[0].Y;
      // The start end is taken from the index-0 call and the end from the index-1 call. p41 is
      // then overwritten with both ends, so the ticks below are placed at the drawn line ends.
      p41 = ImGearARTLine.GetArrowPoints(points, 0.0, 1, dx);
      drawLine[1].X = p41[1].X;
      drawLine[1].Y = p41[1].Y;
      p41[0].X = drawLine[0].X;
      p41[0].Y = drawLine[0].Y;
      p41[1].X = drawLine[1].X;
      p41[1].Y = drawLine[1].Y;

      graphics.DrawLines(p, drawLine);
      // In legacy mode, tick lengths are in screen pixels and do not grow with zoom. Otherwise
      // they scale like the image.
      int fineLineLength = _isLegacyAppearanceModeEnabled ? this.StartLineLength : state.Owner.ToPixelLength(this.StartLineLength);
      // Half the length goes to each side of the line, at plus and minus a right angle. A length
      // of 0 collapses the tick to a point, and an odd length loses one pixel to integer division;
      // for example, 7 gives 3 + 3.
      int halfLength = fineLineLength / 2;
      ImGearPoint[] rp1 = ImGearARTLine.GetArrowPoints(p41, Math.PI / 2.0, 0, halfLength);
      drawLine[1].X = rp1[0].X;
      drawLine[1].Y = rp1[0].Y;
      rp1 = ImGearARTLine.GetArrowPoints(p41, 0.0 - Math.PI / 2.0, 0, halfLength);
      drawLine[0].X = rp1[0].X;
      drawLine[0].Y = rp1[0].Y;
      graphics.DrawLines(p, drawLine);
      fineLineLength = _isLegacyAppearanceModeEnabled ? this.EndLineLength : state.Owner.ToPixelLength(this.EndLineLength);
      halfLength = fineLineLength / 2;
      rp1 = ImGearARTLine.GetArrowPoints(p41, Math.PI / 2.0, 1, halfLength);
      drawLine[1].X = rp1[0].X;
      drawLine[1].Y = rp1[0].Y;
      rp1 = ImGearARTLine.GetArrowPoints(p41, 0.0 - Math.PI / 2.0, 1, halfLength);
      drawLine[0].X = rp1[0].X;
      drawLine[0].Y = rp1[0].Y;
      graphics.DrawLines(p, drawLine);

      if (this.IsLabelVisible)
      {
        ImGearPoint labelOffset = new ImGearPoint();
        // The label is anchored at the lower-right corner of the ruler's box. It moves to the left
        // X when the line runs down-left or up-right, so the text sits beside the lower end.
        labelOffset.X = Math.Max(StartPoint.X, this.EndPoint.X);
        labelOffset.Y = Math.Max(StartPoint.Y, this.EndPoint.Y);
        if (StartPoint.X > this.EndPoint.X && StartPoint.Y <= this.EndPoint.Y)
        {
          labelOffset.X = Math.Min(StartPoint.X, this.EndPoint.X);
        }
        else if (StartPoint.X < this.EndPoint.X && StartPoint.Y > this.EndPoint.Y)
        {
          labelOffset.X = Math.Min(StartPoint.X, this.EndPoint.X);
        }
        // The 5-unit offset is in image coordinates, so the gap between line and text grows with
        // zoom.
        labelOffset.Y += 5;
        labelOffset.X += 5;
        System.Drawing.Point textPos = GetPoint(state.Owner, checkPoint, labelOffset);
        // The label length uses the resolution only for AspectKind Other. This matches the Length
        // property.
        IImGearResolution resolution = (state != null && state.AspectKind == ImGearARTAspectKind.Other) ? state.Resolution : null;
        double length =  GetLength(startPoint, endPoint, resolution);

        StringFormat un1 = StringFormat.GenericDefault;
        un1.Alignment = System.Drawing.StringAlignment.Near;
        un1.LineAlignment = System.Drawing.StringAlignment.Near;

        Font font = state.Owner.ScaleFont(_rulerXML.Font);
        SolidBrush brush = new SolidBrush(color);

        string formatString = StringTable.GetString(582);
        // At most 10 decimal digits are added, and zero or a negative precision adds none.
        int precision = Math.Min(Precision, 10);
        for (; precision > 0; precision--)
        {
          formatString += StringTable.GetString(587);
        }
        string text = length.ToString(formatString);
        string label = Label;
        // The label is cleaned the same way in GetMarkRectangle and GetRenderBounds. The three
        // must stay identical, or the reserved space will not fit the drawn text.
        label = label.Replace(StringTable.GetString(1175), "");
        label = label.Replace(StringTable.GetString(1180), StringTable.GetString(1185));
        text = String.Format(StringTable.GetString(1188), text, label);

        SizeF bsize = new SizeF();
        // Measuring with the display graphics keeps the text size consistent with the DPI used to
        // size the bitmap.
        bsize = gDisplay.MeasureString(text, font);

        // This shift keeps the text on the same side of the anchor after it is rotated for the
        // page orientation.
        System.Drawing.SizeF offset = OffsetPositionForOrientation(bsize, state.Owner.Orientation);
        textPos.X += (int)Math.Round(offset.Width);
        textPos.Y +=(int)Math.Round(offset.Height);

        RectangleF commonRect = new RectangleF(0, 0, bsize.Width, bsize.Height);

        System.Drawing.RectangleF leftTopCorner = ImGearARTMark.InflateForDpi(commonRect, gDisplay);

        // The text is drawn upright into its own bitmap and then rotated to the page orientation.
        // For orientations that swap dimensions, the target rectangle takes the swapped width and
        // height.
        Bitmap bmp = new Bitmap((int)leftTopCorner.Width, (int)leftTopCorner.Height, gDisplay);
        Graphics gArrow = Graphics.FromImage(bmp);

        float tmpW;
        float tmpH;

        if (ImGearPageDisplay.DimensionsSwapped(state.Owner.Orientation))
        {
          tmpW = leftTopCorner.Height;
          tmpH = leftTopCorner.Width;
        }
        else
        {
          tmpW = leftTopCorner.Width;
          tmpH = leftTopCorner.Height;
        }

        gArrow.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        gArrow.DrawString(text, font, brush, 0f, 0f, un1);

        RotateFlipType rot = ImGearPageDisplay.RotateFromOrient(state.Owner.Orientation);

        bmp.RotateFlip(rot);

        Rectangle drawRect = new Rectangle(textPos.X, textPos.Y, (int)tmpW, (int)tmpH);

        graphics.DrawImage(bmp, drawRect, 0, 0, (int)tmpW, (int)tmpH, System.Drawing.GraphicsUnit.Pixel);

        gArrow.Dispose();
        bmp.Dispose();
        brush.Dispose();
      }
      p.Dispose();
    }

    /// <summary>
    /// This returns the screen rectangle that must hold the whole ruler: tick ends, line width, and
    /// room for the label on any side. Draw uses it to size the off-screen bitmap.
    /// </summary>
    private System.Drawing.Rectangle GetMarkRectangle(ViewState state, Graphics graphics)
    {
      System.Drawing.Point[] p1 = ImGearARTLine.GetHeadPoints(state.Owner, StartPoint, EndPoint, 90, StartLineLength,
        ImGearARTLineHeadType.SLASH);

      // The end tick is built from EndPoint toward StartPoint, so it stands at the end of the
      // line.
      System.Drawing.Point[] p2 = ImGearARTLine.GetHeadPoints(state.Owner, EndPoint, StartPoint, 90, EndLineLength,
        ImGearARTLineHeadType.SLASH);

      System.Drawing.Point[] p = new System.Drawing.Point[p1.Length + p2.Length];
      int n = 0;
      int i = 0;
      for (; i < p1.Length; i++)
      {
        p[n++] = p1[i];
      }
      i = 0;
      for (; i < p2.Length; i++)
      {
        p[n++] = p2[i];
      }

      // Starting the extremes from the first head point means the box never starts from an origin
      // that is not on the ruler.
      int rectLeft = p[0].X;
      int rectTop = p[0].Y;
      int rectRight = rectLeft;
      int rectBottom = rectTop;

      for (i = 1; i < p.Length; i++)
      {
        rectLeft = Math.Min(rectLeft, p[i].X);
        rectTop = Math.Min(rectTop, p[i].Y);
        rectRight = Math.Max(rectRight, p[i].X);
        rectBottom = Math.Max(rectBottom, p[i].Y);
      }

      // Despite its name, this margin is twice the zoomed width, which leaves room for the caps
      // and joins around the tick ends. The left and top edges are clamped at 0; the right and
      // bottom are not.
      int halfWidth = state.Owner.ToPixelLength(this.Width) * 2;

      rectLeft = Math.Max(0, rectLeft - halfWidth);
      rectTop = Math.Max(0, rectTop - halfWidth);
      rectRight += halfWidth;
      rectBottom += halfWidth;

      if (this.IsLabelVisible)
      {
        Font font = state.Owner.ScaleFont(_rulerXML.Font);

        // Int32.MaxValue stands for the widest whole-number part the length could print. The space
        // reserved for the label therefore does not depend on the current length and does not
        // change while the ruler is dragged.
        String formatString = Int32.MaxValue.ToString(CultureInfo.InvariantCulture) + StringTable.GetString(1203);
        // This clamps precision the same way DrawMark does, so the reserved width matches the
        // drawn text.
        int precision = Math.Max(0, Math.Min(Precision, 10));
        for (; precision > 0; precision--)
        {
          formatString += StringTable.GetString(587);
        }
        string text = Label;
        text = text.Replace(StringTable.GetString(1175), "");
        text = text.Replace(StringTable.GetString(1180), StringTable.GetString(1185));
        formatString = String.Format(StringTable.GetString(1188), formatString, text);

        SizeF bsize = graphics.MeasureString(formatString, font);

        RectangleF commonRect = new RectangleF(0, 0, bsize.Width, bsize.Height);

        System.Drawing.RectangleF leftTopCorner = ImGearARTMark.InflateForDpi(commonRect, graphics);

        float width;
        float height;

        if (ImGearPageDisplay.DimensionsSwapped(state.Owner.Orientation))
        {
          width = leftTopCorner.Height;
          height = leftTopCorner.Width;
        }
        else
        {
          width = leftTopCorner.Width;
          height = leftTopCorner.Height;
        }

        System.Drawing.Rectangle textRect = new System.Drawing.Rectangle(0, 0, (int)width, (int)height);

        System.Drawing.SizeF offset = OffsetPositionForOrientation(bsize, state.Owner.Orientation);
        int changeW = (int)Math.Round(offset.Width);
        int changeH = (int)Math.Round(offset.Height);

        // The label may fall on any side once rotated for orientation, so its size is added on all
        // four sides, shifted by the orientation offset. Left and top still never go below 0.
        rectLeft = Math.Max(0, rectLeft - textRect.Width + changeW);
        rectTop = Math.Max(0, rectTop - textRect.Height + changeH);

        rectRight += textRect.Width + changeW;
        rectBottom += textRect.Height + changeH;
      }

      // The +1 makes the rectangle include both the right and bottom extreme pixels. For example,
      // a left of 10 and a right of 20 give a width of 11.
      System.Drawing.Rectangle res = new System.Drawing.Rectangle(rectLeft, rectTop, rectRight - rectLeft + 1, rectBottom - rectTop + 1);
      return res;
    }

    /// <summary>
    /// This converts an image point to the screen and then makes it relative to maxPt, the top-left
    /// of the bitmap being drawn into.
    /// </summary>
    private static System.Drawing.Point GetPoint(ViewTransform provider, System.Drawing.Point maxPt, ImGearPoint absolutePt)
    {
      System.Drawing.Point pt = provider.ToScreenPoint(absolutePt);

      pt.X -= maxPt.X;
      pt.Y = pt.Y - maxPt.Y;

      return pt;
    }

    /// <summary>
    /// This returns how far to move the text anchor so the rotated text keeps its top-left at the
    /// anchor. For orientations that swap dimensions, the text height moves X and the width moves
    /// Y. Unlisted orientations need no shift.
    /// </summary>
    private static SizeF OffsetPositionForOrientation(SizeF textRect,  ImGearOrientationModes orientation)
    {
      switch (orientation)
      {
        case ImGearOrientationModes.BOTTOM_LEFT:
          return new SizeF(0.0f, -textRect.Height);
        case ImGearOrientationModes.BOTTOM_RIGHT:
          return new SizeF(-textRect.Width, -textRect.Height);
        case ImGearOrientationModes.LEFT_BOTTOM:
          return new SizeF(0.0f, -textRect.Width);
        case ImGearOrientationModes.RIGHT_BOTTOM:
          return new SizeF(-textRect.Height, -textRect.Width);
        case ImGearOrientationModes.RIGHT_TOP:
          return new SizeF(-textRect.Height, 0.0f);
        case ImGearOrientationModes.TOP_RIGHT:
          return new SizeF(-textRect.Width, 0.0f);
        case ImGearOrientationModes.TOP_LEFT:
        default:
          return new SizeF(0.0f, 0.0f);
      }
    }

    private double GetLength(ImGearPoint start, ImGearPoint end, IImGearResolution resolution)
    {
      double x;
      double y;

      // If even one aspect value is non-zero, the aspect ratios are used. Only when all four are
      // zero is the plain pixel distance returned.
      if (AspectNumeratorX != 0 || AspectDenominatorX != 0 || AspectNumeratorY != 0 || AspectDenominatorY != 0)
      {
        x = Math.Abs(start.X - end.X) * (double)AspectNumeratorX / AspectDenominatorX;
        y = Math.Abs(start.Y - end.Y) * (double)AspectNumeratorY / AspectDenominatorY;

        // The resolution is applied only when the caller passes one. Length and DrawMark pass one
        // only for AspectKind Other, so the same ruler can report different numbers depending on
        // the page's aspect kind.
        if (resolution != null)
        {
          // This works on a copy, so the caller's resolution is left unchanged. A resolution whose
          // numerators are both zero is measured as 300 per inch.
          ImGearResolution pageResolution = GetResolutionOrDefault(resolution);
          pageResolution.ConvertUnits(ImGearResolutionUnits.INCHES);
          x *= (double)pageResolution.XDenominator / pageResolution.XNumerator;
          y *= (double)pageResolution.YDenominator / pageResolution.YNumerator;
          // 39.37 is the number of inches in a meter. After dividing by pixels per unit, the value
          // is scaled by 1/39.37; for example, 300 pixels at 300/1 gives 1.0, then about 0.0254.
          x /= 39.37;
          y /= 39.37;
        }
      }
      else
      {
        x = Math.Abs(start.X - end.X);
        y = Math.Abs(start.Y - end.Y);
      }
      return Math.Sqrt(x * x + y * y);
    }

    internal override void Draw(MarkVisitor visitor, MarkBase mark, UnitConverter converter)
    {
      if (visitor != null)
      {
        visitor.Visit(this, mark, converter);
      }
    }

    internal override void InitializeType(ImGearARTMarkType type)
    {
      _rulerXML.Mark.Type = (int)type;
    }

    /// <summary>
    /// This sets the four aspects and the label from a unit. For AspectKind Other, the unit's
    /// numerator and denominator are copied to both axes. For other kinds, they are computed from
    /// the page resolution, which must not be null.
    /// </summary>
    internal void ApplyMeasurementUnit(ImGearARTMeasurementUnit unit, ImGearARTAspectKind parentGroupAspectKind)
    {
      bool saveHistory = false;

      if (parentGroupAspectKind == ImGearARTAspectKind.Other)
      {
        // copy properties from the unit
        saveHistory = ParentGroup.ParentPage.History.IsEnabled && !ParentGroup.ParentPage.History.IsGroupingHistoryOn;
        if (saveHistory)
          ParentGroup.ParentPage.History.BeginGroupingHistory();

        AspectNumeratorX = unit.AspectNumerator;
        AspectDenominatorX = unit.AspectDenominator;
        AspectNumeratorY = unit.AspectNumerator;
        AspectDenominatorY = unit.AspectDenominator;
        Label = unit.Abbreviation;

        if (saveHistory)
          ParentGroup.ParentPage.History.EndGroupingHistory();
        // This returns early so the resolution path below, which throws on a missing resolution,
        // is never reached for AspectKind Other.
        return;
      }

      // calculate ruler properties from resolution and particular unit
      IImGearResolution pageResolution = ParentGroup.ParentPage.Resolution;
      if (pageResolution == null)
      {
        ImGearException.ThrowError(ImGearErrorCodes.ERR_REFUSE, StringTable.GetString(927));
      }

      ScaleCalibration computations = new ScaleCalibration();
      computations.Resolution = pageResolution;
      computations.MeasurementUnit = unit;

      // Pixel dimensions must be computed before XAspect, XPixels, YAspect and YPixels are read.
      computations.UpdatePixelDimensions();

      saveHistory = ParentGroup.ParentPage.History.IsEnabled && !ParentGroup.ParentPage.History.IsGroupingHistoryOn;
      if (saveHistory)
        ParentGroup.ParentPage.History.BeginGroupingHistory();

      // The denominators are pixel counts from the page resolution, so this ruler's values are
      // tied to that resolution. The resolution constructor builds the same form.
      AspectNumeratorX = computations.XAspect;
      AspectDenominatorX = computations.XPixels;
      AspectNumeratorY = computations.YAspect;
      AspectDenominatorY = computations.YPixels;
      Label = unit.Abbreviation;

      if (saveHistory)
        ParentGroup.ParentPage.History.EndGroupingHistory();
    }

    /// <summary>
    /// Returns a copy of the resolution object; when its numerators are zero, the copy
    /// is set to 300 pixels per inch.
    /// </summary>
    /// <param name="res">
    /// Reference to the resolution object. 
    /// </param>
    /// <returns>The resolution to use for measurement.</returns>
    internal static ImGearResolution GetResolutionOrDefault(IImGearResolution res)
    {
      // This always returns a new object, and the check needs both numerators to be zero. With
      // only one at zero, the resolution is kept as is.
      ImGearResolution resolution = new ImGearResolution(res);
      if (resolution.XNumerator == 0 && resolution.YNumerator == 0)
      {
        resolution.XNumerator = 300;
        resolution.YNumerator = 300;
        resolution.XDenominator = resolution.YDenominator = 1;
        resolution.Units = ImGearResolutionUnits.INCHES;
      }
      return resolution;
    }

    # endregion Ruler implementation

    internal override ImGearARTMarkHitTest HitTestPoint(ImGearDoublePoint point, MarkBase mark, UnitConverter converter, bool precise)
    {
      if (ImGearARTPage.Defaults != null)
      {
        return ImGearARTPage.Defaults.HitTest(this, point, mark, converter, precise);
      }
      return ImGearARTMarkHitTest.OUTSIDE;
    }

    /// <inheritdoc/>
    public override void Move(int offsetX, int offsetY)
    {
      // Move requires Move rights, not the Resize rights the point setters check, because it
      // writes the points directly.
      CheckAccess(ImGearARTAccessRights.Move);

      _rulerXML.Bounds.X += offsetX;
      _rulerXML.Bounds.Y += offsetY;
      // The points are changed in place, which skips the per-point setter notifications. Two
      // change events are raised afterwards instead, and only if the offset is non-zero.
      foreach (ImGearARTXMLpoint point in _rulerXML.Points)
      {
        point.X += offsetX;
        point.Y += offsetY;
      }

      if (offsetX != 0 || offsetY != 0)
      {
        OnPropertyChanged(StringTable.GetString(129));
        OnPropertyChanged(StringTable.GetString(169));
        OnMarkMoved(offsetX, offsetY);
      }
    }

    /// <inheritdoc/>
    public override void Rotate(ImGearPoint center, ImGearRotationValues rotationAngle)
    {
      // CanUndo and CanRedo bracket the two point changes so they are recorded together with the
      // rotation.
      CanUndo();
      // The original points are read from the XML rather than the getters, so the View access
      // check is not run while rotating.
      StartPoint = ImGearARTMark.RotatePoint(center, ArtPageConverter.PointFromXml(_rulerXML.Points[0]), rotationAngle);
      EndPoint = ImGearARTMark.RotatePoint(center, ArtPageConverter.PointFromXml(_rulerXML.Points[1]), rotationAngle);
      CanRedo();
      OnMarkRotated(center, rotationAngle);
    }

    /// <inheritdoc/>
    public override void Flip(ImGearPoint center, ImGearFlipModes flipMode)
    {
      CanUndo();
      StartPoint = ImGearARTMark.FlipPoint(center, ArtPageConverter.PointFromXml(_rulerXML.Points[0]), flipMode);
      EndPoint = ImGearARTMark.FlipPoint(center, ArtPageConverter.PointFromXml(_rulerXML.Points[1]), flipMode);
      CanRedo();
      OnMarkFlipped(center, flipMode);
    }

    /// <inheritdoc/>
    public override void Scale(double scaleX, double scaleY)
    {
      // All size and position changes from scaling form one history step. The group is closed only
      // if this method opened it.
      bool groupingStarted = TryBeginGroupingHistory();

      StartPoint = ImGearARTMark.ScalePoint(ArtPageConverter.PointFromXml(_rulerXML.Points[0]), scaleX, scaleY);
      EndPoint = ImGearARTMark.ScalePoint(ArtPageConverter.PointFromXml(_rulerXML.Points[1]), scaleX, scaleY);
      // Tick lengths and width are rounded up, so a small scale never shrinks a non-zero value to
      // 0. Font size is not rounded.
      StartLineLength = ImGearARTMark.ScaleSizeCeiling(_rulerXML.StartLineLength, scaleX, scaleY);
      EndLineLength = ImGearARTMark.ScaleSizeCeiling(_rulerXML.EndLineLength, scaleX, scaleY);
      FontSize = ImGearARTMark.ScaleSize(_rulerXML.Font.Size, scaleX, scaleY);
      if (_rulerXML.Line != null)
      {
        Width = ImGearARTMark.ScaleSizeCeiling(_rulerXML.Line.Width, scaleX, scaleY);
      }

      if (groupingStarted)
      {
        TryEndGroupingHistory();
      }

      OnMarkScaled(scaleX, scaleY);
    }

    /// <inheritdoc/>
    public override ImGearRectangle GetRenderBounds(IImGearPageDisplay pageDisplay)
    {
      // The render bounds are built from the same pieces the drawing uses: the line ends, both
      // slash ticks at 90 degrees, the label and the selection outline.
      AnnotationGeometry geometry = new AnnotationGeometry(pageDisplay);
      geometry.AddLineCap(StartPoint, EndPoint, Width, ImGearARTCapStyle.Flat);
      geometry.AddLineCap(EndPoint, StartPoint, Width, ImGearARTCapStyle.Flat);

      ImGearARTJoinStyle joinStyle = CapStyle == ImGearARTCapStyle.Round ? ImGearARTJoinStyle.Round : ImGearARTJoinStyle.Miter;
      geometry.AddLineHead(StartPoint, EndPoint, ImGearARTLineHeadType.SLASH, StartLineLength, 90, Width, CapStyle, joinStyle);
      geometry.AddLineHead(EndPoint, StartPoint, ImGearARTLineHeadType.SLASH, EndLineLength, 90, Width, CapStyle, joinStyle);

      if (IsLabelVisible)
      {
        // The label is placed 5 units from whichever endpoint is lower on the page.
        ImGearPoint labelPosition = new ImGearPoint(5, 5);
        if (StartPoint.Y > EndPoint.Y)
        {
          labelPosition.X += StartPoint.X;
          labelPosition.Y += StartPoint.Y;
        }
        else
        {
          labelPosition.X += EndPoint.X;
          labelPosition.Y += EndPoint.Y;
        }

        IImGearResolution resolution = null;
        if (pageDisplay != null)
        {
          ImGearARTPage artPage = pageDisplay.ARTPage as ImGearARTPage;
          // The resolution comes from the displayed image, and only for AspectKind Other, which
          // matches the Length property.
          if (artPage != null && artPage.AspectKind == ImGearARTAspectKind.Other && pageDisplay.Page != null)
          {
            resolution = pageDisplay.Page.DIB.ImageResolution;
          }
        }

        double length = GetLength(StartPoint, EndPoint, resolution);
        string label = Label.Replace(StringTable.GetString(1175), "").Replace(StringTable.GetString(1180), StringTable.GetString(1185));
        // The separator is put in front because the label is passed separately from the number
        // here, while DrawMark formats both into one string.
        geometry.AddTextLabel(labelPosition, length, _rulerXML.Font, Precision, StringTable.GetString(1185) + label);
      }

      geometry.AddSelectionOutline(SelectionType, SelectionPoints, 4, Bounds, 4);
      return geometry.GetBounds();
    }

    internal override void Refresh()
    {
      // The stored bounds are refreshed from the current points, because Bounds is always derived
      // from them.
      if (null != _rulerXML)
        _rulerXML.Bounds = ArtPageConverter.XmlRectFromRectangle(this.Bounds);

      if ((_rulerXML != null) && (_rulerXML.Mark != null))
      {
        _rulerXML.Mark.UserData = SerializeUserData();
        SaveAttributes(_rulerXML.Mark);
      }
    }

    internal override void Attach(LoadEventsHolder holder)
    {
      // Earlier user data is cleared even when the XML has none. User data is read only when
      // present and non-empty; the attributes are loaded either way.
      userDataValue = null;

      if ((_rulerXML != null) && (_rulerXML.Mark != null))
      {
        if (_rulerXML.Mark.UserData != null)
        {
          if (_rulerXML.Mark.UserData.Length > 0)
          {
            SetUserDataText(_rulerXML.Mark.UserData);
          }
        }
        LoadAttributes(_rulerXML.Mark);
      }
    }
  }
}
