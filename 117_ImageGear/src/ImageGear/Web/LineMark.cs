/*
 * LineMark models a line annotation as a point array, two head adornments (type, angle, length), a
 * head fill color and a filled flag, on top of the common mark state kept in AnnotationMark. Its
 * constructors fill these private fields from an ART XML mark object, from a live ImGearARTLine,
 * or from a SortedList of string values. The export methods read the same fields back to write
 * JSON text, an ART XML object or an ImGearARTLine. The public properties expose the fields under
 * short DataContract member names.
 */
namespace ImageGear.Web {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Text;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography.X509Certificates;
    using System.Web;
    using System.Web.Caching;
    using System.Drawing;
    using ImageGear.Core;
    using ImageGear.Formats;
    using ImageGear.ART;
    using ImageGear.ART.XML;
    using System.Globalization;
    using A;

    /// <summary>
    /// KnownType and DataContract let the data contract serializer write this mark through the
    /// member names given on each property, including where it is typed as AnnotationMark.
    /// </summary>
    [KnownType(typeof(LineMark))]
    [DataContract()]
    public class LineMark : AnnotationMark {

        double _endHeadAngle;
        double _endHeadLength;
        LineHeadType _endHeadType;
        string _headFillColor;
        double _startHeadAngle;
        double _startHeadLength;
        LineHeadType _startHeadType;
        /// <summary>
        /// The XML and SortedList constructors take however many points their source holds, while
        /// the ImGearARTLine constructor always makes exactly two; GetMarkObject reads only indexes
        /// 0 and 1.
        /// </summary>
        PointF[] _points;
        /// <summary>
        /// Decides whether _headFillColor is carried into the XML and ImGearARTLine exports; an
        /// unfilled mark keeps its color string, but only the JSON export writes it.
        /// </summary>
        bool _headFilled;
        /// <summary>
        /// Both points start at (0,0) as default PointF values, head angles and lengths stay 0, and
        /// _headFillColor stays null, so GetMarkJsonStrings leaves the fill color out.
        /// </summary>
        internal LineMark() : base(MarkType.Line) {
            _points = new PointF[2];
            _startHeadType = LineHeadType.None;
            _endHeadType = LineHeadType.None;
        }
        /// <summary>
        /// A null Bounds gives a zero rectangle, so a mark without bounds still has a defined
        /// rectangle.
        /// </summary>
        internal LineMark(ImGearARTMarkObjectXML markXml) : base(MarkType.Line) {
            ImGearARTLineXML xML = (ImGearARTLineXML)markXml.Item;
            if (xML.Bounds != null) {
                SetRectangle(xML.Bounds.X, xML.Bounds.Y, xML.Bounds.Width, xML.Bounds.Height);
            } else {
                SetRectangle(0, 0, 0, 0);
            }
            Lc = ArtMarkConverter.ConvertRGBTostring(xML.Line.Color.Red, xML.Line.Color.Green, xML.Line.Color.Blue);
            Lw = xML.Line.Width;
            Ls = (PenStyle)xML.Line.Style;
            O = xML.Opacity;
            V = xML.Mark.Visible;
            Mi = markXml.ID.ToString(CultureInfo.InvariantCulture);
            // The point count follows the XML array, and each integer coordinate is widened to
            // float.
            int count = xML.Points.Length;
            _points = new PointF[count];
            for (int i = 0; i < count; i++) {
                PointF pt = new PointF((float)xML.Points[i].X, (float)xML.Points[i].Y);
                _points[i] = pt;
            }
            _startHeadAngle = xML.StartHead.Angle;
            _startHeadLength = xML.StartHead.Length;
            _startHeadType = (LineHeadType)xML.StartHead.Type;
            _endHeadAngle = xML.EndHead.Angle;
            _endHeadLength = xML.EndHead.Length;
            _endHeadType = (LineHeadType)xML.EndHead.Type;
            // A FillColor element in the XML is what marks the heads as filled;
            // GetMarkObjectXmlObject writes that element only for filled marks, so the flag
            // survives an XML round trip.
            if (xML.FillColor != null) {
                _headFillColor = ArtMarkConverter.ConvertRGBTostring(xML.FillColor.Red, xML.FillColor.Green, xML.FillColor.Blue);
                _headFilled = true;
            } else {
                _headFillColor = RDF.B(1125);
                _headFilled = false;
            }
        }
        /// <summary>
        /// Bounds are taken as Left, Top, Width and Height, and the two line end points become
        /// _points[0] and _points[1].
        /// </summary>
        internal LineMark(ImGearARTLine markObj) : base(MarkType.Line) {
            base.SetRectangle(markObj.Bounds.Left, markObj.Bounds.Top, markObj.Bounds.Width, markObj.Bounds.Height);
            Lc = ArtMarkConverter.ConvertRGBTostring(markObj.Color.Red, markObj.Color.Green, markObj.Color.Blue);
            Lw = markObj.Width;
            Ls = (PenStyle)markObj.Style;
            O = (int)markObj.Opacity;
            V = markObj.Visible;
            // Unlike the XML constructor, the id here is formatted with the current culture.
            Mi = markObj.Id.ToString();
            UserData = markObj.UserData;
            _points = new PointF[2];
            _points[0] = new PointF(markObj.StartPoint.X, markObj.StartPoint.Y);
            _points[1] = new PointF(markObj.EndPoint.X, markObj.EndPoint.Y);
            _startHeadAngle = markObj.StartHeadAngle;
            _startHeadLength = markObj.StartHeadLength;
            _endHeadAngle = markObj.EndHeadAngle;
            _endHeadLength = markObj.EndHeadLength;
            _startHeadType = (LineHeadType)markObj.StartHeadType;
            _endHeadType = (LineHeadType)markObj.EndHeadType;
            // With no head fill color, the color string becomes black from (0,0,0) and the heads
            // are marked unfilled.
            if (markObj.HeadFillColor != null) {
                _headFillColor = ArtMarkConverter.ConvertRGBTostring(markObj.HeadFillColor.Red, markObj.HeadFillColor.Green, markObj.HeadFillColor.Blue);
                _headFilled = true;
            } else {
                _headFillColor = ArtMarkConverter.ConvertRGBTostring(0, 0, 0);
                _headFilled = false;
            }
        }
        /// <summary>
        /// Each key maps to an ArrayList whose first element is the string value; defaults of angle
        /// 15, length 25 and no head type are set first so that missing keys leave them in place.
        /// </summary>
        internal LineMark(SortedList values) : base(MarkType.Line) {
            _startHeadAngle = 15;
            _startHeadLength = 25;
            _startHeadType = LineHeadType.None;
            _endHeadAngle = 15;
            _endHeadLength = 25;
            _endHeadType = LineHeadType.None;
            _headFillColor = RDF.B(486);
            _headFilled = true;
            // The base helpers fill the common style fields and _points before the head-specific
            // keys are read.
            base.CommonMarkProperties(values);
            base.MarkPointsProperties(values, out _points);
            ArrayList ar;
            if (values.ContainsKey(RDF.B(26528))) {
                ar = (ArrayList)values[RDF.B(26528)];
                // StringToDouble is given 15.0 as its fallback, matching the default angle set
                // above.
                _startHeadAngle = ImGearService.StringToDouble((string)ar[0], 15.0);
            }
            if (values.ContainsKey(RDF.B(26535))) {
                ar = (ArrayList)values[RDF.B(26535)];
                _startHeadLength = ImGearService.StringToDouble((string)ar[0], 25.0);
            }
            if (values.ContainsKey(RDF.B(26542))) {
                ar = (ArrayList)values[RDF.B(26542)];
                int v;
                // The TryParse result is not checked; when parsing fails v is 0, so the head type
                // becomes whatever LineHeadType has the value 0.
                bool b = int.TryParse((string)ar[0], out v);
                _startHeadType = (LineHeadType)v;
            }
            if (values.ContainsKey(RDF.B(26549))) {
                ar = (ArrayList)values[RDF.B(26549)];
                _endHeadAngle = ImGearService.StringToDouble((string)ar[0], 15.0);
            }
            if (values.ContainsKey(RDF.B(26556))) {
                ar = (ArrayList)values[RDF.B(26556)];
                _endHeadLength = ImGearService.StringToDouble((string)ar[0], 25.0);
            }
            if (values.ContainsKey(RDF.B(26563))) {
                ar = (ArrayList)values[RDF.B(26563)];
                int v;
                bool b = int.TryParse((string)ar[0], out v);
                _endHeadType = (LineHeadType)v;
            }
            if (values.ContainsKey(RDF.B(26570))) {
                ar = (ArrayList)values[RDF.B(26570)];
                _headFillColor = (string)ar[0];
            }
            if (values.ContainsKey(RDF.B(1138))) {
                ar = (ArrayList)values[RDF.B(1138)];
                string v = (string)ar[0];
                // The value is lowercased and trimmed before the comparison, so the same word with
                // other casing or with surrounding spaces still sets the flag; any other text
                // clears it.
                v = v.ToLower(CultureInfo.InvariantCulture).Trim();
                if (v == RDF.B(509)) {
                    _headFilled = true;
                } else {
                    _headFilled = false;
                }
            }
        }
        /// <summary>
        ///  Gets the points that define the line.
        /// </summary>
        [DataMember(Name = "p")]
        public PointF[] P {
            get { return _points; }
            // The setter stores the given array reference without checking its length, while
            // GetMarkObject reads two elements.
            set { _points = value; }
        }
        /// <summary>
        ///  Gets the angle of the end head. 
        /// </summary>
        [DataMember(Name = "eha")]
        public double Eha {
            get { return _endHeadAngle; }
            set { _endHeadAngle = value; }
        }
        /// <summary>
        /// Gets the length of the end head.
        /// </summary>
        [DataMember(Name = "ehl")]
        public double Ehl {
            get { return _endHeadLength; }
            set { _endHeadLength = value; }
        }
        /// <summary>
        /// Gets the type of the end head adornment.
        /// </summary>
        [DataMember(Name = "eht")]
        public LineHeadType Eht {
            get { return _endHeadType; }
            set { _endHeadType = value; }
        }
        /// <summary>
        /// Gets the color of the head adornments.
        /// </summary>
        [DataMember(Name = "hfc")]
        public string Hfc {
            get { return _headFillColor; }
            // Stored as given; the JSON export lowercases it, and the XML and ImGearARTLine
            // exports parse it into RGB bytes with GetRGBFromHTML.
            set { _headFillColor = value; }
        }
        /// <summary>
        /// Gets the angle of the start head. 
        /// </summary>
        [DataMember(Name = "sha")]
        public double Sha {
            get { return _startHeadAngle; }
            set { _startHeadAngle = value; }
        }
        /// <summary>
        /// Gets the length of the start head.
        /// </summary>
        [DataMember(Name = "shl")]
        public double Shl {
            get { return _startHeadLength; }
            set { _startHeadLength = value; }
        }
        /// <summary>
        /// Gets the type of the start head adornment.
        /// </summary>
        [DataMember(Name = "sht")]
        public LineHeadType Sht {
            get { return _startHeadType; }
            set { _startHeadType = value; }
        }
        /// <summary>
        /// Gets a flag that indicates whether the adornments are filled.
        /// </summary>
        [DataMember(Name = "fv")]
        public bool Fv {
            get { return _headFilled; }
            set { _headFilled = value; }
        }
        /// <summary>
        /// Writes the type and namespace entry, then the common entries from the base class, then
        /// the head fields, and the points last. Numbers are formatted with the invariant culture,
        /// so an angle of 12.5 is written as 12.5 and not 12,5 whatever the server culture is.
        /// </summary>
        internal override void GetMarkJsonStrings(ref StringBuilder sb) {
            sb.AppendFormat(RDF.B(983), RDF.B(26360), typeof(LineMark).Namespace.ToString());
            base.GetMarkJsonStrings(ref sb);
            // Skipped when the color is null, as after the parameterless constructor.
            if (_headFillColor != null) {
                sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26377), _headFillColor.ToLower(CultureInfo.InvariantCulture));
            }
            sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26402), ((int)_startHeadType).ToString(CultureInfo.InvariantCulture));
            sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26423), _startHeadAngle.ToString(CultureInfo.InvariantCulture));
            sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26444), _startHeadLength.ToString(CultureInfo.InvariantCulture));
            sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26465), ((int)_endHeadType).ToString(CultureInfo.InvariantCulture));
            sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26486), _endHeadAngle.ToString(CultureInfo.InvariantCulture));
            sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26507), _endHeadLength.ToString(CultureInfo.InvariantCulture));
            // bool.ToString gives True or False, which is lowercased to true or false.
            sb.AppendFormat(CultureInfo.InvariantCulture, RDF.B(3470), _headFilled.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
            BuildJsonMarkPoints(ref sb, _points);
        }

        /// <summary>
        /// Builds the LINE item on top of the common XML mark object from the base class; this is
        /// the form the XML constructor reads back.
        /// </summary>
        internal override ImGearARTMarkObjectXML GetMarkObjectXmlObject() {
            ImGearARTMarkObjectXML markObject = base.GetMarkObjectXmlObject();
            markObject.ItemElementName = ItemChoiceType.LINE;
            ImGearARTLineXML mv = new ImGearARTLineXML();
            // FillColor is written only for a filled mark with a color, since its presence is what
            // the XML constructor reads as filled.
            if (_headFilled) {
                if (_headFillColor != null) {
                    mv.FillColor = new ImGearARTXMLrgb();
                    byte[] rgb = ArtMarkConverter.GetRGBFromHTML(_headFillColor);
                    mv.FillColor.Red = rgb[0];
                    mv.FillColor.Green = rgb[1];
                    mv.FillColor.Blue = rgb[2];
                }
            }
            mv.Bounds = CommonMarKRectXmlObject();
            mv.Closed = false;
            mv.EndHead = new ImGearARTXMLhead();
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so an angle of 12.5
            // becomes 12 and 13.5 becomes 14; fractional angles, lengths and coordinates are not
            // kept.
            mv.EndHead.Angle = System.Convert.ToInt32(_endHeadAngle);
            mv.EndHead.Length = System.Convert.ToInt32(_endHeadLength);
            mv.EndHead.Type = (int)_endHeadType;
            mv.StartHead = new ImGearARTXMLhead();
            mv.StartHead.Angle = System.Convert.ToInt32(_startHeadAngle);
            mv.StartHead.Length = System.Convert.ToInt32(_startHeadLength);
            mv.StartHead.Type = (int)_startHeadType;
            mv.Line = CommonStyleXmlObject();
            mv.Points = new ImGearARTXMLpoint[_points.Length];
            for (int i = 0; i < _points.Length; i++) {
                ImGearARTXMLpoint pt = new ImGearARTXMLpoint();
                PointF spt = _points[i];
                pt.X = System.Convert.ToInt32(spt.X);
                pt.Y = System.Convert.ToInt32(spt.Y);
                mv.Points[i] = pt;
            }
            mv.Mark = new ImGearARTMarkXML();
            mv.Mark.Visible = V;
            mv.Mark.Type = 3;
            // User data is written empty here, so UserData taken from an ImGearARTLine is not
            // carried into the XML.
            mv.Mark.UserData = string.Empty;
            mv.Opacity = System.Convert.ToInt32(O);
            markObject.Item = mv;
            return markObject;
        }
        /// <summary>
        /// Converts the mark to an ImGearARTLine, or returns null when there is no point array.
        /// Only the first two points are used, and all doubles are rounded to integers with
        /// Convert.ToInt32.
        /// </summary>
        internal override ImGearARTMark GetMarkObject() {
            ImGearARTLine mk = null;
            ImGearRGBQuad fill, head;
            ImGearARTPenStyle lineStyle;
            int lineWidth = 0, lineOpacity;
            byte[] rgb;
            int startHeadAngle, startHeadLength;
            ImGearARTLineHeadType startHeadType = (ImGearARTLineHeadType)_startHeadType;
            startHeadAngle = System.Convert.ToInt32(_startHeadAngle);
            startHeadLength = System.Convert.ToInt32(_startHeadLength);
            int endHeadAngle, endHeadLength;
            ImGearARTLineHeadType endHeadType = (ImGearARTLineHeadType)_endHeadType;
            endHeadAngle = System.Convert.ToInt32(_endHeadAngle);
            endHeadLength = System.Convert.ToInt32(_endHeadLength);
            lineOpacity = System.Convert.ToInt32(O);
            lineStyle = (ImGearARTPenStyle)Ls;
            rgb = ArtMarkConverter.GetRGBFromHTML(Lc);
            // Despite its name, fill holds the line color parsed from Lc and becomes the line's
            // own color.
            fill = new ImGearRGBQuad(rgb[0], rgb[1], rgb[2]);
            lineWidth = System.Convert.ToInt32(Lw);
            // The style and color conversions above run before this check, so they are done even
            // when null is returned.
            if (_points == null) {
                return null;
            }
            ImGearPoint startPoint = new ImGearPoint();
            startPoint.X = System.Convert.ToInt32(_points[0].X);
            startPoint.Y = System.Convert.ToInt32(_points[0].Y);
            ImGearPoint endPoint = new ImGearPoint();
            endPoint.X = System.Convert.ToInt32(_points[1].X);
            endPoint.Y = System.Convert.ToInt32(_points[1].Y);
            // Only a filled mark with a color uses the constructor that takes a head color;
            // otherwise the short constructor is used and head types, angles and lengths are set
            // through properties, so the head shape is kept either way.
            if (_headFilled && _headFillColor != null) {
                rgb = ArtMarkConverter.GetRGBFromHTML(_headFillColor);
                head = new ImGearRGBQuad(rgb[0], rgb[1], rgb[2]);
                mk = new ImGearARTLine(startPoint, endPoint, fill, lineStyle,
                        lineWidth, lineOpacity, head, startHeadType,
                        startHeadAngle, startHeadLength,
                        endHeadType, endHeadAngle, endHeadLength);
            } else {
                mk = new ImGearARTLine(startPoint, endPoint, fill, lineStyle, lineWidth, lineOpacity);
                mk.StartHeadAngle = startHeadAngle;
                mk.StartHeadLength = startHeadLength;
                mk.StartHeadType = startHeadType;
                mk.EndHeadAngle = endHeadAngle;
                mk.EndHeadLength = endHeadLength;
                mk.EndHeadType = endHeadType;
            }
            // Visibility is set after both branches so that it applies to either constructed line.
            mk.Visible = V;
            return mk;
        }
    }
}
