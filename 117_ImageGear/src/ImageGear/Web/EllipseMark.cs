/*
 * Represents an ellipse annotation mark and converts it between forms. It is built from an ART XML
 * mark object, a live ImGearARTEllipse or a SortedList of string settings, and it emits JSON text,
 * an XML mark object or a live ImGearARTEllipse. Beyond the shared mark properties it keeps three
 * settings: the fill color, whether fill is drawn and whether the border stroke is drawn. The JSON
 * and XML methods start from the base class's common data. In every output method, the two enabled
 * flags decide which color and border parts are written or passed on.
 */
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.ServiceModel;
using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Core;
using System;
using System.Drawing.Imaging;
using System.Globalization;
using A;

namespace ImageGear.Web
{
	/// <summary>
	/// The serialized form uses the member names fc, lv and fv for the fill color and the two
	/// enabled flags.
	/// </summary>
	[DataContract]
	[KnownType(typeof(EllipseMark))]
	public class EllipseMark : ImageGear.Web.AnnotationMark
	{
		#region internal Class constructors
		/// <summary>
		/// By default the ellipse is filled in black with the border stroke on.
		/// </summary>
		internal EllipseMark()
			: base(MarkType.Ellipse)
		{
			isFillEnabled = true;
			fillColor = ImGearConstants.BLACK_COLOR;
			isStrokeEnabled = true;
		}

		/// <summary>
		/// Item must be an ImGearARTEllipseXML, or the cast throws InvalidCastException. Bounds are
		/// optional, a border counts as drawn only when it carries a color, and a missing fill
		/// color turns fill off. Unlike the ImGearARTEllipse overload, this constructor does not
		/// copy UserData.
		/// </summary>
		internal EllipseMark(ImGearARTMarkObjectXML imageGearARTMarkObject)
			: base(MarkType.Ellipse)
		{
			ImGearARTEllipseXML xmlEllipse = (ImGearARTEllipseXML)imageGearARTMarkObject.Item;


			if (null != xmlEllipse.Bounds)
			{
				SetRectangle(xmlEllipse.Bounds.X, xmlEllipse.Bounds.Y, xmlEllipse.Bounds.Width, xmlEllipse.Bounds.Height);
			}

			// When the border or its color is missing, stroke is turned off and the pen falls back
			// to DEFAULT_COLOR, width 0 and Solid, so the color, width and style fields are still
			// set.
			if (null != xmlEllipse.Border)
			{
				if (null != xmlEllipse.Border.Color)
				{
					isStrokeEnabled = true;
					Lc = ArtMarkConverter.ConvertRGBTostring(xmlEllipse.Border.Color.Red, xmlEllipse.Border.Color.Green, xmlEllipse.Border.Color.Blue);
					Lw = xmlEllipse.Border.Width;
					// The pen style is cast by numeric value, so PenStyle must use the same
					// numbering as the XML style.
					Ls = (PenStyle)xmlEllipse.Border.Style;
				}
				else
				{
					isStrokeEnabled = false;
                    Lc = ImGearConstants.DEFAULT_COLOR;
					Lw = 0;
					Ls = PenStyle.Solid;
				}
			}
			else
			{
				isStrokeEnabled = false;
				isStrokeEnabled = false;
                Lc = ImGearConstants.DEFAULT_COLOR;
				Lw = 0;
				Ls = PenStyle.Solid;
			}

			if (null != xmlEllipse.FillColor)
			{
				fillColor = ArtMarkConverter.ConvertRGBTostring(xmlEllipse.FillColor.Red, xmlEllipse.FillColor.Green, xmlEllipse.FillColor.Blue);
				isFillEnabled = true;
			}
			else
			{
				fillColor = ImGearConstants.DEFAULT_COLOR;
				isFillEnabled = false;
			}

			O = xmlEllipse.Opacity;
			V = xmlEllipse.Mark.Visible;
			Mi = imageGearARTMarkObject.ID.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Position comes from the ellipse's X and Y and size from its Bounds. Border and fill
		/// follow the same rules as the XML constructor, and UserData is copied as well.
		/// </summary>
		internal EllipseMark(ImGearARTEllipse _ellipse)
			: base(MarkType.Ellipse)
		{

			SetRectangle(_ellipse.X, _ellipse.Y, _ellipse.Bounds.Width, _ellipse.Bounds.Height);

			if (null != _ellipse.Border)
			{
				if (null != _ellipse.Border.Color)
				{
					isStrokeEnabled = true;
					Lc = ArtMarkConverter.ConvertRGBTostring(_ellipse.Border.Color.Red, _ellipse.Border.Color.Green, _ellipse.Border.Color.Blue);
					Lw = _ellipse.Border.Width;
					Ls = (PenStyle)_ellipse.Border.Style;
				}
				else
				{
					isStrokeEnabled = false;
                    Lc = ImGearConstants.DEFAULT_COLOR;
					Lw = 0;
					Ls = PenStyle.Solid;
				}
			}
			else
			{
				isStrokeEnabled = false;
                Lc = ImGearConstants.DEFAULT_COLOR;
				Lw = 0;
				Ls = PenStyle.Solid;
			}

			if (null != _ellipse.FillColor)
			{
				fillColor = ArtMarkConverter.ConvertRGBTostring(_ellipse.FillColor.Red, _ellipse.FillColor.Green, _ellipse.FillColor.Blue);
				isFillEnabled = true;
			}
			else
			{
				fillColor = ImGearConstants.DEFAULT_COLOR;
				isFillEnabled = false;
			}

			O = _ellipse.Opacity;
			V = _ellipse.Visible;
			Mi = _ellipse.Id.ToString();
			UserData = _ellipse.UserData;
		}

		/// <summary>
		/// Starts from the parameterless defaults, lets the base apply the common settings, then
		/// overrides only the keys that are present. Each value is an ArrayList whose first element
		/// is the string used.
		/// </summary>
		internal EllipseMark(SortedList _sortedList)
			: base(MarkType.Ellipse)
		{
			isFillEnabled = true;
			fillColor = ImGearConstants.BLACK_COLOR;
			isStrokeEnabled = true;

			CommonMarkProperties(_sortedList);

			ArrayList _key;

			if (_sortedList.ContainsKey(ImGearConstants.FILLCOLOR))
			{
				_key = (ArrayList)_sortedList[ImGearConstants.FILLCOLOR];
				fillColor = (string)_key[0];
			}

			if (_sortedList.ContainsKey(ImGearConstants.ISFILLENABLED))
			{
				_key = (ArrayList)_sortedList[ImGearConstants.ISFILLENABLED];

				string tmpval = (string)_key[0];

				// Each flag is lower-cased with the invariant culture and trimmed before it is
				// compared with ImGearConstants.TRUE. Any other text sets the flag false, while a
				// missing key keeps the default of true.
				tmpval = tmpval.ToLower(CultureInfo.InvariantCulture).Trim();

				if (tmpval == ImGearConstants.TRUE)
				{
					isFillEnabled = true;
				}
				else
				{
					isFillEnabled = false;
				}
			}

			if (_sortedList.ContainsKey(ImGearConstants.ISSTROKEENABLED))
			{
				_key = (ArrayList)_sortedList[ImGearConstants.ISSTROKEENABLED];

				string tmpval = (string)_key[0];

				tmpval = tmpval.ToLower(CultureInfo.InvariantCulture).Trim();

				if (tmpval == ImGearConstants.TRUE)
				{
					isStrokeEnabled = true;
				}
				else
				{
					isStrokeEnabled = false;
				}
			}
		}
		#endregion

		#region Private Variables

		/// <summary>
		/// Member to store Fill Color
		/// </summary>
		private string fillColor;

		/// <summary>
		/// Member to store if Stroke is Enabled
		/// </summary>
		private bool isStrokeEnabled;

		/// <summary>
		/// Member to store if Fill is enabled
		/// </summary>
		private bool isFillEnabled;

		#endregion

		#region Properties
		/// <summary>
		/// Member to store Fill Color
		/// </summary>
		[DataMember(Name = "fc")]
		public string Fc
		{
			get { return fillColor; }
			set { fillColor = value; }
		}

		/// <summary>
		/// Member to store if Stroke is enabled
		/// </summary>
		[DataMember(Name = "lv")]
		public bool Lv
		{
			get { return isStrokeEnabled; }
			set { isStrokeEnabled = value; }
		}

		/// <summary>
		/// Member to store if Fill is Enabled
		/// </summary>
		[DataMember(Name = "fv")]
		public bool Fv
		{
			get { return isFillEnabled; }
			set { isFillEnabled = value; }
		}

		#endregion


		#region public methods
		/// <summary>
		/// Serializes this instance to Json format
		/// </summary>
		internal override void GetMarkJsonStrings(ref StringBuilder graphicsJson)
		{
			// Appends to the caller's builder in this order: the ellipse opening with the class
			// namespace, the base's common fields, the stroke flag, the fill color when set, and
			// the fill flag.
			StringBuilder data = graphicsJson.AppendFormat(ImGearConstants.json_annotationArtEllipseOpenPad, ImGearConstants.json_class, typeof(EllipseMark).Namespace.ToString());

			base.GetMarkJsonStrings(ref graphicsJson);
			// bool.ToString gives True or False, so the value is lower-cased to form a JSON
			// literal.
			graphicsJson.AppendFormat(ImGearConstants.json_artEllipeData_IsStrokeEnabled_open, this.isStrokeEnabled.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

			if (this.fillColor != null)
			{
				// A null fill color is left out of the JSON entirely rather than written as null.
				graphicsJson.AppendFormat(CultureInfo.InvariantCulture, ImGearConstants.json_artEllipeData_ES, this.fillColor.ToLower(CultureInfo.InvariantCulture));
			}

			graphicsJson.AppendFormat(CultureInfo.InvariantCulture, ImGearConstants.json_artEllipeData_IsFillEnabled_open, this.isFillEnabled.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

			// If the text now ends with a comma, that one comma is removed, so the ellipse fields
			// do not end in a dangling separator.
			if (graphicsJson[graphicsJson.Length - 1] == ',')
			{
				StringBuilder retJson = graphicsJson.Remove(graphicsJson.Length - 1, 1);
			}
		}

		/// <summary>
		/// Builds on the base XML mark object and attaches an ImGearARTEllipseXML as its ELLIPSE
		/// item. Border is written only when stroke is on, and FillColor only when fill is on with
		/// a color. The XML constructor reads a missing Border or FillColor as stroke or fill off.
		/// </summary>
		internal override ImGearARTMarkObjectXML GetMarkObjectXmlObject()
		{
			ImGearARTMarkObjectXML xmlMark = base.GetMarkObjectXmlObject();
			xmlMark.ItemElementName = ItemChoiceType.ELLIPSE;
			ImGearARTEllipseXML ellipse = new ImGearARTEllipseXML();
			if (this.isStrokeEnabled != false)
			{
				ellipse.Border = this.CommonStyleXmlObject();
			}

			if (this.isFillEnabled == true)
			{
				if (this.fillColor != null)
				{
					ellipse.FillColor = new ImGearARTXMLrgb();
					// The bytes are used in red, green, blue order at indices 0, 1 and 2.
					Byte[] fillColor = ArtMarkConverter.GetRGBFromHTML(this.fillColor);
					ellipse.FillColor.Red = fillColor[0];
					ellipse.FillColor.Green = fillColor[1];
					ellipse.FillColor.Blue = fillColor[2];
				}
			}
			ellipse.Bounds = base.CommonMarKRectXmlObject();
			ellipse.Mark = new ImGearARTMarkXML();
			ellipse.Mark.Visible = this.V;
			ellipse.Mark.Type = 601;
			// UserData is always written empty here, whatever the mark holds.
			ellipse.Mark.UserData = string.Empty;
			ellipse.Opacity = System.Convert.ToInt32(this.O);

			xmlMark.Item = ellipse;

			return xmlMark;
		}

		/// <summary>
		/// Builds a live ImGearARTEllipse by choosing a constructor from the flags: fill and stroke
		/// together, stroke only, fill only, or neither. Fill counts only with a non-null color, so
		/// a mark with fill on, a null color and stroke on takes the stroke-only path.
		/// </summary>
		internal override ImGearARTMark GetMarkObject()
		{
			ImGearARTEllipse ellipse = null;
			ImGearRectangle bounds = new ImGearRectangle();
			ImGearRGBQuad fillRGB, strokeRGB;
			ImGearARTPenStyle s1;
			int _borderWidth2 = 0;
			int _opacity = System.Convert.ToInt32(this.O);

			// Width and height become right and bottom edges. For example, R at X 10, Y 20 with
			// width 50 and height 30 gives Left 10, Top 20, Right 60 and Bottom 50.
			bounds.Left = System.Convert.ToInt32(R.X);
			bounds.Top = System.Convert.ToInt32(R.Y);
			bounds.Right = bounds.Left + Convert.ToInt32(R.Width);
			bounds.Bottom = bounds.Top + Convert.ToInt32(R.Height);

			PenStyle s2 = Ls;
			// The two pen style enums are cast by numeric value, so their numbering must match.
			s1 = (ImGearARTPenStyle)s2;

			if (this.isFillEnabled && this.fillColor != null && this.isStrokeEnabled)
			{
				Byte[] _aByte = ArtMarkConverter.GetRGBFromHTML(this.fillColor);
				fillRGB = new ImGearRGBQuad(_aByte[0], _aByte[1], _aByte[2]);

				_aByte = ArtMarkConverter.GetRGBFromHTML(this.Lc);
				strokeRGB = new ImGearRGBQuad(_aByte[0], _aByte[1], _aByte[2]);

				double s3 = this.Lw;
				int s4 = System.Convert.ToInt32(s3);
				_borderWidth2 = s4;

				ellipse = new ImGearARTEllipse(bounds, fillRGB, strokeRGB, s1, _borderWidth2, _opacity);
			}
			else if (this.isStrokeEnabled)
			{
				Byte[] _aByte = ArtMarkConverter.GetRGBFromHTML(this.Lc);
				strokeRGB = new ImGearRGBQuad(_aByte[0], _aByte[1], _aByte[2]);

				double s5 = this.Lw;
				int s6 = System.Convert.ToInt32(s5);
				_borderWidth2 = s6;

				fillRGB = new ImGearRGBQuad(0, 0, 0);
				ellipse = new ImGearARTEllipse(bounds, strokeRGB, s1, _borderWidth2);
			}
			else if (this.isFillEnabled && this.fillColor != null)
			{
				Byte[] _aByte = ArtMarkConverter.GetRGBFromHTML(this.fillColor);
				fillRGB = new ImGearRGBQuad(_aByte[0], _aByte[1], _aByte[2]);

				ellipse = new ImGearARTEllipse(bounds, fillRGB);
				_borderWidth2 = 0;
			}
			else
			{
				// With neither fill nor stroke, the ellipse gets a null fill.
				ellipse = new ImGearARTEllipse(bounds, null);
				strokeRGB = new ImGearRGBQuad(0, 0, 0);
				fillRGB = new ImGearRGBQuad(0, 0, 0);
				_borderWidth2 = 0;
			}

			// Opacity is set only when positive, so 0 leaves whatever opacity the chosen
			// constructor gave. The fill-and-stroke constructor has already received it.
			if (_opacity > 0)
			{
				ellipse.Opacity = _opacity;
			}
			bool isVisible = this.V;
			ellipse.Visible = isVisible;
			return ellipse;
		}
		#endregion
	}
}
