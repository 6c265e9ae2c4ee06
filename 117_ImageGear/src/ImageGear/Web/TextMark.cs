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
		double _TEXTOPACITY; 
		OrientationModes _TEXTORIENTATION;
		string _CALLOUTCOLOR;
		bool _CALLOUTLINEVISIBLE;
		PenStyle _CALLOUTLINESTYLE;
		PointF _CALLOUTPOINT;
		CalloutType _CALLOUTTYPE;
		bool _CALLOUTVISIBLE;
		double _CALLOUTWIDTH;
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
			_TEXTVALUE = string.Empty;
			_HORIZONTALALIGNMENT = AlignmentHorizontalModes.Left;
			_VERTICALALIGNMENT = AlignmentVerticleModes.Top;
			_TEXTCOLOR = ImGearService.ColorBlack;
			_TEXTOPACITY = 255;
			_TEXTORIENTATION = OrientationModes.Top_Left;
			_FILLCOLOR = null;
			_FONTSTYLE = FontStyles.Regular;
			_FILLVISIBLE = true;
			_CALLOUTVISIBLE = false;
			_CALLOUTWIDTH = 1;
			_CALLOUTTYPE = CalloutType.Triangle;
			_CALLOUTCOLOR = ImGearService.ColorRed;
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
			// These callout defaults are overwritten on every path below. They only keep every
			// field set if a later branch is changed.
			_CALLOUTVISIBLE = false;
			_CALLOUTWIDTH = 1;
			_CALLOUTTYPE = CalloutType.Triangle;
			_CALLOUTCOLOR = ImGearService.ColorRed;
			_CALLOUTLINEVISIBLE = false;
			_CALLOUTLINESTYLE = PenStyle.Solid;

			// The item must be text XML; any other item type throws InvalidCastException here.
			ImGearARTTextXML art_text = (ImGearARTTextXML)ART.Item;

			if (null != art_text.Bounds)
			{
				SetRectangle(art_text.Bounds.X, art_text.Bounds.Y, art_text.Bounds.Width, art_text.Bounds.Height);
			}
			else
			{
				// A missing bounds element yields an empty rectangle at the origin rather than an
				// error.
				SetRectangle(0, 0, 0, 0);
			}

			if (null != art_text.Border)
			{
				if (null != art_text.Border.Color)
				{
					_BORDERVISIBLE = true;
					_BORDERCOLOR = ImGearService.GetRGB(art_text.Border.Color.Red, art_text.Border.Color.Green, art_text.Border.Color.Blue);
					_BORDERWIDTH = (double)art_text.Border.Width;
					_BORDERSTYLE = (PenStyle)art_text.Border.Style;
				}
				else
				{
					_BORDERVISIBLE = false;
					_BORDERCOLOR = ImGearService.ColorBlack;
					_BORDERWIDTH = 0;
					_BORDERSTYLE = PenStyle.Solid;
				}
			}
			else
			{
				_BORDERVISIBLE = false;
				_BORDERCOLOR = ImGearService.ColorBlack;
				_BORDERWIDTH = 0;
				_BORDERSTYLE = PenStyle.Solid;
			}
			
			if (null != art_text.FillColor)
			{
				_FILLCOLOR = ImGearService.GetRGB(art_text.FillColor.Red, art_text.FillColor.Green, art_text.FillColor.Blue);
				_FILLVISIBLE = true;
			}
			else
			{
				// Fill color is set to black even when fill is hidden, so it is never null after
				// this constructor and later string calls on it do not fail.
				_FILLCOLOR = ImGearService.ColorBlack;
				_FILLVISIBLE = false;
			}

			OPACITY = art_text.Opacity;
			VISIBLE = art_text.Mark.Visible;
			ID = ART.ID.ToString(CultureInfo.InvariantCulture);

			_TEXTVALUE = art_text.Text;
			// The stored alignment packs both axes into one int: the high nibble (0xF0) holds the
			// horizontal mode and the low nibble (0x0F) the vertical one. GetMarkObjectXmlObject
			// rebuilds it with a bitwise OR, so the two enums must keep their values inside their
			// own nibble for the round trip to hold.
			_HORIZONTALALIGNMENT = (AlignmentHorizontalModes)(art_text.Alignment & 0xF0);
			_VERTICALALIGNMENT = (AlignmentVerticleModes)(art_text.Alignment & 0x0F);
			_TEXTCOLOR = ImGearService.GetRGB(art_text.TextColor.Red, art_text.TextColor.Green, art_text.TextColor.Blue);
			_TEXTOPACITY = art_text.TextOpacity;

			// A stored text opacity of -1 is read as fully opaque (255), so callers never see -1
			// from this constructor.
			if (_TEXTOPACITY == -1)
			{
				_TEXTOPACITY = 255;
			}

			_TEXTORIENTATION = (OrientationModes)art_text.Orientation;
			_FONTNAME = art_text.Font.Name;
            _FONTSIZE = (double)art_text.Font.Size;
			_FONTSTYLE = (FontStyles)art_text.Font.Style;

			if (null != art_text.Callout)
			{
				_CALLOUTVISIBLE = true;

				if (null != art_text.Callout.Line)
				{
					_CALLOUTLINEVISIBLE = true;

					if (null != art_text.Callout.Line.Color)
					{
						_CALLOUTCOLOR = ImGearService.GetRGB(art_text.Callout.Line.Color.Red, art_text.Callout.Line.Color.Green, art_text.Callout.Line.Color.Blue);
					}
					else
					{
						// With no line color stored, the callout line takes the border color. If
						// there is no border either, it falls back to black and the line is
						// hidden, even though a line element was present.
						if (_BORDERVISIBLE)
						{
							_CALLOUTCOLOR = _BORDERCOLOR;
						}
						else
						{
							_CALLOUTCOLOR = ImGearService.ColorBlack;
							_CALLOUTLINEVISIBLE = false;
						}
					}

					_CALLOUTLINESTYLE = (PenStyle) art_text.Callout.Line.Style;
					// The width is cast to int first, so a fractional stored width is truncated
					// toward zero before it is widened back to double.
					_CALLOUTWIDTH = (double)((int)art_text.Callout.Line.Width);
				}
				else
				{
					_CALLOUTLINEVISIBLE = false;
					_CALLOUTCOLOR = ImGearService.ColorBlack;
					_CALLOUTLINESTYLE = PenStyle.Solid;
					_CALLOUTWIDTH = 0;
				}

				// The callout type and point are read even when the line is absent, so a callout
				// without a line still keeps its anchor.
				_CALLOUTTYPE = (CalloutType)art_text.Callout.Type;
				_CALLOUTPOINT = new PointF((float)art_text.Callout.X, (float)art_text.Callout.Y);

			}
			else
			{
				_CALLOUTVISIBLE = false;
				_CALLOUTLINEVISIBLE = false;
				_CALLOUTCOLOR = ImGearService.ColorBlack;
				_CALLOUTLINESTYLE = PenStyle.Solid;
				_CALLOUTWIDTH = 0;
				// With no callout, the type becomes Line instead of the Triangle set at the top of
				// this constructor, so the earlier defaults only stand for the fields that are not
				// overwritten here.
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
			_CALLOUTVISIBLE = false;
			_CALLOUTWIDTH = 1;
			_CALLOUTTYPE = CalloutType.Triangle;
			_CALLOUTCOLOR = ImGearService.ColorRed;
			_CALLOUTLINEVISIBLE = false;
			_CALLOUTLINESTYLE = PenStyle.Solid;

			// Position comes from the mark's X and Y and size from its Bounds, so both must
			// describe the same rectangle.
			SetRectangle(Mark.X, Mark.Y, Mark.Bounds.Width, Mark.Bounds.Height);

			if (null != Mark.Border)
			{
				if (null != Mark.Border.Color)
				{
					_BORDERVISIBLE = true;
					_BORDERCOLOR = ImGearService.GetRGB(Mark.Border.Color.Red, Mark.Border.Color.Green, Mark.Border.Color.Blue);
					_BORDERWIDTH = Mark.Border.Width;
					_BORDERSTYLE = Mark.Border.Style;
				}
				else
                {
					_BORDERVISIBLE = false;
					_BORDERCOLOR = ImGearService.ColorBlack;
					_BORDERWIDTH = 0;
					_BORDERSTYLE = PenStyle.Solid;
                }
			}
			else
            {
				_BORDERVISIBLE = false;
				_BORDERCOLOR = ImGearService.ColorBlack;
				_BORDERWIDTH = 0;
				_BORDERSTYLE = PenStyle.Solid;
            }

			if (null != Mark.FillColor)
			{
				_FILLCOLOR = ImGearService.GetRGB(Mark.FillColor.Red, Mark.FillColor.Green, Mark.FillColor.Blue);
				_FILLVISIBLE = true;
			}
			else
			{
				_FILLCOLOR = ImGearService.ColorBlack;
				_FILLVISIBLE = false;
			}

			OPACITY = Mark.Opacity;
			VISIBLE = Mark.Visible;
			// Unlike the XML constructor, the ID is formatted with the current culture.
			ID = Mark.Id.ToString();
			USERDATA = Mark.UserData;
			_TEXTVALUE = Mark.Text;
			_HORIZONTALALIGNMENT = Mark.AlignmentH;
			_VERTICALALIGNMENT = Mark.AlignmentV;
			_TEXTCOLOR = ImGearService.GetRGB(Mark.TextColor.Red, Mark.TextColor.Green, Mark.TextColor.Blue);
			_TEXTOPACITY = (double)Mark.TextOpacity;
			
			if (_TEXTOPACITY == -1)
            {
				_TEXTOPACITY = 255;
            }

			_TEXTORIENTATION = Mark.Orientation;
			_FONTNAME = Mark.FontName;
            _FONTSIZE = (double)Mark.FontSize;
			_FONTSTYLE = Mark.FontStyleART;

			if (null != Mark.Callout)
			{
				_CALLOUTVISIBLE = true;

				if (null != Mark.Callout.Line)
				{
					_CALLOUTLINEVISIBLE = true;

					if (null != Mark.Callout.Line.Color)
					{
						_CALLOUTCOLOR = ImGearService.GetRGB(Mark.Callout.Line.Color.Red, Mark.Callout.Line.Color.Green, Mark.Callout.Line.Color.Blue);
					}
					else
                    {
						if (_BORDERVISIBLE)
						{
							_CALLOUTCOLOR = _BORDERCOLOR;
						}
						else
                        {
							_CALLOUTCOLOR = ImGearService.ColorBlack;
							_CALLOUTLINEVISIBLE = false;
                        }
                    }

					_CALLOUTLINESTYLE = Mark.Callout.Line.Style;
					// No int truncation here, unlike the XML path, so fractional widths from the
					// mark object are kept.
					_CALLOUTWIDTH = Mark.Callout.Line.Width;
				}
				else
				{
					_CALLOUTLINEVISIBLE = false;
					_CALLOUTCOLOR = ImGearService.ColorBlack;
					_CALLOUTLINESTYLE = PenStyle.Solid;
					_CALLOUTWIDTH = 0;
				}

				_CALLOUTTYPE = Mark.Callout.Type;
				_CALLOUTPOINT = new PointF(Mark.Callout.X, Mark.Callout.Y);
			}
			else
			{
				_CALLOUTVISIBLE = false;
				_CALLOUTLINEVISIBLE = false;
				_CALLOUTCOLOR = ImGearService.ColorBlack;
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
			// These defaults differ from the parameterless constructor: red text, white fill,
			// Arial 11.5 and a visible border. Any key missing from the list keeps these values.
			_TEXTVALUE = string.Empty;
			_HORIZONTALALIGNMENT = AlignmentHorizontalModes.Left;
			_VERTICALALIGNMENT = AlignmentVerticleModes.Top;
			_TEXTCOLOR = ImGearService.ColorRed;
			_TEXTOPACITY = 255;
			_TEXTORIENTATION = OrientationModes.Top_Left;
			_FILLVISIBLE = true;
			_FILLCOLOR = ImGearService.ColorWhite;
			_FONTNAME = ImGearService.FontNameArial;
			_FONTSIZE = 11.5;
			_FONTSTYLE = FontStyles.Regular;
			_BORDERVISIBLE = true;

			// Common fields such as bounds, opacity and ID are read first; the text-specific keys
			// below may then override the defaults.
			GetCommonInformationFromSortedList(itemslist);

			ArrayList temp;

			if (itemslist.ContainsKey(ImGearService.KEYTEXTVALUE))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYTEXTVALUE];
				// Every value is an ArrayList whose first element is the string; an empty list
				// throws here.
				_TEXTVALUE = (string)temp[0];
			}

			if (itemslist.ContainsKey(ImGearService.KEYHORIZONTALALIGNMENT))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYHORIZONTALALIGNMENT];
				int b;
				// A value that fails to parse leaves b at 0, so the enum becomes its zero member
				// rather than keeping the default.
				int.TryParse((string)temp[0], out b);
				_HORIZONTALALIGNMENT = (AlignmentHorizontalModes)b;
			}

			if (itemslist.ContainsKey(ImGearService.KEYVERTICALALIGNMENT))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYVERTICALALIGNMENT];
				int b;
				int.TryParse((string)temp[0], out b);
				_VERTICALALIGNMENT = (AlignmentVerticleModes)b;
			}

			if (itemslist.ContainsKey(ImGearService.KEYTEXTCOLOR))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYTEXTCOLOR];
				_TEXTCOLOR = (string)temp[0];
			}

			if (itemslist.ContainsKey(ImGearService.KEYTEXTOPACITY))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYTEXTOPACITY];
				// 255 is the fallback when the opacity string cannot be read as a number.
				_TEXTOPACITY = ImGearService.GetDouble((string)temp[0], 255);
			}

			if (itemslist.ContainsKey(ImGearService.KEYTEXTORIENTATION))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYTEXTORIENTATION];
				int b;
				int.TryParse((string)temp[0], out b);
				_TEXTORIENTATION = (OrientationModes)b;
			}

			if (itemslist.ContainsKey(ImGearService.KEYFONTNAME))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYFONTNAME];
				_FONTNAME = (string)temp[0];
			}

			if (itemslist.ContainsKey(ImGearService.KEYFONTSIZE))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYFONTSIZE];
				_FONTSIZE = ImGearService.GetDouble((string)temp[0], 11.5);
			}

			if (itemslist.ContainsKey(ImGearService.KEYFONTSTYLE))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYFONTSTYLE];
				int b;
				int.TryParse((string)temp[0], out b);
				_FONTSTYLE = (FontStyles)b;
			}

			if (itemslist.ContainsKey(ImGearService.KEYFILLCOLOR))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYFILLCOLOR];
				_FILLCOLOR = (string)temp[0];
			}

			// The callout keys are only read when at least one visibility key is present.
			// Otherwise all callout fields keep their C# defaults, because this constructor sets
			// no callout defaults.
			if (itemslist.ContainsKey(ImGearService.KEYCALLOUTLINEVISIBLE) || 
				itemslist.ContainsKey(ImGearService.KEYCALLOUTVISIBLE))
			{
				if (itemslist.ContainsKey(ImGearService.KEYCALLOUTLINEVISIBLE))
				{
					temp = (ArrayList)itemslist[ImGearService.KEYCALLOUTLINEVISIBLE];
					string c = (string)temp[0];
					// Booleans are compared after lower-casing and trimming, so " True " counts as
					// true and any other text counts as false.
					c = c.ToLower(CultureInfo.InvariantCulture).Trim();

					if (c == ImGearService.TRUE)
					{
						_CALLOUTLINEVISIBLE = true;
					}
					else
					{
						_CALLOUTLINEVISIBLE = false;
					}
				}

				if (itemslist.ContainsKey(ImGearService.KEYCALLOUTVISIBLE))
				{
					temp = (ArrayList)itemslist[ImGearService.KEYCALLOUTVISIBLE];
					string c = (string)temp[0];
					c = c.ToLower(CultureInfo.InvariantCulture).Trim();

					if (c == ImGearService.TRUE)
						_CALLOUTVISIBLE = true;
					else
						_CALLOUTVISIBLE = false;
				}

				if (itemslist.ContainsKey(ImGearService.KEYCALLOUTCOLOR))
				{
					temp = (ArrayList)itemslist[ImGearService.KEYCALLOUTCOLOR];
					_CALLOUTCOLOR = (string)temp[0];
				}

				if (itemslist.ContainsKey(ImGearService.KEYCALLOUTLINESTYLE))
				{
					temp = (ArrayList)itemslist[ImGearService.KEYCALLOUTLINESTYLE];
					int b;
					int.TryParse((string)temp[0], out b);
					_CALLOUTLINESTYLE = (PenStyle)b;
				}

				if (itemslist.ContainsKey(ImGearService.KEYCALLOUTWIDTH))
				{
					temp = (ArrayList)itemslist[ImGearService.KEYCALLOUTWIDTH];
					// No fallback is passed here, unlike font size and opacity.
					_CALLOUTWIDTH = ImGearService.GetDouble((string)temp[0]);
				}

				if (itemslist.ContainsKey(ImGearService.KEYCALLOUTTYPE))
				{
					temp = (ArrayList)itemslist[ImGearService.KEYCALLOUTTYPE];
					int b;
					int.TryParse((string)temp[0], out b);
					_CALLOUTTYPE = (CalloutType)b;
				}

				// The point is reset to (0,0) so that a missing point key never leaves a stale
				// value.
				_CALLOUTPOINT = new PointF();

				if (itemslist.ContainsKey(ImGearService.KEYCALLOUTPOINT))
				{
					ArrayList calloutparent = (ArrayList)itemslist[ImGearService.KEYCALLOUTPOINT];
					// The callout point is a nested list holding x and y keys, each wrapped in its
					// own ArrayList; a missing x or y key throws on the cast.
					SortedList calloutpoint = (SortedList)calloutparent[0];
					ArrayList tmp1 = (ArrayList)calloutpoint[ImGearService.KEYPOINTX];
					ArrayList tmp2 = (ArrayList)calloutpoint[ImGearService.KEYPOINTY];
					_CALLOUTPOINT = new PointF(ImGearService.GetFloat((string)tmp1[0]), ImGearService.GetFloat((string)tmp2[0]));
				}
			}

			if (itemslist.ContainsKey(ImGearService.KEYBORDERVISIBLE))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYBORDERVISIBLE];
				string c = (string)temp[0];
				c = c.ToLower(CultureInfo.InvariantCulture).Trim();

				if (c == ImGearService.TRUE)
				{
					_BORDERVISIBLE = true;
				}
				else
				{
					_BORDERVISIBLE = false;
				}
			}

			if (itemslist.ContainsKey(ImGearService.KEYFILLVISIBLE))
			{
				temp = (ArrayList)itemslist[ImGearService.KEYFILLVISIBLE];
				string c = (string)temp[0];
				c = c.ToLower(CultureInfo.InvariantCulture).Trim();

				if (c == ImGearService.TRUE)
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
			// This opens an object whose first property is the namespace of the type. The format
			// braces are doubled so that one literal "{" is written.
			MarkInfo.AppendFormat(ImGearService.KEYOBJECTTYPE + "{{ \"{0}\":\"{1}\",", ImGearService.KEYTEXTMARK, typeof(TextMark).Namespace.ToString());

			base.GetMarkJsonStrings(ref MarkInfo);
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYBORDERVISIBLE, _BORDERVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			// Fill color is lower-cased without a null check, so a null fill color throws here.
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYFILLCOLOR, _FILLCOLOR.ToLower(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYFILLVISIBLE, _FILLVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

			int a = 0;
			string b;

			// a is passed by reference but its result is not used below; only the escaped text b
			// is written.
			b = ImGearService.ReplaceStringWithSpec(_TEXTVALUE, ref a);

			if (!string.IsNullOrEmpty(_TEXTVALUE))
			{
				MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYTEXTVALUE, b.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// This key is written without quotes, unlike every other key in the output.
				MarkInfo.AppendFormat(ImGearService.KEYTEXTVALUE + ":\"\",", "");
			}	

			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYHORIZONTALALIGNMENT, ((int)_HORIZONTALALIGNMENT).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYVERTICALALIGNMENT, ((int)_VERTICALALIGNMENT).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYTEXTCOLOR, _TEXTCOLOR.ToLower(CultureInfo.InvariantCulture));

			// A -1 opacity is written as an empty string instead of a number.
			if (_TEXTOPACITY != -1)
			{
				MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYTEXTOPACITY, _TEXTOPACITY.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				MarkInfo.AppendFormat("\"{0}\":\"\",", ImGearService.KEYTEXTOPACITY);
			}	

			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYTEXTORIENTATION, ((int)_TEXTORIENTATION).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYCALLOUTCOLOR, _CALLOUTCOLOR.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYCALLOUTLINEVISIBLE, _CALLOUTLINEVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYCALLOUTLINESTYLE, ((int)_CALLOUTLINESTYLE).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYCALLOUTWIDTH, _CALLOUTWIDTH.ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYCALLOUTTYPE, ((int)_CALLOUTTYPE).ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYCALLOUTVISIBLE, _CALLOUTVISIBLE.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));
			// The callout point is written as one "x;y" string, not as the nested x/y object that
			// the SortedList constructor reads.
			MarkInfo.AppendFormat("\"{0}\":\"{1};{2}\",", ImGearService.KEYCALLOUTPOINT, _CALLOUTPOINT.X.ToString(CultureInfo.InvariantCulture), _CALLOUTPOINT.Y.ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYFONTNAME, _FONTNAME.ToString(CultureInfo.InvariantCulture));
			MarkInfo.AppendFormat("\"{0}\":\"{1}\",", ImGearService.KEYFONTSIZE, _FONTSIZE.ToString(CultureInfo.InvariantCulture));
			// The last property has no comma. The trim below only matters if a trailing comma is
			// ever left by an edit.
			MarkInfo.AppendFormat("\"{0}\":\"{1}\"", ImGearService.KEYFONTSTYLE, ((int)_FONTSTYLE).ToString(CultureInfo.InvariantCulture));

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
			ImGearARTMarkObjectXML info = base.GetMarkObjectXmlObject();

			info.ItemElementName = ItemChoiceType.Text2;

			ImGearARTTextXML text2 = new ImGearARTTextXML();

			byte[] cRGB = null;

			// Only the flag is checked here; SetBorder builds the border from state held in the
			// base class.
			if (_BORDERVISIBLE)
			{
				text2.Border = AnnotationMark.SetBorder();
			}
			
			// Fill is written only when it is visible and has a color, so hidden fill leaves
			// FillColor null in the XML.
			if (_FILLVISIBLE && _FILLCOLOR != null)
			{
				text2.FillColor = new ImGearARTXMLrgb();
				cRGB = ImGearService.GetRGBfromString(_FILLCOLOR);
				text2.FillColor.Red = cRGB[0];
				text2.FillColor.Green = cRGB[1];
				text2.FillColor.Blue = cRGB[2];
			}

			text2.Bounds = base.GetBounds();

			// A callout element is written if either flag is set, so a visible line forces a
			// callout even when the callout itself is hidden.
			if (_CALLOUTVISIBLE || _CALLOUTLINEVISIBLE)
			{
				text2.Callout = new ImGearARTXMLcallout();

				if (_CALLOUTLINEVISIBLE)
				{
					text2.Callout.Line = new ImGearARTXMLline();
					if (_CALLOUTCOLOR != null)
					{
						text2.Callout.Line.Color = new ImGearARTXMLrgb();
						cRGB = ImGearService.GetRGBfromString(_CALLOUTCOLOR);
						text2.Callout.Line.Color.Red = cRGB[0];
						text2.Callout.Line.Color.Green = cRGB[1];
						text2.Callout.Line.Color.Blue = cRGB[2];
					}

					text2.Callout.Line.Style = (int)_CALLOUTLINESTYLE;
					// Convert.ToInt32 rounds half to even, so a width of 2.5 becomes 2 and 3.5
					// becomes 4.
					text2.Callout.Line.Width = Convert.ToInt32(_CALLOUTWIDTH);
				}

				text2.Callout.Type = (int)_CALLOUTTYPE;
				text2.Callout.X = Convert.ToInt32(_CALLOUTPOINT.X);
				text2.Callout.Y = Convert.ToInt32(_CALLOUTPOINT.Y);
			}

			text2.Font = new ImGearARTXMLfont();
			text2.Font.DisablePPM = false;
			text2.Font.Name = _FONTNAME;
			text2.Font.Size = (float)_FONTSIZE;
			text2.Font.Style = (int)_FONTSTYLE;
			text2.Orientation = (int)_TEXTORIENTATION;
			// This is the inverse of the nibble split in the XML constructor.
			text2.Alignment = (int)_HORIZONTALALIGNMENT | (int)_VERTICALALIGNMENT;
			text2.Pin = null;
			text2.Text = _TEXTVALUE;

			if (_TEXTCOLOR != null)
			{
				text2.TextColor = new ImGearARTXMLrgb();
				cRGB = ImGearService.GetRGBfromString(_TEXTCOLOR);
				text2.TextColor.Red = cRGB[0];
				text2.TextColor.Green = cRGB[1];
				text2.TextColor.Blue = cRGB[2];
			}

			// Fractional opacity is rounded to the nearest integer, with halves going to the even
			// value.
			text2.TextOpacity = Convert.ToInt32(_TEXTOPACITY);
			text2.TextType = 0;
			text2.Mark = new ImGearARTMarkXML();
			text2.Mark.Visible = this.VISIBLE;
			text2.Mark.Type = (int)MarkType.Text;
			text2.Mark.UserData = string.Empty;
			text2.Opacity = Convert.ToInt32(this.OPACITY);

			info.Item = text2;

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
			// Only textColor is initialized; borderColor and fillColor are assigned before each
			// use inside their branches.
			ImGearRGBQuad borderColor, fillColor, textColor = new ImGearRGBQuad(0x00, 0x00, 0x00, 0x00);
			PenStyle borderStyle;
			ImGearARTCallout artCallOut = null;
			ImGearARTBorder artBorder = null;
			int borderwidth = 0, opacity;

			opacity = Convert.ToInt32(this.OPACITY);

			// Set the properties for the ImGearARTText Object
			artBounds.Left = Convert.ToInt32(Rectangle.X);
			artBounds.Top = Convert.ToInt32(Rectangle.Y);
			// Right and Bottom are built from the rounded left and top plus the rounded size, so
			// each part is rounded on its own.
			artBounds.Right = artBounds.Left + Convert.ToInt32(Rectangle.Width);
			artBounds.Bottom = artBounds.Top + Convert.ToInt32(Rectangle.Height);

			if (_TEXTCOLOR != null)
			{
				byte[] tempRGB = ImGearService.GetRGBfromString(_TEXTCOLOR);
				// The fourth byte of the quad is set to zero for text color.
				textColor = new ImGearRGBQuad(tempRGB[0], tempRGB[1], tempRGB[2], 0x00);
			}

			returnedMark = new ImGearARTText(artBounds, _TEXTVALUE, textColor);

			// Set the properties on the returned ImGearARTText object
			returnedMark.FontName = _FONTNAME;
			returnedMark.FontSize = (float)_FONTSIZE;
			returnedMark.FontStyleART = _FONTSTYLE;
			returnedMark.Orientation = _TEXTORIENTATION;
			returnedMark.AlignmentH = _HORIZONTALALIGNMENT;
			returnedMark.AlignmentV = _VERTICALALIGNMENT;
			returnedMark.TextType = ImGearARTTextType.Normal;

			// Fill is applied only when the border is visible too, so turning the border off also
			// drops the fill on this mark object, though not in the XML output.
			if (_FILLVISIBLE && _FILLCOLOR != null && _BORDERVISIBLE)
			{
				byte[] tempRGB = ImGearService.GetRGBfromString(_FILLCOLOR);
				fillColor = new ImGearRGBQuad(tempRGB[0], tempRGB[1], tempRGB[2]);
				returnedMark.FillColor = fillColor;
			}

			if (_BORDERVISIBLE)
			{
				borderStyle = _BORDERSTYLE;
				borderwidth = Convert.ToInt32(_BORDERWIDTH);
				byte[] tempRGB = ImGearService.GetRGBfromString(_BORDERCOLOR);
				borderColor = new ImGearRGBQuad(tempRGB[0], tempRGB[1], tempRGB[2]);
				artBorder = new ImGearARTBorder(borderColor, borderwidth, borderStyle);
				returnedMark.Border = artBorder;
				// Border shading is always turned off whenever a border is set.
				returnedMark.BorderShading = false;
			}

			if (_CALLOUTVISIBLE || _CALLOUTLINEVISIBLE)
			{
				PointF tempPoint = _CALLOUTPOINT;
				int pointXValue = Convert.ToInt32(tempPoint.X);
				int pointYValue = Convert.ToInt32(_CALLOUTPOINT.Y);

				artCallOut = new ImGearARTCallout(_CALLOUTTYPE, pointXValue, pointYValue);

				if (_CALLOUTLINEVISIBLE)
				{
					byte[] tempRGB;

					if (_CALLOUTCOLOR != null)
					{
						tempRGB = ImGearService.GetRGBfromString(_CALLOUTCOLOR);
					}
					else
					{
						tempRGB = ImGearService.GetRGBfromString(null);
					}

					// The callout constructor may or may not create a line, so both cases are
					// handled: a new border, or the existing line updated in place.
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

					artCallOut.Line.Style = _CALLOUTLINESTYLE;
				}

				returnedMark.Callout = artCallOut;
			}

			// A zero or negative opacity leaves the mark at its own default opacity instead of
			// making it transparent.
			if (opacity > 0)
			{
				returnedMark.Opacity = opacity;
			}

			returnedMark.Visible = this.VISIBLE;

			return returnedMark;
		}

		/// <summary>
		/// Class to house all of the CallOut properties for the TextMark.
		/// </summary>
		public class CallOut
		{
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
				// Unlike TextMark, a new CallOut starts as visible.
				_CALLOUTVISIBLE = true;
				_CALLOUTWIDTH = 1;
				_CALLOUTTYPE = CalloutType.Triangle;
				_CALLOUTCOLOR = ImGearService.ColorRed;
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
