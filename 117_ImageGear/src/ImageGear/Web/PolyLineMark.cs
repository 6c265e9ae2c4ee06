/*
 * Models a polyline annotation that converts between several forms. It can be built from an XML
 * mark record, from a live ART polyline annotation, or from a sorted list of parsed key and value
 * arrays. It can write itself out as JSON text, as an XML mark record or as a new ART polyline.
 * Points, the closed flag, start and end head settings and the head fill color live in fields
 * exposed through short-named data contract members, while color, width, style, opacity,
 * visibility and id come from the base class. The fill volume flag decides whether the head fill
 * color is used on output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Runtime.Serialization;

using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.XML;
using A;

namespace ImageGear.Web
{
    #region PolyLineMark

    /// <summary>
    /// Serialized by the data contract serializer under the short names set on each member.
    /// </summary>
    [DataContract, KnownType(typeof(PolyLineMark))]
    public class PolyLineMark : AnnotationMark
    {
        /// <summary>
        /// Kept as floats. Every output path rounds them with Convert.ToInt32, which rounds halves
        /// to even, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        private PointF[] _points;
        private bool _isClosed;
        private double _endHeadAngle;
        private double _endHeadLength;
        private LineHeadType _endHeadType;
        private string _headFillColor;
        private double _startHeadAngle;
        private double _startHeadLength;
        private LineHeadType _startHeadType;
        /// <summary>
        /// When false, output leaves out the stored head fill color: the XML record gets no fill
        /// color and the ART polyline is built without one.
        /// </summary>
        private bool _fillVolume;
        #region Constructors

        /// <summary>
        /// Leaves the points null, so GetMarkObject returns null until P is set.
        /// </summary>
        internal PolyLineMark()
            : base(MarkType.Polyline)
        {
            _isClosed = false;
        }

        /// <summary>
        /// Reads an XML mark record, and aItem.Item must be a polyline record or the cast throws.
        /// With no bounds, SetRectangle is skipped. Fill volume is set from whether the record has
        /// a fill color, which mirrors GetMarkObjectXmlObject writing one only when fill volume is
        /// on.
        /// </summary>
        internal PolyLineMark(ImGearARTMarkObjectXML aItem)
            : base(MarkType.Polyline)
        {
            ImGearARTPolylineXML mark = (ImGearARTPolylineXML)aItem.Item;
            if (mark.Bounds != null)
            {
                SetRectangle(mark.Bounds.X, mark.Bounds.Y, mark.Bounds.Width, mark.Bounds.Height);
            }

            // Line color goes from its red, green and blue channels into the string form that
            // GetMarkObject later parses back with GetRGBFromHTML.
            Lc = ArtMarkConverter.ConvertRGBTostring(mark.Line.Color.Red, mark.Line.Color.Green, mark.Line.Color.Blue);
            Lw = mark.Line.Width;
            Ls = (PenStyle)mark.Line.Style;

            O = mark.Opacity;
            V = mark.Mark.Visible;
            Mi = aItem.ID.ToString(CultureInfo.InvariantCulture);

            // Points are copied one by one into a new array and cast to float.
            int countpoints = mark.Points.Length;
            _points = new PointF[countpoints];
            for (int i = 0; i < countpoints; i++)
            {
                PointF pTemp = new PointF((float)mark.Points[i].X, (float)mark.Points[i].Y);
                _points[i] = pTemp;
            }

            _startHeadAngle = mark.StartHead.Angle;
            _startHeadLength = mark.StartHead.Length;
            _startHeadType = (LineHeadType)mark.StartHead.Type;

            _endHeadAngle = mark.EndHead.Angle;
            _endHeadLength = mark.EndHead.Length;
            _endHeadType = (LineHeadType)mark.EndHead.Type;

            _isClosed = mark.Closed;

            if (mark.FillColor != null)
            {
                _headFillColor = ArtMarkConverter.ConvertRGBTostring(mark.FillColor.Red, mark.FillColor.Green, mark.FillColor.Blue);
                _fillVolume = true;
            }
            else
            {
                // With no fill color in the record, a fixed default string is stored and fill
                // volume is turned off.
                _headFillColor = RDF.B(1125);
                _fillVolume = false;
            }
        }

        /// <summary>
        /// Copies a live ART polyline. Unlike the XML constructor, it also carries UserData and
        /// takes the points from SelectionPoints. The head fill color follows the same rule as the
        /// XML constructor: when one is present, fill volume is on.
        /// </summary>
        internal PolyLineMark(ImGearARTPolyline aAnnotation)
            : base(MarkType.Polyline)
        {
            ImGearRectangle bounds = aAnnotation.Bounds;

            SetRectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
            Lc = ArtMarkConverter.ConvertRGBTostring(aAnnotation.Color.Red, aAnnotation.Color.Green, aAnnotation.Color.Blue);
            Lw = aAnnotation.Width;
            Ls = (PenStyle)aAnnotation.Style;
            O = aAnnotation.Opacity;
            V = aAnnotation.Visible;
            Mi = aAnnotation.Id.ToString();
            UserData = aAnnotation.UserData;

            ReadOnlyCollection<ImGearPoint> selectionPoints = aAnnotation.SelectionPoints;
            int count = selectionPoints.Count;
            _points = new PointF[count];
            for (int i = 0; i < count; i++)
            {
                _points[i] = new PointF(selectionPoints[i].X, selectionPoints[i].Y);
            }

            _startHeadAngle = aAnnotation.StartHeadAngle;
            _startHeadLength = aAnnotation.StartHeadLength;
            _startHeadType = (LineHeadType)aAnnotation.StartHeadType;
            _endHeadAngle = aAnnotation.EndHeadAngle;
            _endHeadLength = aAnnotation.EndHeadLength;
            _endHeadType = (LineHeadType)aAnnotation.EndHeadType;
            _isClosed = aAnnotation.IsClosed;

            if (aAnnotation.HeadFillColor != null)
            {
                _headFillColor = ArtMarkConverter.ConvertRGBTostring(aAnnotation.HeadFillColor.Red, aAnnotation.HeadFillColor.Green, aAnnotation.HeadFillColor.Blue);
                _fillVolume = true;
            }
            else
            {
                _headFillColor = RDF.B(1125);
                _fillVolume = false;
            }
        }

        /// <summary>
        /// Builds the mark from parsed input where each key maps to an ArrayList whose first item
        /// is the value text. Defaults are set first (angle 15, length 25, no heads, open, fill
        /// volume on) so that keys missing from the list keep them. The two helpers then read the
        /// base fields and the points.
        /// </summary>
        internal PolyLineMark(SortedList aItem)
            : base(MarkType.Polyline)
        {
            _isClosed = false;
            _startHeadAngle = 15;
            _startHeadLength = 25;
            _startHeadType = LineHeadType.None;
            _endHeadAngle = 15;
            _endHeadLength = 25;
            _endHeadType = LineHeadType.None;
            _headFillColor = RDF.B(486);
            _fillVolume = true;

            CommonMarkProperties(aItem);
            MarkPointsProperties(aItem, out _points);

            ArrayList Values;
            if (aItem.ContainsKey(RDF.B(30748)))
            {
                Values = (ArrayList)aItem[RDF.B(30748)];
                string value = (string)Values[0];
                // The text is lower-cased and trimmed before the comparison, so padding or upper
                // case still match, and any other value gives false.
                value = value.ToLower(CultureInfo.InvariantCulture).Trim();
                if (value == RDF.B(509))
                {
                    _isClosed = true;
                }
                else
                {
                    _isClosed = false;
                }
            }

            // Fill volume uses the same token test as the closed flag.
            if (aItem.ContainsKey(RDF.B(1138)))
            {
                Values = (ArrayList)aItem[RDF.B(1138)];
                string value = (string)Values[0];
                value = value.ToLower(CultureInfo.InvariantCulture).Trim();
                if (value == RDF.B(509))
                {
                    _fillVolume = true;
                }
                else
                {
                    _fillVolume = false;
                }
            }

            if (aItem.ContainsKey(RDF.B(26528)))
            {
                Values = (ArrayList)aItem[RDF.B(26528)];
                // The second argument, 15, is the same value set as the default above, and the
                // length reads below pass 25 in the same way.
                _startHeadAngle = ImGearService.StringToDouble((string)Values[0], 15);
            }


            if (aItem.ContainsKey(RDF.B(26535)))
            {
                Values = (ArrayList)aItem[RDF.B(26535)];
                _startHeadLength = ImGearService.StringToDouble((string)Values[0], 25);
            }

            if (aItem.ContainsKey(RDF.B(26542)))
            {
                Values = (ArrayList)aItem[RDF.B(26542)];
                int result;
                // When the text is not a number, TryParse leaves result at 0, so the head type
                // becomes (LineHeadType)0 rather than keeping the default set above.
                bool success = int.TryParse((string)Values[0], out result);
                _startHeadType = (LineHeadType)result;
            }

            if (aItem.ContainsKey(RDF.B(26549)))
            {
                Values = (ArrayList)aItem[RDF.B(26549)];
                _endHeadAngle = ImGearService.StringToDouble((string)Values[0], 15);
            }


            if (aItem.ContainsKey(RDF.B(26556)))
            {
                Values = (ArrayList)aItem[RDF.B(26556)];
                _endHeadLength = ImGearService.StringToDouble((string)Values[0], 25);
            }

            if (aItem.ContainsKey(RDF.B(26563)))
            {
                Values = (ArrayList)aItem[RDF.B(26563)];
                int result;
                bool success = int.TryParse((string)Values[0], out result);
                _endHeadType = (LineHeadType)result;
            }

            if (aItem.ContainsKey(RDF.B(26570)))
            {
                Values = (ArrayList)aItem[RDF.B(26570)];
                // The fill color text is stored as given and is lower-cased only when written to
                // JSON.
                _headFillColor = (string)Values[0];
            }
        }
        #endregion

        #region Properties

        [DataMember(Name = "p")]
        public PointF[] P
        {
            get { return _points; }
            set { _points = value; }
        }

        [DataMember(Name = "ic")]
        public bool Ic // (IsClosed)
        {
            get { return _isClosed; }
            set { _isClosed = value; }
        }

        [DataMember(Name = "eha")]
        public double Eha // (EndHeadAngle)
        {
            get { return _endHeadAngle; }
            set { _endHeadAngle = value; }
        }

        [DataMember(Name = "ehl")]
        public double Ehl //(EndHeadLength)
        {
            get { return _endHeadLength; }
            set { _endHeadLength = value; }
        }

        [DataMember(Name = "eht")]
        public LineHeadType Eht //(EndHeadType)
        {
            get { return _endHeadType; }
            set { _endHeadType = value; }
        }

        [DataMember(Name = "hfc")]
        public string Hfc //(HeadFillColor)
        {
            get { return _headFillColor; }
            set { _headFillColor = value; }
        }

        [DataMember(Name = "sha")]
        public double Sha // (StartHeadAngle)
        {
            get { return _startHeadAngle; }
            set { _startHeadAngle = value; }
        }

        [DataMember(Name = "shl")]
        public double Shl //(StartHeadLength)
        {
            get { return _startHeadLength; }
            set { _startHeadLength = value; }
        }

        [DataMember(Name = "sht")]
        public LineHeadType Sht //(StartHeadType)
        {
            get { return _startHeadType; }
            set { _startHeadType = value; }
        }

        [DataMember(Name = "fv")]
        public bool Fv // (FillVolume)
        {
            get { return _fillVolume; }
            set { _fillVolume = value; }
        }
        #endregion

        #region Methods
        #region Internal
        /// <summary>
        /// Appends this mark's JSON fields to the shared builder in a fixed order: first a type
        /// entry naming this class's namespace, then the base fields, then the polyline fields and
        /// finally the points. Booleans are lower-cased so True becomes the JSON literal true.
        /// Numbers use the invariant culture so 12.5 never turns into 12,5, and head types go out
        /// as their integer values.
        /// </summary>
        internal override void GetMarkJsonStrings(ref StringBuilder aInPageData)
        {
            aInPageData.AppendFormat(RDF.B(983), RDF.B(30704), typeof(PolyLineMark).Namespace.ToString());

            base.GetMarkJsonStrings(ref aInPageData);

            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(30729), _isClosed.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
            // A null head fill color is left out, as the XML writer leaves it out.
            if (_headFillColor != null)
            {
                aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26377), _headFillColor.ToLower(CultureInfo.InvariantCulture));
            }
            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26402), ((int)_startHeadType).ToString(CultureInfo.InvariantCulture));
            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26423), _startHeadAngle.ToString(CultureInfo.InvariantCulture));
            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26444), _startHeadLength.ToString(CultureInfo.InvariantCulture));
            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26465), ((int)_endHeadType).ToString(CultureInfo.InvariantCulture));
            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26486), _endHeadAngle.ToString(CultureInfo.InvariantCulture));
            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(26507), _endHeadLength.ToString(CultureInfo.InvariantCulture));
            aInPageData.AppendFormat(CultureInfo.InvariantCulture, RDF.B(3470), _fillVolume.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

            BuildJsonMarkPoints(ref aInPageData, _points);
        }

        /// <summary>
        /// Starts from the base record, marks it as a polyline and attaches a new polyline item
        /// built from the fields.
        /// </summary>
        internal override ImGearARTMarkObjectXML GetMarkObjectXmlObject()
        {
            ImGearARTMarkObjectXML markItem = base.GetMarkObjectXmlObject();

            markItem.ItemElementName = ItemChoiceType.POLYLINE;

            ImGearARTPolylineXML markPolyline = new ImGearARTPolylineXML();
            // A fill color goes into the record only when fill volume is on and a color is stored.
            // The XML constructor reads its presence back as the fill volume flag, so the flag
            // survives a round trip.
            if (_fillVolume)
            {
                if (_headFillColor != null)
                {
                    markPolyline.FillColor = new ImGearARTXMLrgb();
                    byte[] newRgb = ArtMarkConverter.GetRGBFromHTML(_headFillColor);
                    markPolyline.FillColor.Red = newRgb[0];
                    markPolyline.FillColor.Green = newRgb[1];
                    markPolyline.FillColor.Blue = newRgb[2];
                }
            }

            markPolyline.Bounds = CommonMarKRectXmlObject();

            markPolyline.Closed = _isClosed;
            markPolyline.EndHead = new ImGearARTXMLhead();
            // Angles and lengths are rounded to whole numbers, so 15.5 becomes 16 and 14.5 becomes
            // 14.
            markPolyline.EndHead.Angle = System.Convert.ToInt32(_endHeadAngle);
            markPolyline.EndHead.Length = System.Convert.ToInt32(_endHeadLength);
            markPolyline.EndHead.Type = (int)_endHeadType;
            markPolyline.StartHead = new ImGearARTXMLhead();
            markPolyline.StartHead.Angle = System.Convert.ToInt32(_startHeadAngle);
            markPolyline.StartHead.Length = System.Convert.ToInt32(_startHeadLength);
            markPolyline.StartHead.Type = (int)_startHeadType;
            markPolyline.Line = CommonStyleXmlObject();
            // Points are rounded one by one into a new array of the same length.
            markPolyline.Points = new ImGearARTXMLpoint[_points.Length];
            for (int i = 0; i < _points.Length; i++)
            {
                ImGearARTXMLpoint point = new ImGearARTXMLpoint();
                PointF pt = _points[i];
                point.X = System.Convert.ToInt32(pt.X);
                point.Y = System.Convert.ToInt32(pt.Y);
                markPolyline.Points[i] = point;
            }
            markPolyline.Mark = new ImGearARTMarkXML();
            markPolyline.Mark.Visible = V;
            markPolyline.Mark.Type = 502;
            // User data is always written empty in the record.
            markPolyline.Mark.UserData = string.Empty;
            // Opacity is rounded to an integer like the other numeric values.
            markPolyline.Opacity = System.Convert.ToInt32(O);
            markItem.Item = markPolyline;
            return markItem;
        }

        /// <summary>
        /// Builds a new ART polyline from the fields. Every value is converted first, and the
        /// method returns null when there are no points.
        /// </summary>
        internal override ImGearARTMark GetMarkObject()
        {
            ImGearARTPolyline line = null;
            ImGearRGBQuad lineColor;
            ImGearRGBQuad fillVolumeColor;
            ImGearARTPenStyle lineStyle;
            int lineWidth = 0;
            int lineOpacity = 0;
            byte[] newRgb;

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
            // The line color text is parsed into bytes, and the first three are passed to the
            // color quad in order.
            newRgb = ArtMarkConverter.GetRGBFromHTML(Lc);
            lineColor = new ImGearRGBQuad(newRgb[0], newRgb[1], newRgb[2]);
            lineWidth = System.Convert.ToInt32(Lw);

            if (_points == null) { return null; }
            // Each float coordinate is rounded with Convert.ToInt32.
            ImGearPoint[] points = new ImGearPoint[_points.Length];
            for (int i = 0; i < _points.Length; i++)
            {
                points[i].X = System.Convert.ToInt32(_points[i].X);
                points[i].Y = System.Convert.ToInt32(_points[i].Y);
            }

            // With fill volume on and a color stored, the full constructor takes the fill color
            // and both heads at once. Otherwise the short constructor is used and the head
            // settings are assigned afterwards, so the heads are kept even without a fill color.
            if (_fillVolume && _headFillColor != null)
            {
                newRgb = ArtMarkConverter.GetRGBFromHTML(_headFillColor);
                fillVolumeColor = new ImGearRGBQuad(newRgb[0], newRgb[1], newRgb[2]);
                line = new ImGearARTPolyline(points, lineColor, lineStyle, lineWidth, lineOpacity, _isClosed, fillVolumeColor, startHeadType, startHeadAngle, startHeadLength, endHeadType, endHeadAngle, endHeadLength);
            }
            else
            {
                line = new ImGearARTPolyline(points, lineColor, lineStyle, lineWidth, lineOpacity, _isClosed);
                line.StartHeadAngle = startHeadAngle;
                line.StartHeadLength = startHeadLength;
                line.StartHeadType = startHeadType;
                line.EndHeadAngle = endHeadAngle;
                line.EndHeadLength = endHeadLength;
                line.EndHeadType = endHeadType;
                line.IsClosed = _isClosed;
            }
            // Visibility is set after both branches because neither constructor takes it.
            line.Visible = V;
            return line;
        }
        #endregion

        #endregion
    }
    #endregion
}
