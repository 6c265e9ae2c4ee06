/*
 * Holds a polygon annotation's vertices, fill colour string, border and fill visibility, and fill
 * rule, and converts them to and from three outside forms. Constructors read an ART XML mark
 * object, a live ImGearARTPolygon, or a SortedList whose values are ArrayLists of strings. The XML
 * and live paths apply the same border and fill defaulting, while the list path starts from the
 * parameterless defaults. GetMarkJsonStrings and GetMarkObjectXmlObject let the base class
 * contribute first, and GetMarkObject builds the live polygon on its own. Literal strings and list
 * keys come from RDF.B table offsets.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Drawing;
using System.Text;
using System.Runtime.Serialization;
using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.XML;
using A;

namespace ImageGear.Web
{
  /// <summary>
  /// A polygon annotation markinformation class. This class is used when serializing and 
  /// deserializing a PolygonMark object.
  /// </summary>
  [DataContract]
  [KnownType(typeof(PolygonMark))]
  public class PolygonMark : AnnotationMark
  {
    string fillColor;
    PointF[] points;
    bool bLineVisible;
    bool bFillVisible;
    int fillRule;

    /// <summary>
    /// Leaves points null, so P must be set before GetMarkObjectXmlObject or GetMarkObject runs,
    /// since both read points.Length.
    /// </summary>
    internal PolygonMark() : base(MarkType.Polygon)
    {
      bFillVisible = true;
      // Fill starts visible with the string RDF.B returns for offset 1110; the list constructor
      // starts from these same four values.
      fillColor = RDF.B(1110);
      bLineVisible = true;
      fillRule = 0;
    }

    internal PolygonMark(ImGearARTMarkObjectXML artXmlDisplayObject) :
      base(MarkType.Polygon)
    {
      ImGearARTPolygonXML polygonXML = (ImGearARTPolygonXML)artXmlDisplayObject.Item;

      // Without Bounds in the XML, SetRectangle is skipped and the rectangle keeps what the base
      // constructor left.
      if (polygonXML.Bounds != null)
      {
        SetRectangle(polygonXML.Bounds.X, polygonXML.Bounds.Y, polygonXML.Bounds.Width, polygonXML.Bounds.Height);
      }
      // The border counts as drawn only when both Border and Border.Color exist. A Border without
      // a colour is treated like no Border: hidden, width 0, solid style, with Lc set to
      // RDF.B(1125).
      if (polygonXML.Border != null)
      {
        if (polygonXML.Border.Color != null)
        {
          bLineVisible = true;
          Lc = ArtMarkConverter.ConvertRGBTostring(polygonXML.Border.Color.Red,
            polygonXML.Border.Color.Green,
            polygonXML.Border.Color.Blue);
          Lw = polygonXML.Border.Width;
          // The cast maps by numeric value, so the XML style numbers must line up with PenStyle
          // members.
          Ls = (PenStyle)polygonXML.Border.Style;
        }
        else
        {
          Lc = RDF.B(1125);
          Lw = 0;
          bLineVisible = false;
          Ls = PenStyle.Solid;
        }
      }
      else
      {
        Lc = RDF.B(1125);
        Lw = 0;
        bLineVisible = false;
        Ls = PenStyle.Solid;
      }

      // A missing FillColor hides the fill and stores RDF.B(1125), the same string used for a
      // missing border colour.
      if (polygonXML.FillColor != null)
      {
        fillColor = ArtMarkConverter.ConvertRGBTostring(polygonXML.FillColor.Red,
          polygonXML.FillColor.Green,
          polygonXML.FillColor.Blue);

        bFillVisible = true;
      }
      else
      {
        fillColor = RDF.B(1125);
        bFillVisible = false;
      }
      O = polygonXML.Opacity;
      V = polygonXML.Mark.Visible;
      fillRule = polygonXML.FillRule;

      // Formatting with the invariant culture keeps the identifier text the same under any thread
      // culture.
      Mi = artXmlDisplayObject.ID.ToString(CultureInfo.InvariantCulture);

      // Points must be present in the XML. Each vertex is copied into a new PointF array, so later
      // edits to P do not touch polygonXML.
      int length = polygonXML.Points.Length;
      points = new PointF[length];
      for (int i = 0; i < length; i++)
      {
        PointF point = new PointF((float)polygonXML.Points[i].X, (float)polygonXML.Points[i].Y);
        points[i] = point;
      }
    }

    internal PolygonMark(ImGearARTPolygon artPolygon) :
      base(MarkType.Polygon)
    {
      SetRectangle(artPolygon.Bounds.Left, artPolygon.Bounds.Top, artPolygon.Bounds.Width, artPolygon.Bounds.Height);

      if (artPolygon.Border != null)
      {
        if (artPolygon.Border.Color != null)
        {
          bLineVisible = true;
          Lc = ArtMarkConverter.ConvertRGBTostring(artPolygon.Border.Color.Red,
            artPolygon.Border.Color.Green,
            artPolygon.Border.Color.Blue);
          Lw = artPolygon.Border.Width;
          Ls = (PenStyle)artPolygon.Border.Style;
        }
        else
        {
          Lc = RDF.B(1125);
          Lw = 0;
          bLineVisible = false;
          Ls = PenStyle.Solid;
        }
      }
      else
      {
        Lc = RDF.B(1125);
        Lw = 0;
        bLineVisible = false;
        Ls = PenStyle.Solid;
      }
      if (artPolygon.FillColor != null)
      {
        fillColor = ArtMarkConverter.ConvertRGBTostring(artPolygon.FillColor.Red,
          artPolygon.FillColor.Green,
          artPolygon.FillColor.Blue);

        bFillVisible = true;
      }
      else
      {
        fillColor = RDF.B(1125);
        bFillVisible = false;
      }
      O = artPolygon.Opacity;
      V = artPolygon.Visible;
      // The toolkit enum is stored as its number, and GetMarkObject casts it back.
      fillRule = (int)artPolygon.FillRule;

      Mi = artPolygon.Id.ToString();

      // Only this path copies UserData; the XML and list constructors do not assign it.
      UserData = artPolygon.UserData;

      // Vertices are copied from SelectionPoints into floats, and GetMarkObject later rounds them
      // back to integers.
      System.Collections.ObjectModel.ReadOnlyCollection<ImGearPoint> vertices = artPolygon.SelectionPoints;
      int length = vertices.Count;
      points = new PointF[length];
      for (int i = 0; i < length; i++)
      {
        ImGearPoint point = vertices[i];
        PointF temp = new PointF(point.X, vertices[i].Y);
        points[i] = temp;
      }
    }

    internal PolygonMark(SortedList ht) :
      base(MarkType.Polygon)
    {

      // Starting from the parameterless defaults means absent keys leave the line and fill
      // visible, the fill rule at 0 and the offset-1110 fill colour.
      bFillVisible = true;
      fillColor = RDF.B(1110);
      bLineVisible = true;
      fillRule = 0;

      // Each key below maps to an ArrayList, and only its first element, cast to string, is read.
      // A value of another type throws InvalidCastException.
      CommonMarkProperties(ht);
      MarkPointsProperties(ht, out points);

      if (ht.ContainsKey(RDF.B(1128)))
      {
        ArrayList fillcolor = (ArrayList)ht[RDF.B(1128)];
        // The colour string is kept as given, unchecked; GetMarkJsonStrings lowercases it only on
        // output.
        fillColor = (string)fillcolor[0];
      }

      if (ht.ContainsKey(RDF.B(1133)))
      {
        System.Collections.ArrayList al = (System.Collections.ArrayList)ht[RDF.B(1133)];
        string s = (string)al[0];
        // The input is lowercased with the invariant culture and trimmed, so only a match with
        // RDF.B(509) turns the border on; any other text turns it off.
        s = s.ToLower(CultureInfo.InvariantCulture).Trim();
        if (s == RDF.B(509))
        {
          bLineVisible = true;
        }
        else
        {
          bLineVisible = false;
        }
      }

      if (ht.ContainsKey(RDF.B(1138)))
      {
        ArrayList al = (System.Collections.ArrayList)ht[RDF.B(1138)];
        string fillvisible = (string)al[0];
        // The same rule applies to fill visibility: anything not equal to RDF.B(509) after
        // lowercasing and trimming hides the fill.
        fillvisible = fillvisible.ToLower(CultureInfo.InvariantCulture).Trim();
        if (fillvisible == RDF.B(509))
        {
          bFillVisible = true;
        }
        else
        {
          bFillVisible = false;
        }
      }

      if (ht.ContainsKey(RDF.B(4055)))
      {
        ArrayList al = (System.Collections.ArrayList)ht[RDF.B(4055)];
        int temp;
        // The TryParse result is not checked. On failure temp is 0, so "3" gives fill rule 3,
        // while "abc" or an empty string gives 0.
        bool b = Int32.TryParse((string)al[0], out temp);
        fillRule = temp;
      }
    }

    /// <summary>
    /// Gets or sets the fill color of the Polygon mark.
    /// </summary>
    [DataMember(Name = "fc")]
    public string Fc
    {
      get { return fillColor; }
      // Stored unchecked; the string is parsed by ArtMarkConverter.GetRGBFromHTML only when the
      // fill is visible and an XML or live mark is built.
      set { fillColor = value; }
    }

    /// <summary>
    /// Gets or sets the collection of points of the Polygon. These points define
    /// the shape of the Polygon mark.
    /// </summary>
    [DataMember(Name = "p")]
    public PointF[] P
    {
      // Returns the stored array itself, so changing its elements changes the mark's vertices.
      get { return points; }
      set { points = value; }
    }

    /// <summary>
    /// Gets or sets whether this mark should draw a border around the Polygon.
    /// </summary>
    [DataMember(Name = "lv")]
    public bool Lv
    {
      get { return bLineVisible; }
      set { bLineVisible = value; }
    }

    /// <summary>
    /// Gets or sets whether this mark should fill in the area in the Polygon with a color.
    /// </summary>
    [DataMember(Name = "fv")]
    public bool Fv
    {
      get { return bFillVisible; }
      set { bFillVisible = value; }
    }

    /// <summary>
    /// Gets or sets the fill mode for the Polygon.
    /// </summary>
    [DataMember(Name = "fr")]
    public int Fr
    {
      // Any int is kept. GetMarkObject casts it to ImGearARTFillRule, and GetMarkObjectXmlObject
      // writes it unchanged.
      get { return fillRule; }
      set { fillRule = value; }
    }

    internal override void GetMarkJsonStrings(ref StringBuilder appendTo)
    {
      //This namespace is set because the serialized object is an object of what is
      //technically a different class, even though they derive from the same base class.
      appendTo.AppendFormat(RDF.B(983), RDF.B(4013),
        typeof(PolygonMark).Namespace.ToString());
      // Base fragments land after the type and namespace entry and before the polygon fields, so
      // output order follows these calls.
      base.GetMarkJsonStrings(ref appendTo);

      // bool.ToString gives True or False, which is lowercased here to true or false.
      appendTo.AppendFormat(RDF.B(1051),
        bLineVisible.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

      // A null fill colour omits the entry entirely rather than writing an empty value.
      if (fillColor != null)
      {
        appendTo.AppendFormat(RDF.B(1070),
          fillColor.ToLower(CultureInfo.InvariantCulture));
      }

      appendTo.AppendFormat(RDF.B(3470),
        bFillVisible.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

      appendTo.AppendFormat(RDF.B(4036),
        fillRule.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

      // Points are written last, after all scalar fields.
      BuildJsonMarkPoints(ref appendTo, points);
    }

    internal override ImGearARTMarkObjectXML GetMarkObjectXmlObject()
    {
      ImGearARTMarkObjectXML artXml = base.GetMarkObjectXmlObject();
      // The element kind must match the ImGearARTPolygonXML stored in Item below.
      artXml.ItemElementName = ItemChoiceType.POLYGON;
      ImGearARTPolygonXML polygonXML = new ImGearARTPolygonXML();

      //Border Attributes
      if (bLineVisible)
      {
        // A hidden border writes no Border element, which the XML constructor reads back as a
        // hidden line of width 0.
        polygonXML.Border = CommonStyleXmlObject();
      }

      //Background (fill color) Attributes
      if ((bFillVisible) && (fillColor != null))
      {
        polygonXML.FillColor = new ImGearARTXMLrgb();

        // The returned array is read as red, green and blue at indices 0 to 2.
        byte[] values = ArtMarkConverter.GetRGBFromHTML(fillColor);

        polygonXML.FillColor.Red = values[0];
        polygonXML.FillColor.Green = values[1];
        polygonXML.FillColor.Blue = values[2];
      }

      //-Polygon Attributes
      // Bounds
      polygonXML.Bounds = CommonMarKRectXmlObject();

      // Points
      polygonXML.Points = new ImGearARTXMLpoint[points.Length];
      for (int i = 0; i < points.Length; i++)
      {
        ImGearARTXMLpoint temp = new ImGearARTXMLpoint();
        PointF point = points[i];
        // Convert.ToInt32 rounds a float to the nearest integer with ties to even: 2.5 becomes 2,
        // 3.5 becomes 4 and 2.6 becomes 3.
        temp.X = Convert.ToInt32(point.X);
        temp.Y = Convert.ToInt32(point.Y);

        polygonXML.Points[i] = temp;
      }

      //Mark Attributes
      polygonXML.Mark = new ImGearARTMarkXML();
      polygonXML.Mark.Visible = V;
      polygonXML.Mark.Type = 604;
      polygonXML.Mark.UserData = string.Empty;

      polygonXML.Opacity = Convert.ToInt32(O);
      polygonXML.FillRule = fillRule;

      artXml.Item = polygonXML;
      return artXml;
    }

    /// <summary>
    /// Creates the live toolkit polygon; the line colour is always parsed, so Lc must hold a colour
    /// ArtMarkConverter.GetRGBFromHTML accepts.
    /// </summary>
    internal override ImGearARTMark GetMarkObject()
    {
      ImGearARTPolygon polygon = null;

      //Border Attributes
      ImGearRGBQuad lineColor;
      ImGearARTPenStyle penStyle;
      int lineWidth = 0;
      int iOpacity = 0;

      // Opacity and width are rounded by Convert.ToInt32. Ls is cast to ImGearARTPenStyle by
      // numeric value, so the two enums must share values.
      iOpacity = Convert.ToInt32(O);
      //Line Attributes
      penStyle = (ImGearARTPenStyle)Ls;
      byte[] values = ArtMarkConverter.GetRGBFromHTML(Lc);
      lineColor = new ImGearRGBQuad((int)values[0], (int)values[1], (int)values[2]);
      lineWidth = Convert.ToInt32(Lw);

      ImGearPoint[] selectionPoints = new ImGearPoint[points.Length];
      for (int x = 0; x < points.Length; x++)
      {
        // Rounding matches GetMarkObjectXmlObject, so both outputs agree on integer vertex
        // positions.
        selectionPoints[x].X = Convert.ToInt32(points[x].X);
        selectionPoints[x].Y = Convert.ToInt32(points[x].Y);
      }

      // With a visible fill, opacity goes into the fill constructor. The line-only constructor
      // takes no opacity, so it is set on the object afterwards.
      if ((bFillVisible) && (fillColor != null))
      {
        values = ArtMarkConverter.GetRGBFromHTML(fillColor);
        ImGearRGBQuad fillColorQuad = new ImGearRGBQuad((int)values[0], (int)values[1], (int)values[2]);
        polygon = new ImGearARTPolygon(selectionPoints, fillColorQuad, lineColor, penStyle, lineWidth, iOpacity);
      }
      else
      {
        polygon = new ImGearARTPolygon(selectionPoints, lineColor, penStyle, lineWidth);
        polygon.Opacity = iOpacity;
      }

      polygon.Visible = V;
      // The cast does not check range, so any stored int becomes an ImGearARTFillRule value.
      polygon.FillRule = (ImGearARTFillRule)fillRule;

      return polygon;
    }
  }
}
