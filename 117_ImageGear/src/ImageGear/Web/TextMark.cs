/*
 * Models a text annotation on an image and converts it between several forms. Three constructors
 * fill the same private fields: one from an ART XML mark object, one from an ImGearARTText mark,
 * and one from a SortedList of string values keyed by ImGearConstants keys. Three output methods
 * read those fields back: GetMarkJsonStrings writes JSON text, GetMarkObjectXmlObject builds ART
 * XML, and GetMarkObject builds an ImGearARTText. The border's color, width and style are stored
 * in the inherited members Lc, Lw and Ls, while the border's visibility is kept here. Each output
 * method lets the base class write or build its shared part first and then adds the text-specific
 * values.
 */
using ImageGear.ART;
using ImageGear.ART.XML;
using ImageGear.Core;
using ImageGear.Display;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using A;

namespace ImageGear.Web
{
	/// <summary>
	/// Defines a text mark on a top of an image.
	/// </summary>
	[DataContract]	
	[KnownType(typeof(TextMark))]
	public class TextMark : AnnotationMark
	{
		string _TEXTVALUE;
		AlignmentHorizontalModes _HORIZONTALALIGNMENT;
		AlignmentVerticleModes _VERTICALALIGNMENT;
		string _TEXTCOLOR;
		/// <summary>
		/// Expected in the 0-255 range. Both ART constructors replace a source value of -1 with
		/// 255, and the JSON writer emits an empty string for -1.
		/// </summary>
		double _TEXTOPACITY; 
		OrientationModes _TEXTORIENTATION;
		string _CALLOUTCOLOR;
		bool _CALLOUTLINEVISIBLE;
		PenStyle _CALLOUTLINESTYLE;
		/// <summary>
		/// Image-space point the callout aims at. ART output rounds it to whole numbers, and JSON
		/// writes it as one "x;y" string.
		/// </summary>
		PointF _CALLOUTPOINT;
		CalloutType _CALLOUTTYPE;
		bool _CALLOUTVISIBLE;
		double _CALLOUTWIDTH;
		/// <summary>
		/// Decides whether Lc, Lw and Ls are written out at all. In GetMarkObject it also controls
		/// whether the fill color is applied.
		/// </summary>
		bool _BORDERVISIBLE;
		bool _FILLVISIBLE;
		string _FILLCOLOR;
		string _FONTNAME;
		double _FONTSIZE;
		FontStyles _FONTSTYLE;

		/// <summary>
		/// Default Constructor for the TextMark object.
		/// </summary>
		internal TextMark()
			: base(MarkType.Text)
		{
			// _FONTNAME and _FONTSIZE are not set here, so they keep the CLR defaults of null and
			// 0 until a property setter assigns them.
			_TEXTVALUE = string.Empty;
			_HORIZONTALALIGNMENT = AlignmentHorizontalModes.Left;
			_VERTICALALIGNMENT = AlignmentVerticleModes.Top;
			_TEXTCOLOR = ImGearConstants.ColorBlack;
			_TEXTOPACITY = 255;
			_TEXTORIENTATION = OrientationModes.Top_Left;
			// A null fill color makes GetMarkJsonStrings omit the fill color key and makes both
			// ART outputs skip the fill, even though _FILLVISIBLE is true.
			_FILLCOLOR = null;
			_FONTSTYLE = FontStyles.Regular;
			_FILLVISIBLE = true;
			_CALLOUTVISIBLE = false;
			_CALLOUTWIDTH = 1;
			_CALLOUTTYPE = CalloutType.Triangle;
			_CALLOUTCOLOR = ImGearConstants.ColorRed;
			_CALLOUTLINEVISIBLE = false;
			_CALLOUTLINESTYLE = PenStyle.Solid;
		}

		/// <summary>
		/// Constructor from an ART XML data passed in
		/// </summary>
		/// <param name="ART"></param>
		internal TextMark(ImGearARTMarkObjectXML ART)
			: base(MarkType.Text)
        {
			// These callout values are placeholders only. Every branch of the callout block
			// further down overwrites them.
			_CALLOUTVISIBLE = false;
			_CALLOUTWIDTH = 1;
			_CALLOUTTYPE = CalloutType.Triangle;
			_CALLOUTCOLOR = ImGearConstants.ColorRed;
			_CALLOUTLINEVISIBLE = false;
			_CALLOUTLINESTYLE = PenStyle.Solid;

			// This cast assumes the XML item holds a text mark. Any other item type throws
			// InvalidCastException here.
			ImGearARTTextXML art_text = (ImGearARTTextXML)ART.Item;

			// When the XML has no bounds, the mark gets an empty rectangle at the origin instead
			// of failing.
			if (null != art_text.Bounds)
			{
				SetRectangle(art_text.Bounds.X, art_text.Bounds.Y, art_text.Bounds.Width, art_text.Bounds.Height);
			}
			else
			{
				SetRectangle(0, 0, 0, 0);
			}

			// A border counts as visible only when both the border element and its color are
			// present. If either is missing, Lc, Lw and Ls are reset to black, zero width and a
			// solid pen.
			if (null != art_text.Border)
			{
				if (null != art_text.Border.Color)
				{
					_BORDERVISIBLE = true;
					Lc = ArtMarkConverter.ConvertRGBTostring(art_text.Border.Color.Red, art_text.Border.Color.Green, art_text.Border.Color.Blue);
					Lw = (double)art_text.Border.Width;
					Ls = (PenStyle)art_text.Border.Style;
				}
				else
				{
					_BORDERVISIBLE = false;
					Lc = ImGearConstants.ColorBlack;
					Lw = 0;
					Ls = PenStyle.Solid;
				}
			}
			else
			{
				_BORDERVISIBLE = false;
				Lc = ImGearConstants.ColorBlack;
				Lw = 0;
				Ls = PenStyle.Solid;
			}
			
			// A missing fill color turns the fill off. The color is still set to black so the
			// field is not null on output.
			if (null != art_text.FillColor)
			{
				_FILLCOLOR = ArtMarkConverter.ConvertRGBTostring(art_text.FillColor.Red, art_text.FillColor.Green, art_text.FillColor.Blue);
				_FILLVISIBLE = true;
			}
			else
			{
				_FILLCOLOR = ImGearConstants.ColorBlack;
				_FILLVISIBLE = false;
			}

			// Mi takes the XML ID formatted with the invariant culture, so the identifier text
			// does not depend on the thread's culture.
			O = art_text.Opacity;
			V = art_text.Mark.Visible;
			Mi = ART.ID.ToString(CultureInfo.InvariantCulture);

			_TEXTVALUE = art_text.Text;
			// The stored alignment packs both axes into one int: the high nibble (0xF0) holds the
			// horizontal mode and the low nibble (0x0F) the vertical one. GetMarkObjectXmlObject
			// rebuilds it with a bitwise OR, so the two enums must keep their values inside their
			// own nibble for the round trip to hold.
			_HORIZONTALALIGNMENT = (AlignmentHorizontalModes)(art_text.Alignment & 0xF0);
			_VERTICALALIGNMENT = (AlignmentVerticleModes)(art_text.Alignment & 0x0F);
			_TEXTCOLOR = ArtMarkConverter.ConvertRGBTostring(art_text.TextColor.Red, art_text.TextColor.Green, art_text.TextColor.Blue);
			_TEXTOPACITY = art_text.TextOpacity;

			// -1 in the source opacity is replaced by 255, the fully opaque end of the 0-255
			// range.
			if (_TEXTOPACITY == -1)
			{
				_TEXTOPACITY = 255;
			}

			// Orientation and font style are cast straight from their stored ints, so an
			// out-of-range value becomes an undefined enum value rather than an error.
			_TEXTORIENTATION = (OrientationModes)art_text.Orientation;
			_FONTNAME = art_text.Font.Name;
            _FONTSIZE = (double)art_text.Font.Size;
			_FONTSTYLE = (FontStyles)art_text.Font.Style;

			// Any callout element makes the callout visible. Whether its line is visible is
			// decided separately below.
			if (null != art_text.Callout)
			{
				_CALLOUTVISIBLE = true;

				if (null != art_text.Callout.Line)
				{
					_CALLOUTLINEVISIBLE = true;

					if (null != art_text.Callout.Line.Color)
					{
						_CALLOUTCOLOR = ArtMarkConverter.ConvertRGBTostring(art_text.Callout.Line.Color.Red, art_text.Callout.Line.Color.Green, art_text.Callout.Line.Color.Blue);
					}
					else
					{
						// A line with no color of its own borrows the border color when the border
						// is visible. Otherwise the callout line is hidden and its color is set to
						// black.
						if (_BORDERVISIBLE)
						{
							_CALLOUTCOLOR = Lc;
						}
						else
						{
							_CALLOUTCOLOR = ImGearConstants.ColorBlack;
							_CALLOUTLINEVISIBLE = false;
						}
					}

					_CALLOUTLINESTYLE = (PenStyle) art_text.Callout.Line.Style;
					// The cast through int keeps only the whole-number part of the line width
					// before it is stored as a double.
					_CALLOUTWIDTH = (double)((int)art_text.Callout.Line.Width);
				}
				else
				{
					// A callout without a line element keeps its visible flag and point but gets a
					// hidden, zero-width black line.
					_CALLOUTLINEVISIBLE = false;
					_CALLOUTCOLOR = ImGearConstants.ColorBlack;
					_CALLOUTLINESTYLE = PenStyle.Solid;
					_CALLOUTWIDTH = 0;
				}

				_CALLOUTTYPE = (CalloutType)art_text.Callout.Type;
				_CALLOUTPOINT = new PointF((float)art_text.Callout.X, (float)art_text.Callout.Y);

			}
			else
			{
				// With no callout element at all, every callout field is reset, and the type falls
				// back to Line with the point at the origin.
				_CALLOUTVISIBLE = false;
				_CALLOUTLINEVISIBLE = false;
				_CALLOUTCOLOR = ImGearConstants.ColorBlack;
				_CALLOUTLINESTYLE = PenStyle.Solid;
				_CALLOUTWIDTH = 0;
				_CALLOUTTYPE = CalloutType.Line;
				_CALLOUTPOINT = new PointF(0, 0);
			}
		}

		/// <summary>
		/// Constructor from an ART Mark object
		/// </summary>
		/// <param name="Mark"></param>
		internal TextMark(ImGearARTText Mark)
			: base(MarkType.Text)
        {
			// Callout placeholders that every branch of the callout block below overwrites, just
			// as in the XML constructor.
			_CALLOUTVISIBLE = false;
			_CALLOUTWIDTH = 1;
			_CALLOUTTYPE = CalloutType.Triangle;
			_CALLOUTCOLOR = ImGearConstants.ColorRed;
			_CALLOUTLINEVISIBLE = false;
			_CALLOUTLINESTYLE = PenStyle.Solid;

			// The position comes from Mark.X and Mark.Y, while the size comes from Mark.Bounds.
			SetRectangle(Mark.X, Mark.Y, Mark.Bounds.Width, Mark.Bounds.Height);

			if (null != Mark.Border)
			{
				if (null != Mark.Border.Color)
				{
					_BORDERVISIBLE = true;
					Lc = ArtMarkConverter.ConvertRGBTostring(Mark.Border.Color.Red, Mark.Border.Color.Green, Mark.Border.Color.Blue);
					Lw = Mark.Border.Width;
					Ls = (PenStyle)Mark.Border.Style;
				}
				else
                {
					_BORDERVISIBLE = false;
					Lc = ImGearConstants.ColorBlack;
					Lw = 0;
					Ls = PenStyle.Solid;
                }
			}
			else
            {
				_BORDERVISIBLE = false;
				Lc = ImGearConstants.ColorBlack;
				Lw = 0;
				Ls = PenStyle.Solid;
            }

			if (null != Mark.FillColor)
			{
				_FILLCOLOR = ArtMarkConverter.ConvertRGBTostring(Mark.FillColor.Red, Mark.FillColor.Green, Mark.FillColor.Blue);
				_FILLVISIBLE = true;
			}
			else
			{
				_FILLCOLOR = ImGearConstants.ColorBlack;
				_FILLVISIBLE = false;
			}

			O = Mark.Opacity;
			V = Mark.Visible;
			// Unlike the XML path, the ID is formatted with the current culture. UserData is
			// copied across here, while the XML constructor does not set it.
			Mi = Mark.Id.ToString();
			UserData = Mark.UserData;
			_TEXTVALUE = Mark.Text;
			// The horizontal and vertical alignment come as separate values here, so no nibble
			// masking is needed.
			_HORIZONTALALIGNMENT = (AlignmentHorizontalModes)Mark.AlignmentH;
			_VERTICALALIGNMENT = (AlignmentVerticleModes)Mark.AlignmentV;
			_TEXTCOLOR = ArtMarkConverter.ConvertRGBTostring(Mark.TextColor.Red, Mark.TextColor.Green, Mark.TextColor.Blue);
			_TEXTOPACITY = (double)Mark.TextOpacity;
			
			if (_TEXTOPACITY == -1)
            {
				_TEXTOPACITY = 255;
            }

			_TEXTORIENTATION = (OrientationModes)Mark.Orientation;
			_FONTNAME = Mark.FontName;
            _FONTSIZE = (double)Mark.FontSize;
			_FONTSTYLE = (FontStyles)Mark.FontStyleART;

			if (null != Mark.Callout)
			{
				_CALLOUTVISIBLE = true;

				if (null != Mark.Callout.Line)
				{
					_CALLOUTLINEVISIBLE = true;

					if (null != Mark.Callout.Line.Color)
					{
						_CALLOUTCOLOR = ArtMarkConverter.ConvertRGBTostring(Mark.Callout.Line.Color.Red, Mark.Callout.Line.Color.Green, Mark.Callout.Line.Color.Blue);
					}
					else
                    {
						if (_BORDERVISIBLE)
						{
							_CALLOUTCOLOR = Lc;
						}
						else
                        {
							_CALLOUTCOLOR = ImGearConstants.ColorBlack;
							_CALLOUTLINEVISIBLE = false;
                        }
                    }

					_CALLOUTLINESTYLE = (PenStyle)Mark.Callout.Line.Style;
					// The width is stored as given, without the int truncation used in the XML
					// constructor.
					_CALLOUTWIDTH = Mark.Callout.Line.Width;
				}
				else
				{
					_CALLOUTLINEVISIBLE = false;
					_CALLOUTCOLOR = ImGearConstants.ColorBlack;
					_CALLOUTLINESTYLE = PenStyle.Solid;
					_CALLOUTWIDTH = 0;
				}

				_CALLOUTTYPE = (CalloutType)Mark.Callout.Type;
				_CALLOUTPOINT = new PointF(Mark.Callout.X, Mark.Callout.Y);
			}
			else
			{
				_CALLOUTVISIBLE = false;
				_CALLOUTLINEVISIBLE = false;
				_CALLOUTCOLOR = ImGearConstants.ColorBlack;
				_CALLOUTLINESTYLE = PenStyle.Solid;
				_CALLOUTWIDTH = 0;
				_CALLOUTTYPE = CalloutType.Line;
				_CALLOUTPOINT = new PointF(0, 0);
			}

        }

		/// <summary>
		/// Constructor from an SortedList with all of the propertis for the mark already defined
		/// </summary>
		/// <param name="itemslist"></param>
		internal TextMark(SortedList itemslist)
			: base(MarkType.Text)
        {
			// These defaults differ from the parameterless constructor: red text, a white fill,
			// Arial at 11.5, and a visible border.
			_TEXTVALUE = string.Empty;
			_HORIZONTALALIGNMENT = AlignmentHorizontalModes.Left;
			_VERTICALALIGNMENT = AlignmentVerticleModes.Top;
			_TEXTCOLOR = ImGearConstants.ColorRed;
			_TEXTOPACITY = 255;
			_TEXTORIENTATION = OrientationModes.Top_Left;
			_FILLVISIBLE = true;
			_FILLCOLOR = ImGearConstants.ColorWhite;
			_FONTNAME = ImGearConstants.FontNameArial;
			_FONTSIZE = 11.5;
			_FONTSTYLE = FontStyles.Regular;
			_BORDERVISIBLE = true;

			// The shared mark keys are applied before the text-specific ones. Each value in the
			// list is an ArrayList whose first element is a string.
			CommonMarkProperties(itemslist);

			ArrayList temp;

			if (itemslist.ContainsKey(ImGearConstants.KEYTEXTVALUE))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYTEXTVALUE];
				_TEXTVALUE = (string)temp[0];
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYHORIZONTALALIGNMENT))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYHORIZONTALALIGNMENT];
				int b;
				// If int.TryParse fails, b is 0, so unparsable text quietly gives the enum value
				// 0. The same pattern is used for every enum key below.
				int.TryParse((string)temp[0], out b);
				_HORIZONTALALIGNMENT = (AlignmentHorizontalModes)b;
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYVERTICALALIGNMENT))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYVERTICALALIGNMENT];
				int b;
				int.TryParse((string)temp[0], out b);
				_VERTICALALIGNMENT = (AlignmentVerticleModes)b;
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYTEXTCOLOR))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYTEXTCOLOR];
				_TEXTCOLOR = (string)temp[0];
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYTEXTOPACITY))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYTEXTOPACITY];
				// ImGearService.StringToDouble gets 255 as its second argument, which is the same
				// value the opacity default above uses.
				_TEXTOPACITY = ImGearService.StringToDouble((string)temp[0], 255);
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYTEXTORIENTATION))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYTEXTORIENTATION];
				int b;
				int.TryParse((string)temp[0], out b);
				_TEXTORIENTATION = (OrientationModes)b;
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYFONTNAME))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYFONTNAME];
				_FONTNAME = (string)temp[0];
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYFONTSIZE))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYFONTSIZE];
				// The font size is read through StringToDouble with 11.5 as its second argument,
				// which matches the default set above.
				_FONTSIZE = ImGearService.StringToDouble((string)temp[0], 11.5);
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYFONTSTYLE))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYFONTSTYLE];
				int b;
				int.TryParse((string)temp[0], out b);
				_FONTSTYLE = (FontStyles)b;
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYFILLCOLOR))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYFILLCOLOR];
				_FILLCOLOR = (string)temp[0];
			}

			// Callout keys are read only when at least one callout visibility key is present.
			// Otherwise all callout fields keep their CLR defaults: false, zero, null and an empty
			// point.
			if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTLINEVISIBLE) || 
				itemslist.ContainsKey(ImGearConstants.KEYCALLOUTVISIBLE))
			{
				if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTLINEVISIBLE))
				{
					temp = (ArrayList)itemslist[ImGearConstants.KEYCALLOUTLINEVISIBLE];
					string c = (string)temp[0];
					c = c.ToLower(CultureInfo.InvariantCulture).Trim();

					// Booleans are read by lowercasing and trimming the text and comparing it with
					// ImGearConstants.TRUE. Any other text, including a misspelling, gives false.
					if (c == ImGearConstants.TRUE)
					{
						_CALLOUTLINEVISIBLE = true;
					}
					else
					{
						_CALLOUTLINEVISIBLE = false;
					}
				}

				if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTVISIBLE))
				{
					temp = (ArrayList)itemslist[ImGearConstants.KEYCALLOUTVISIBLE];
					string c = (string)temp[0];
					c = c.ToLower(CultureInfo.InvariantCulture).Trim();

					if (c == ImGearConstants.TRUE)
						_CALLOUTVISIBLE = true;
					else
						_CALLOUTVISIBLE = false;
				}

				if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTCOLOR))
				{
					temp = (ArrayList)itemslist[ImGearConstants.KEYCALLOUTCOLOR];
					_CALLOUTCOLOR = (string)temp[0];
				}

				if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTLINESTYLE))
				{
					temp = (ArrayList)itemslist[ImGearConstants.KEYCALLOUTLINESTYLE];
					int b;
					int.TryParse((string)temp[0], out b);
					_CALLOUTLINESTYLE = (PenStyle)b;
				}

				if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTWIDTH))
				{
					temp = (ArrayList)itemslist[ImGearConstants.KEYCALLOUTWIDTH];
					// Unlike opacity and font size, callout width is parsed without a second
					// argument to StringToDouble.
					_CALLOUTWIDTH = ImGearService.StringToDouble((string)temp[0]);
				}

				if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTTYPE))
				{
					temp = (ArrayList)itemslist[ImGearConstants.KEYCALLOUTTYPE];
					int b;
					int.TryParse((string)temp[0], out b);
					_CALLOUTTYPE = (CalloutType)b;
				}

				// The point is reset to the origin first, so a missing point key leaves (0,0).
				_CALLOUTPOINT = new PointF();

				if (itemslist.ContainsKey(ImGearConstants.KEYCALLOUTPOINT))
				{
					// The callout point is nested one level deeper: an ArrayList whose first
					// element is a SortedList holding separate X and Y entries, each itself an
					// ArrayList of strings.
					ArrayList calloutparent = (ArrayList)itemslist[ImGearConstants.KEYCALLOUTPOINT];
					SortedList calloutpoint = (SortedList)calloutparent[0];
					ArrayList tmp1 = (ArrayList)calloutpoint[ImGearConstants.KEYPOINTX];
					ArrayList tmp2 = (ArrayList)calloutpoint[ImGearConstants.KEYPOINTY];
					_CALLOUTPOINT = new PointF(ImGearService.StringToFloat((string)tmp1[0]), ImGearService.StringToFloat((string)tmp2[0]));
				}
			}

			// Border and fill visibility are read last, after the callout block, but they do not
			// depend on it.
			if (itemslist.ContainsKey(ImGearConstants.KEYBORDERVISIBLE))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYBORDERVISIBLE];
				string c = (string)temp[0];
				c = c.ToLower(CultureInfo.InvariantCulture).Trim();

				if (c == ImGearConstants.TRUE)
				{
					_BORDERVISIBLE = true;
				}
				else
				{
					_BORDERVISIBLE = false;
				}
			}

			if (itemslist.ContainsKey(ImGearConstants.KEYFILLVISIBLE))
			{
				temp = (ArrayList)itemslist[ImGearConstants.KEYFILLVISIBLE];
				string c = (string)temp[0];
				c = c.ToLower(CultureInfo.InvariantCulture).Trim();

				if (c == ImGearConstants.TRUE)
				{
					_FILLVISIBLE = true;
				}
				else
				{
					_FILLVISIBLE = false;
				}
			}

		}

		/// <summary>
		/// Fill color stored in RGB format: "r,g,b"
		/// </summary>
		[DataMember(Name = "fc")]	
		public string Fc
		{
			// Null is allowed. JSON output then leaves out the fill color key, and both ART
			// outputs skip the fill.
			get { return _FILLCOLOR; }
			set { _FILLCOLOR = value; }
		}

		/// <summary>
		/// Gets or sets the text value of the Text mark.
		/// </summary>
		[DataMember(Name = "te")]	
		public string Te
		{
			get { return _TEXTVALUE; }
			set
			{
				_TEXTVALUE = value;
			}
		}

		/// <summary>
		/// Gets or sets the horizontal text alignment value.
		/// </summary>
		[DataMember(Name = "tha")]	
		public AlignmentHorizontalModes Tha
		{
			get { return _HORIZONTALALIGNMENT; }
			set { _HORIZONTALALIGNMENT = value; }
		}

		/// <summary>
		/// Gets or sets the vertical text alignment value.
		/// </summary>
		[DataMember(Name = "tva")]	
		public AlignmentVerticleModes Tva
		{
			get { return _VERTICALALIGNMENT; }
			set { _VERTICALALIGNMENT = value; }
		}

		/// <summary>
		/// Gets or sets the color of the text.
		/// </summary>
		[DataMember(Name = "tc")]	
		public string Tc
		{
			get { return _TEXTCOLOR; }
			set { _TEXTCOLOR = value; }
		}

		/// <summary>
		/// Gets or sets the opacity value of the text.  Valid: 0-255.
		/// </summary>
		[DataMember(Name = "to")]	
		public double To
		{
			get { return _TEXTOPACITY; }
			set { _TEXTOPACITY = value; }
		}

		/// <summary>
		/// Gets or sets the orientation mode of the text.
		/// </summary>
		[DataMember(Name = "tor")]	
		public OrientationModes Tor
		{
			get { return _TEXTORIENTATION; }
			set { _TEXTORIENTATION = value; }
		}

		/// <summary>
		/// Flag to determine if the Fill should be visible
		/// </summary>
		[DataMember(Name = "fv")]	
		public bool Fv
		{
			get { return _FILLVISIBLE; }
			set { _FILLVISIBLE = value; }
		}

		/// <summary>
		/// Gets or sets the name of the font as found in the 'Fonts' folder in the system folder.
		/// </summary>
		[DataMember(Name = "fn")]	
		public string Fn
		{
			get { return _FONTNAME; }
			set { _FONTNAME = value; }
		}

		/// <summary>
		/// Gets or sets the size of the font in bounding box percents from zero to 100 
		/// Font size of 1 means that font height is 1 percent 
		/// of each of bounding box dimentions, that represent X, Y axis when rotation angle is 0. 
		/// The letter size of the font is the average of the x and y pixels per inch. 
		/// </summary>
		[DataMember(Name = "fs")]	
		public double Fs
		{
			get { return _FONTSIZE; }
			set { _FONTSIZE = value; }
		}

		/// <summary>
		/// Gets or sets the style of the font.
		/// </summary>
		[DataMember(Name = "fst")]	
		public FontStyles Fst
		{
			get { return _FONTSTYLE; }
			set { _FONTSTYLE = value; }
		}

		/// <summary>
		/// Gets or sets the visibility of the border.
		/// </summary>
		[DataMember(Name = "lv")]	
		public bool Lv
		{
			get { return _BORDERVISIBLE; }
			set { _BORDERVISIBLE = value; }
		}

		// Callout Parameters Passed in as a string in RGB format
		[DataMember(Name = "clc")]	
		public string Clc
		{
			get { return _CALLOUTCOLOR; }
			set
			{
				_CALLOUTCOLOR = value;
			}
		}

		[DataMember(Name = "clid")]	
		public bool Clid
		{
			get { return _CALLOUTLINEVISIBLE; }
			set { _CALLOUTLINEVISIBLE = value; }
		}

		[DataMember(Name = "cls")]	
		public PenStyle Cls
		{
			get { return _CALLOUTLINESTYLE; }
			set { _CALLOUTLINESTYLE = value; }
		}

		[DataMember(Name = "cp")]	
		public PointF Cp
		{
			get { return _CALLOUTPOINT; }
			set { _CALLOUTPOINT = value; }
		}

		[DataMember(Name = "ct")]	
		public CalloutType Ct
		{
			get { return _CALLOUTTYPE; }
			set { _CALLOUTTYPE = value; }
		}

		[DataMember(Name = "cv")]	
		public bool Cv
		{
			get { return _CALLOUTVISIBLE; }
			set { _CALLOUTVISIBLE = value; }
		}

		[DataMember(Name = "clw")]	
		public double Clw
		{
			get { return _CALLOUTWIDTH; }
			set { _CALLOUTWIDTH = value; }
		}

		/// <summary>
		/// Appends the properties of the mark in JSON form to the given builder.
		/// </summary>
		internal override void GetMarkJsonStrings(ref StringBuilder MarkInfo)
		{
			// Writes the object-type key followed by an opening brace; the doubled braces in the
			// format produce a single literal brace. The class namespace is written as the
			// mark-type value. No closing brace is appended in this method.
			MarkInfo.AppendFormat(ImGearConstants.KEYOBJECTTYPE + "{{ \"{0}\":\"{1}\",", ImGearConstants.KEYTEXTMARK, typeof(TextMark).Namespace.ToString());

			// The base class writes its shared properties before the text-specific pairs are
			// added.
			base.GetMarkJsonStrings(ref MarkInfo);
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYBORDERVISIBLE, _BORDERVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			// Color strings are lowercased before writing, so "FF0000" and "ff0000" produce the
			// same output.
			if (_FILLCOLOR != null)
			{
				MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYFILLCOLOR, _FILLCOLOR.ToLower(CultureInfo.InvariantCulture));
			}
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYFILLVISIBLE, _FILLVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

			int a = 0;
			string b;

			// ArtMarkConverter.T is always called, but its result is used only when the text is
			// non-empty.
			b = ArtMarkConverter.T(_TEXTVALUE, ref a);

			// The format has no quotes around {1}, so whatever ArtMarkConverter.T returned is
			// inserted into the output as it stands.
			if (!string.IsNullOrEmpty(_TEXTVALUE))
			{
				MarkInfo.AppendFormat("\"{0}\":{1},", ImGearConstants.KEYTEXTVALUE, b.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// For empty or null text, the key is written exactly as the constant stands,
				// followed by an empty string value. The "" argument is not referenced by the
				// format.
				MarkInfo.AppendFormat(ImGearConstants.KEYTEXTVALUE + ":\"\",", "");
			}	

			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYHORIZONTALALIGNMENT, ((int)_HORIZONTALALIGNMENT).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYVERTICALALIGNMENT, ((int)_VERTICALALIGNMENT).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYTEXTCOLOR, _TEXTCOLOR.ToLower(CultureInfo.InvariantCulture));

			// A stored -1 produces an empty string instead of a number.
			if (_TEXTOPACITY != -1)
			{
				MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYTEXTOPACITY, _TEXTOPACITY.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				MarkInfo.AppendFormat("\"{0}\":\"\",", ImGearConstants.KEYTEXTOPACITY);
			}	

			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYTEXTORIENTATION, ((int)_TEXTORIENTATION).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYCALLOUTCOLOR, _CALLOUTCOLOR.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYCALLOUTLINEVISIBLE, _CALLOUTLINEVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYCALLOUTLINESTYLE, ((int)_CALLOUTLINESTYLE).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYCALLOUTWIDTH, _CALLOUTWIDTH.ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYCALLOUTTYPE, ((int)_CALLOUTTYPE).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYCALLOUTVISIBLE, _CALLOUTVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			// Both coordinates go into one string separated by a semicolon, for example (12.5, 40)
			// becomes "12.5;40". The invariant culture keeps '.' as the decimal separator.
			MarkInfo.AppendFormat("\"{0}\":\"{1};{2}\",", ImGearConstants.KEYCALLOUTPOINT, _CALLOUTPOINT.X.ToString(CultureInfo.InvariantCulture), _CALLOUTPOINT.Y.ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYFONTNAME, _FONTNAME.ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearConstants.KEYFONTSIZE, _FONTSIZE.ToString(CultureInfo.InvariantCulture));
			// The last pair has no trailing comma. The check below still removes one if the final
			// character is a comma.
			MarkInfo.AppendFormat("\"{0}\":\"{1}\"", ImGearConstants.KEYFONTSTYLE, ((int)_FONTSTYLE).ToString(CultureInfo.InvariantCulture));

			if (MarkInfo[MarkInfo.Length - 1] == ',')
			{
				MarkInfo.Remove(MarkInfo.Length - 1, 1);
			}	
		}

		/// <summary>
		/// Will return the ART XML data object for the mark.
		/// </summary>
		/// <returns>ImGearARTMarkObjectXML</returns>
		internal override ImGearARTMarkObjectXML GetMarkObjectXmlObject()
		{
			// The base class creates the container object, and this method adds the text element
			// as its item.
			ImGearARTMarkObjectXML info = base.GetMarkObjectXmlObject();

			info.ItemElementName = ItemChoiceType.TEXT;

			ImGearARTTextXML textXml = new ImGearARTTextXML();

			byte[] cRGB = null;

			// The border element is written only when the border is visible, so the XML
			// constructor will later read the border as hidden.
			if (_BORDERVISIBLE)
			{
				textXml.Border = base.CommonStyleXmlObject();
			}
			
			// The HTML color string is turned into bytes, with index 0, 1 and 2 used as red, green
			// and blue. Text color and callout color below follow the same pattern.
			if (_FILLVISIBLE && _FILLCOLOR != null)
			{
				textXml.FillColor = new ImGearARTXMLrgb();
				cRGB = ArtMarkConverter.GetRGBFromHTML(_FILLCOLOR);
				textXml.FillColor.Red = cRGB[0];
				textXml.FillColor.Green = cRGB[1];
				textXml.FillColor.Blue = cRGB[2];
			}

			textXml.Bounds = base.CommonMarKRectXmlObject();

			// A callout element is written if either the callout or its line is visible. The line
			// element inside it is written only when the line is visible.
			if (_CALLOUTVISIBLE || _CALLOUTLINEVISIBLE)
			{
				textXml.Callout = new ImGearARTXMLcallout();

				if (_CALLOUTLINEVISIBLE)
				{
					textXml.Callout.Line = new ImGearARTXMLline();
					if (_CALLOUTCOLOR != null)
					{
						textXml.Callout.Line.Color = new ImGearARTXMLrgb();
						cRGB = ArtMarkConverter.GetRGBFromHTML(_CALLOUTCOLOR);
						textXml.Callout.Line.Color.Red = cRGB[0];
						textXml.Callout.Line.Color.Green = cRGB[1];
						textXml.Callout.Line.Color.Blue = cRGB[2];
					}

					textXml.Callout.Line.Style = (int)_CALLOUTLINESTYLE;
					// Convert.ToInt32 on a double rounds half to even, so 2.5 becomes 2 and 3.5
					// becomes 4. The callout point and opacity below are rounded the same way.
					textXml.Callout.Line.Width = Convert.ToInt32(_CALLOUTWIDTH);
				}

				textXml.Callout.Type = (int)_CALLOUTTYPE;
				textXml.Callout.X = Convert.ToInt32(_CALLOUTPOINT.X);
				textXml.Callout.Y = Convert.ToInt32(_CALLOUTPOINT.Y);
			}

			textXml.Font = new ImGearARTXMLfont();
			textXml.Font.DisablePPM = false;
			textXml.Font.Name = _FONTNAME;
			textXml.Font.Size = (float)_FONTSIZE;
			textXml.Font.Style = (int)_FONTSTYLE;
			textXml.Orientation = (int)_TEXTORIENTATION;
			// The existing nibble comment above the XML constructor explains why OR-ing the two
			// enums can be split again on read.
			textXml.Alignment = (int)_HORIZONTALALIGNMENT | (int)_VERTICALALIGNMENT;
			textXml.Pin = null;
			textXml.Text = _TEXTVALUE;

			if (_TEXTCOLOR != null)
			{
				textXml.TextColor = new ImGearARTXMLrgb();
				cRGB = ArtMarkConverter.GetRGBFromHTML(_TEXTCOLOR);
				textXml.TextColor.Red = cRGB[0];
				textXml.TextColor.Green = cRGB[1];
				textXml.TextColor.Blue = cRGB[2];
			}

			// Opacity is rounded to an int. Because -1 is never stored back here, the XML
			// constructor's -1 handling only applies to input that comes from elsewhere.
			textXml.TextOpacity = Convert.ToInt32(_TEXTOPACITY);
			textXml.TextType = 0;
			textXml.Mark = new ImGearARTMarkXML();
			textXml.Mark.Visible = this.V;
			textXml.Mark.Type = (int)MarkType.Text;
			// UserData is written as an empty string regardless of what the mark holds.
			textXml.Mark.UserData = string.Empty;
			textXml.Opacity = Convert.ToInt32(this.O);

			info.Item = textXml;

			return info;
		}

		/// <summary>
		/// Creates an Art.Mark object using all of the properties
		/// defined for this image mark.
		/// </summary>
		/// <returns>ImGearARTMark Object</returns>
		internal override ImGearARTMark GetMarkObject()
		{
			ImGearARTText returnedMark = null;
			ImGearRectangle artBounds = new ImGearRectangle();
			// Only textColor gets a starting value (all zero). borderColor and fillColor are
			// assigned only inside the branches that use them.
			ImGearRGBQuad borderColor, fillColor, textColor = new ImGearRGBQuad(0x00, 0x00, 0x00, 0x00);
			PenStyle borderStyle;
			ImGearARTCallout artCallOut = null;
			ImGearARTBorder artBorder = null;
			int borderwidth = 0, opacity;

			// The mark opacity is rounded once here and is applied only at the end, if it is
			// positive.
			opacity = Convert.ToInt32(this.O);

			// Set the properties for the ImGearARTText Object
			artBounds.Left = Convert.ToInt32(R.X);
			// The stored rectangle's size is turned into right and bottom edges. For example,
			// X=10, Y=20, Width=100, Height=50 gives Left 10, Top 20, Right 110, Bottom 70.
			artBounds.Top = Convert.ToInt32(R.Y);
			artBounds.Right = artBounds.Left + Convert.ToInt32(R.Width);
			artBounds.Bottom = artBounds.Top + Convert.ToInt32(R.Height);

			// With no text color, the all-zero starting value declared above is passed to the
			// constructor.
			if (_TEXTCOLOR != null)
			{
				byte[] tempRGB = ArtMarkConverter.GetRGBFromHTML(_TEXTCOLOR);
				textColor = new ImGearRGBQuad(tempRGB[0], tempRGB[1], tempRGB[2], 0x00);
			}

			// The text and color must be known before this call, because they go into the
			// constructor. The remaining properties are set on the created object.
			returnedMark = new ImGearARTText(artBounds, _TEXTVALUE, textColor);

			// Set the properties on the returned ImGearARTText object
			returnedMark.FontName = _FONTNAME;
			returnedMark.FontSize = (float)_FONTSIZE;
			returnedMark.FontStyleART = (ImGearARTFontStyles)_FONTSTYLE;
			returnedMark.Orientation = (ImGearOrientationModes)_TEXTORIENTATION;
			returnedMark.AlignmentH = (ImGearAlignmentHModes)_HORIZONTALALIGNMENT;
			returnedMark.AlignmentV = (ImGearAlignmentVModes)_VERTICALALIGNMENT;
			returnedMark.TextType = ImGearARTTextType.DIRECT_TEXT;

			// The fill is applied only when the fill is visible, has a color, and the border is
			// also visible. A visible fill with no border is not applied here.
			if (_FILLVISIBLE && _FILLCOLOR != null && _BORDERVISIBLE)
			{
				byte[] tempRGB = ArtMarkConverter.GetRGBFromHTML(_FILLCOLOR);
				fillColor = new ImGearRGBQuad(tempRGB[0], tempRGB[1], tempRGB[2]);
				returnedMark.FillColor = fillColor;
			}

			// The border is built from the inherited Lc, Lw and Ls values, with the width rounded
			// to an int.
			if (_BORDERVISIBLE)
			{
				borderStyle = Ls;
				borderwidth = Convert.ToInt32(Lw);
				byte[] tempRGB = ArtMarkConverter.GetRGBFromHTML(Lc);
				borderColor = new ImGearRGBQuad(tempRGB[0], tempRGB[1], tempRGB[2]);
				artBorder = new ImGearARTBorder(borderColor, borderwidth, (ImGearARTPenStyle)borderStyle);
				returnedMark.Border = artBorder;
				returnedMark.BorderShading = false;
			}

			// As in the XML output, the callout is created when either flag is set, and the line
			// is configured only when the line is visible.
			if (_CALLOUTVISIBLE || _CALLOUTLINEVISIBLE)
			{
				PointF tempPoint = _CALLOUTPOINT;
				// Both coordinates are rounded half to even by Convert.ToInt32 before the callout
				// is constructed.
				int pointXValue = Convert.ToInt32(tempPoint.X);
				int pointYValue = Convert.ToInt32(_CALLOUTPOINT.Y);

				artCallOut = new ImGearARTCallout((ImGearARTCalloutType)_CALLOUTTYPE, pointXValue, pointYValue);

				if (_CALLOUTLINEVISIBLE)
				{
					byte[] tempRGB;

					if (_CALLOUTCOLOR != null)
					{
						tempRGB = ArtMarkConverter.GetRGBFromHTML(_CALLOUTCOLOR);
					}
					else
					{
						// A null callout color is passed to GetRGBFromHTML unchanged, and its
						// returned bytes are used the same way as for a real color.
						tempRGB = ArtMarkConverter.GetRGBFromHTML(null);
					}

					// The line may or may not already exist after the ImGearARTCallout
					// constructor. It is either created with the color and width, or the existing
					// one is updated in place, and the style is set afterwards in both cases.
					if (artCallOut.Line == null)
					{
						ImGearRGBQuad borderLineColor = new ImGearRGBQuad();
						borderLineColor.Red = tempRGB[0];
						borderLineColor.Green = tempRGB[1];
						borderLineColor.Blue = tempRGB[2];
						artCallOut.Line = new ImGearARTBorder(borderLineColor, Convert.ToInt32(_CALLOUTWIDTH));
					}
					else
					{
						artCallOut.Line.Color.Red = tempRGB[0];
						artCallOut.Line.Color.Green = tempRGB[1];
						artCallOut.Line.Color.Blue = tempRGB[2];
						artCallOut.Line.Width = Convert.ToInt32(_CALLOUTWIDTH);
					}

					artCallOut.Line.Style = (ImGearARTPenStyle)_CALLOUTLINESTYLE;
				}

				returnedMark.Callout = artCallOut;
			}

			// An opacity of zero or less is not assigned, so the value the ImGearARTText
			// constructor left stays in place.
			if (opacity > 0)
			{
				returnedMark.Opacity = opacity;
			}

			returnedMark.Visible = this.V;

			return returnedMark;
		}

		/// <summary>
		/// Class to house all of the CallOut properties for the TextMark.
		/// </summary>
		public class CallOut
		{
			/// <summary>
			/// Holds the same set of callout values as the outer mark, under the same DataMember
			/// names.
			/// </summary>
			string _CALLOUTCOLOR;
			bool _CALLOUTLINEVISIBLE;
			PenStyle _CALLOUTLINESTYLE;
			PointF _CALLOUTPOINT;
			CalloutType _CALLOUTTYPE;
			bool _CALLOUTVISIBLE;
			double _CALLOUTWIDTH;

			/// <summary>
			/// Constructor for the CallOut object.
			/// </summary>
			internal CallOut()
			{
				// Unlike the outer mark's defaults, a new CallOut starts visible with a red
				// triangle callout and a hidden solid line of width 1. The point stays at the
				// origin.
				_CALLOUTVISIBLE = true;
				_CALLOUTWIDTH = 1;
				_CALLOUTTYPE = CalloutType.Triangle;
				_CALLOUTCOLOR = ImGearConstants.ColorRed;
				_CALLOUTLINEVISIBLE = false;
				_CALLOUTLINESTYLE = PenStyle.Solid;
			}

			// Callout Parameters Passed in as a string in RGB format
			[DataMember(Name = "clc")]	
			public string Clc
			{
				get { return _CALLOUTCOLOR; }
				set
				{
					_CALLOUTCOLOR = value;
				}
			}

			[DataMember(Name = "clid")]	
			public bool Clid
			{
				get { return _CALLOUTLINEVISIBLE; }
				set { _CALLOUTLINEVISIBLE = value; }
			}

			[DataMember(Name = "cls")]	
			public PenStyle Cls
			{
				get { return _CALLOUTLINESTYLE; }
				set { _CALLOUTLINESTYLE = value; }
			}

			[DataMember(Name = "cp")]	
			public PointF Cp
			{
				get { return _CALLOUTPOINT; }
				set { _CALLOUTPOINT = value; }
			}

			[DataMember(Name = "ct")]	
			public CalloutType Ct
			{
				get { return _CALLOUTTYPE; }
				set { _CALLOUTTYPE = value; }
			}

			[DataMember(Name = "cv")]	
			public bool Cv
			{
				get { return _CALLOUTVISIBLE; }
				set { _CALLOUTVISIBLE = value; }
			}

			[DataMember(Name = "clw")]	
			public double Clw
			{
				get { return _CALLOUTWIDTH; }
				set { _CALLOUTWIDTH = value; }
			}
		}
	}
}
