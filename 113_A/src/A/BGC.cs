/*
 * Turns spreadsheet number formats into the text a cell shows, and gathers WPF helpers for text,
 * style and layout. G builds a UUC from an OpenXML NumberingFormat or a built-in id and adds it to
 * a style as a GRC.S setter. Later, H uses that UUC to rewrite each run of a cell, turning serial
 * numbers into dates or elapsed time, and marking negative values red or text values left-aligned.
 * VUC passes one cell's text to a WPF text formatter as a single run. WUC holds stateless
 * conversions, and XUC and BVC hold nullable margins that widen a bounds object.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace A
{
	internal class UUC
	{
		private uint _id;
		private string _code;
		private DocumentFormat.OpenXml.Spreadsheet.NumberingFormat _openXmlElement;
		/// <summary>
		/// Date system used by ToDateTime; it starts as TUC.B and is overwritten from the context
		/// settings each time H runs.
		/// </summary>
		private TUC _baseDate = TUC.B;

		public UUC()
			:base()
		{
		}

		/// <summary>
		/// The date that serial 1 maps to in each date system; ToDateTime uses the TUC.A entry for
		/// any TUC value not listed here.
		/// </summary>
		private static readonly System.Collections.Generic.IDictionary<TUC, DateTime> BaseDates = new System.Collections.Generic.Dictionary<TUC, DateTime>() { { TUC.A, new DateTime(1899, 12, 31) }, { TUC.B, new DateTime(1900, 1, 1) }, { TUC.C, new DateTime(1904, 1, 2) } };

		internal uint Id
		{
			get { return _id; }
			private set { _id = value; }
		}

		internal string Code
		{
			get { return _code; }
			private set { _code = value; }
		}

		internal DocumentFormat.OpenXml.Spreadsheet.NumberingFormat OpenXmlElement
		{
			get { return _openXmlElement; }
			private set { _openXmlElement = value; }
		}

		/// <summary>
		/// True when Id is in GetBuiltInCode's table; H uses it to choose between FormatBuiltIn and
		/// FormatCustom.
		/// </summary>
		private bool IsBuiltIn
		{
			get { return GetBuiltInCode(Id) != string.Empty; }
		}

		/// <summary>
		/// A null numberingFormat adds no setter; a missing id or format code leaves Id at 0 or
		/// Code at null.
		/// </summary>
		internal static void G(DocumentFormat.OpenXml.Spreadsheet.NumberingFormat numberingFormat, CYC style, FPC context)
		{
			UUC format = null;
			if (numberingFormat != null)
			{
				format = new UUC();
				format.OpenXmlElement = numberingFormat;
				if (numberingFormat.NumberFormatId != null)
				{
					if (numberingFormat.NumberFormatId.HasValue)
					{
						format.Id = numberingFormat.NumberFormatId.Value;
					}
				}
				if (numberingFormat.FormatCode != null)
				{
					if (numberingFormat.FormatCode.HasValue)
					{
						format.Code = numberingFormat.FormatCode.Value;
					}
				}
				style.Setters.Add(NQC.G(GRC.S, format));
			}
		}

		/// <summary>
		/// Takes Code from GetBuiltInCode and leaves OpenXmlElement null; ids outside that table,
		/// such as 5 or 23, add no setter.
		/// </summary>
		internal static void G(uint formatId, CYC style, FPC context)
		{
			UUC format = null;
			if (formatId >= 0 && GetBuiltInCode(formatId) != string.Empty)
			{
				format = new UUC();
				format.OpenXmlElement = null;
				format.Id = formatId;
				format.Code = GetBuiltInCode(formatId);
				style.Setters.Add(NQC.G(GRC.S, format));
			}
		}

		/// <summary>
		/// Rewrites every run of cell in place; built-in ids go through FormatBuiltIn, and all
		/// other ids go through FormatCustom.
		/// </summary>
		internal void H(BAD cell, FPC context)
		{
			// This must be set before any run is formatted, since every date conversion below
			// reads _baseDate.
			_baseDate = context.Settings.BaseDateCompatibility;
			foreach (WTC run in cell.Content)
			{
				var text = run.BindingElement.InnerText;
				var formatted = text;
				if (IsBuiltIn)
				{
					bool isNegative = false;
					bool isText = false;
					formatted = FormatBuiltIn(text, out isNegative, out isText);
					// Only ids 38 and 40 can set isNegative; P is then called on the FRC.N setter
					// that R finds, before the red brush setter is added.
					if (isNegative)
					{
						cell.Style.P(cell.Style.R(FRC.N), false);
						cell.Style.Setters.Add(NQC.G(FRC.N, Brushes.Red));
					}
					if (isText)
					{
						if (cell.Style.OpenXmlStyle != null)
						{
							if (cell.Style.OpenXmlStyle is DocumentFormat.OpenXml.Spreadsheet.CellFormat)
							{
								var cellFormat = cell.Style.OpenXmlStyle as DocumentFormat.OpenXml.Spreadsheet.CellFormat;
								// Left alignment is forced only when ApplyAlignment is absent or
								// explicitly false, so a format that turns alignment on keeps its
								// own.
								if (cellFormat.ApplyAlignment == null || (cellFormat.ApplyAlignment != null && cellFormat.ApplyAlignment.HasValue && !cellFormat.ApplyAlignment.Value))
								{
									cell.Style.P(cell.Style.R(BZC.AC), false);
									cell.Style.Setters.Add(NQC.G(BZC.AC, TextAlignment.Left));
								}
							}
						}
					}
				}
				else
				{
					var custom = FormatCustom(text);
					if (!String.IsNullOrEmpty(custom))
					{
						formatted = custom;
					}
				}
				// The result goes both to the run's element and to cell.Text; with several runs,
				// cell.Text ends up holding the last run's text.
				cell.Text = run.BindingElement.InnerText = formatted;
			}
		}

		/// <summary>
		/// Ids not listed here, for example 5 to 8 or 23 to 36, give string.Empty, which G and
		/// IsBuiltIn treat as not built in.
		/// </summary>
		private static string GetBuiltInCode(uint formatId)
		{
			string code = string.Empty;
			switch (formatId)
			{
				case 0:
					code = WFD.B(12923); break;
				case 1:
					code = WFD.B(63); break;
				case 2:
					code = WFD.B(12938); break;
				case 3:
					code = WFD.B(12947); break;
				case 4:
					code = WFD.B(12958); break;
				case 9:
					code = WFD.B(12975); break;
				case 10:
					code = WFD.B(12980); break;
				case 11:
					code = WFD.B(12991); break;
				case 12:
					code = WFD.B(13008); break;
				case 13:
					code = WFD.B(13019); break;
				case 14:
					code = WFD.B(13034); break;
				case 15:
					code = WFD.B(13051); break;
				case 16:
					code = WFD.B(13068); break;
				case 17:
					code = WFD.B(13079); break;
				case 18:
					code = WFD.B(13092); break;
				case 19:
					code = WFD.B(13107); break;
				case 20:
					code = WFD.B(13128); break;
				case 21:
					code = WFD.B(13137); break;
				case 22:
					code = WFD.B(13152); break;
				case 37:
				case 38:
					code = WFD.B(13179); break;
				case 39:
				case 40:
					code = WFD.B(13206); break;
				case 45:
					code = WFD.B(13245); break;
				case 46:
					code = WFD.B(13256); break;
				case 47:
					code = WFD.B(13275); break;
				case 48:
					code = WFD.B(13290); break;
				case 49:
					code = WFD.B(13307); break;
			}
			return code;
		}

		/// <summary>
		/// Serial 1 is the BaseDates entry. For TUC.B, serials of 61 and above lose one day first,
		/// so 61 becomes 60 and gives 1 January 1900 plus 59 days, which is 1 March 1900. A
		/// fraction carries into the time of day, so 1.5 gives noon.
		/// </summary>
		private static DateTime ToDateTime(double serial, TUC baseDate)
		{
			if (baseDate == TUC.B)
			{
				if (serial >= 61)
				{
					serial -= 1;
				}
			}
			DateTime start;
			if (!UUC.BaseDates.TryGetValue(baseDate, out start))
			{
				start = UUC.BaseDates[TUC.A];
			}
			return start.AddDays(serial - 1);
		}

		/// <summary>
		/// Number ids format the parsed value with Code, date ids convert it through ToDateTime, 46
		/// shows elapsed time, and 49 keeps the text but sets isText. Built-in ids missing from
		/// this switch, such as 0, 12 and 13, return the text unchanged.
		/// </summary>
		private string FormatBuiltIn(string text, out bool isNegative, out bool isText)
		{
			isNegative = false;
			isText = false;
			double value;
			int intValue;
			// double.TryParse uses the current culture; if it and int.TryParse both fail, value is
			// 0, so non-numeric text formats as zero or as a base date.
			if (!double.TryParse(text, out value))
			{
				int.TryParse(text, out intValue);
				value = Convert.ToDouble(intValue);
			}
			string result = text;
			switch (Id)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 9:
				case 10:
				case 11:
				case 37:
				case 39:
				case 48:
					result = value.ToString(Code); break;
				case 38:
				case 40:
					isNegative = value < 0;
					result = value.ToString(Code); break;
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 45:
				case 47:
					DateTime date = ToDateTime(value, _baseDate);
					result = date.ToString(Code); break;
				case 46:
					// Both ends start on the same date, so elapsed equals value days: 1.5 gives 36
					// hours, 0 minutes, 0 seconds, since TotalHours is truncated rather than
					// wrapped at 24.
					DateTime start = ToDateTime(0, _baseDate);
					DateTime end = ToDateTime(0, _baseDate);
					end = end.AddDays(value);
					TimeSpan elapsed = end.Subtract(start);
					result = string.Format(WFD.B(13310), (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds); break;
				case 49:
					isText = true; break;
			}
			return result;
		}

		/// <summary>
		/// Compares Code with fixed strings: the first group formats with Code itself, the second
		/// with one shared pattern, and the last three convert to dates with fixed patterns. Any
		/// other code returns the text unchanged, which H keeps.
		/// </summary>
		private string FormatCustom(string text)
		{
			double value;
			int intValue;
			if (!double.TryParse(text, out value))
			{
				int.TryParse(text, out intValue);
				value = Convert.ToDouble(intValue);
			}
			string result = text;
			string code = Code;
			if (code == WFD.B(13351) || code == WFD.B(12938) || code == WFD.B(13358) || code == WFD.B(13369) || code == WFD.B(13382))
			{
				result = value.ToString(Code);
			}
			else if (code == WFD.B(13397) || code == WFD.B(13595) || code == WFD.B(13618))
			{
				result = value.ToString(WFD.B(5136));
			}
			else if (code == WFD.B(13677))
			{
				var date = ToDateTime(value, _baseDate);
				result = date.ToString(WFD.B(13804));
			}
			else if (code == WFD.B(13694))
			{
				var date = ToDateTime(value, _baseDate);
				result = date.ToString(WFD.B(5128));
			}
			else if (code == WFD.B(13759))
			{
				var date = ToDateTime(value, _baseDate);
				result = date.ToString(WFD.B(13817));
			}
			return result;
		}
	}

	/// <summary>
	/// C must be assigned before a formatter calls GetTextRun, which reads _cell directly.
	/// </summary>
	internal class VUC : System.Windows.Media.TextFormatting.TextSource
	{
		private BAD _cell;
		private FPC _context;

		public VUC(FPC context)
		{
			this._context = context;
		}

		public BAD C
		{
			set { this._cell = value; }
		}

		/// <summary>
		/// An index inside the text gives one XTC run from that index to the end, styled from the
		/// cell's style. An index at or past the end gives a paragraph end of length 1, so empty
		/// text yields only that.
		/// </summary>
		public override System.Windows.Media.TextFormatting.TextRun GetTextRun(int textSourceCharacterIndex)
		{
			if (textSourceCharacterIndex < this._cell.Text.Length)
			{
				return new XTC(this._cell.Text, textSourceCharacterIndex, this._cell.Text.Length - textSourceCharacterIndex, new CAD(this._cell.Style, _context), this._cell);
			}
			return new System.Windows.Media.TextFormatting.TextEndOfParagraph(1);
		}

		/// <summary>
		/// Throws NotImplementedException; the next override does the same with the same message.
		/// </summary>
		public override System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
		{
			throw new System.NotImplementedException(WFD.B(4033));
		}

		public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
		{
			throw new NotImplementedException(WFD.B(4033));
		}
	}

	internal static class WUC
	{
		public const int A = 9525;
		public static readonly double B = 1.3333333333333333;

		/// <summary>
		/// Parses with the invariant culture, halves the value, then multiplies by B (4/3): "9"
		/// gives 4.5 and then 6.
		/// </summary>
		public static double C(string value)
		{
			double halved = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture) / 2d;
			return halved * B;
		}

		/// <summary>
		/// Returns null instead of throwing when the converter rejects the tag with
		/// ArgumentException or NotSupportedException.
		/// </summary>
		public static System.Windows.Markup.XmlLanguage D(string language)
		{
			try
			{
				return new System.Windows.Markup.XmlLanguageConverter().ConvertFromInvariantString(language) as System.Windows.Markup.XmlLanguage;
			}
			catch (ArgumentException)
			{
				return null;
			}
			catch (NotSupportedException)
			{
				return null;
			}
		}

		/// <summary>
		/// With the invariant culture, '.' is always the decimal separator; malformed text throws
		/// FormatException.
		/// </summary>
		public static double E(string value)
		{
			return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static int F(string value)
		{
			return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// For example, 50000 gives 0.5.
		/// </summary>
		public static double G(int value)
		{
			return value / 100000d;
		}

		/// <summary>
		/// For example, 5400000 gives 90.
		/// </summary>
		public static double H(int value)
		{
			return value / 60000d;
		}

		/// <summary>
		/// Null or empty gives opaque black. The WFD.B(1573) keyword, matched in any case, gives
		/// fully transparent. A WFD.B(13820) prefix goes through ColorConverter. Anything else is
		/// read as hex, with alpha set to 255.
		/// </summary>
		public static System.Windows.Media.Color I(string color)
	{
			if (string.IsNullOrEmpty(color))
			{
				return new System.Windows.Media.Color() { A=255, R=0, G=0, B=0 };
	}
			if (string.Compare(color, WFD.B(1573), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return new System.Windows.Media.Color() { A=0, R=0, G=0, B=0 };
			}
			if (color.StartsWith(WFD.B(13820), StringComparison.Ordinal))
{
				return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color);
}
			// Only the low 24 bits are used: "FF8000" gives R 255, G 128, B 0, and the top byte of
			// an eight-digit value is dropped. Non-hex text throws FormatException.
			uint rgb = Convert.ToUInt32(color, 16);
			return new System.Windows.Media.Color() { A=255, R=(byte)((rgb >> 0x10) & 0xff), G=(byte)((rgb >> 8) & 0xff), B=(byte)(rgb & 0xff) };
		}

		/// <summary>
		/// Without the converter, the result is the WFD.B(13820) prefix followed by R, G and B,
		/// each formatted with WFD.B(13823); alpha is left out.
		/// </summary>
		public static string J(System.Windows.Media.Color color, bool useConverter)
		{
			if (useConverter)
			{
				return new System.ComponentModel.TypeConverter().ConvertToString(color);
			}
			string result = WFD.B(13820);
			result += color.R.ToString(WFD.B(13823), System.Globalization.CultureInfo.InvariantCulture);
			result += color.G.ToString(WFD.B(13823), System.Globalization.CultureInfo.InvariantCulture);
			result += color.B.ToString(WFD.B(13823), System.Globalization.CultureInfo.InvariantCulture);
			return result;
		}

		/// <summary>
		/// Splits Source on WFD.B(1644), drops empty pieces and quotes each name, so a source
		/// naming A and B gives 'A','B'; with no names the result is empty.
		/// </summary>
		public static string J(System.Windows.Media.FontFamily fontFamily)
		{
			string result = string.Empty;
			var names = fontFamily.Source.Split(new string[] { WFD.B(1644) }, StringSplitOptions.RemoveEmptyEntries);
			if (names == null || names.Length == 0)
			{
				return result;
			}
			for (int i = 0; i < names.Length; i++)
			{
				result = result + '\'' + names[i] + '\'';
				if (i < names.Length - 1)
				{
					result += ',';
				}
			}
			return result;
		}

		/// <summary>
		/// This overload and the ones after it map known values to fixed strings and fall back to
		/// WFD.B(14064), except FontCapitals, where every value but SmallCaps gives WFD.B(13828).
		/// </summary>
		public static string J(System.Windows.FontStretch stretch)
		{
			if (stretch == FontStretches.Normal)
			{
				return WFD.B(13828);
			}
			if (stretch == FontStretches.Condensed)
			{
				return WFD.B(13841);
			}
			if (stretch == FontStretches.Expanded)
			{
				return WFD.B(13860);
			}
			if (stretch == FontStretches.ExtraCondensed)
			{
				return WFD.B(13877);
			}
			if (stretch == FontStretches.ExtraExpanded)
			{
				return WFD.B(13908);
			}
			if (stretch == FontStretches.Medium)
			{
				return WFD.B(13937);
			}
			if (stretch == FontStretches.SemiCondensed)
			{
				return WFD.B(13948);
			}
			if (stretch == FontStretches.SemiExpanded)
			{
				return WFD.B(13977);
			}
			if (stretch == FontStretches.UltraCondensed)
			{
				return WFD.B(14004);
			}
			if (stretch == FontStretches.UltraExpanded)
			{
				return WFD.B(14035);
			}
			return WFD.B(14064);
		}

		public static string J(System.Windows.FontStyle style)
		{
			if (style == FontStyles.Normal)
			{
				return WFD.B(13828);
			}
			if (style == FontStyles.Italic)
			{
				return WFD.B(10106);
			}
			if (style == FontStyles.Oblique)
			{
				return WFD.B(14079);
			}
			return WFD.B(14064);
		}

		public static string J(System.Windows.FontWeight weight)
		{
			// Weights that are tested together share one result string.
			if (weight == FontWeights.Normal || weight == FontWeights.Regular)
			{
				return WFD.B(13828);
			}
			if (weight == FontWeights.Bold)
			{
				return WFD.B(10097);
			}
			if (weight == FontWeights.ExtraBlack || weight == FontWeights.UltraBlack)
			{
				return WFD.B(14094);
			}
			if (weight == FontWeights.Black || weight == FontWeights.Heavy)
			{
				return WFD.B(14101);
			}
			if (weight == FontWeights.ExtraBold || weight == FontWeights.UltraBold)
			{
				return WFD.B(14108);
			}
			if (weight == FontWeights.SemiBold || weight == FontWeights.DemiBold)
			{
				return WFD.B(14115);
			}
			if (weight == FontWeights.Medium)
			{
				return WFD.B(14122);
			}
			if (weight == FontWeights.Light)
			{
				return WFD.B(14129);
			}
			if (weight == FontWeights.ExtraLight || weight == FontWeights.UltraLight)
			{
				return WFD.B(14136);
			}
			if (weight == FontWeights.Thin)
			{
				return WFD.B(14143);
			}
			return WFD.B(14064);
		}

		public static string J(System.Windows.FontCapitals capitals)
		{
			switch (capitals)
			{
				case FontCapitals.SmallCaps:
					return WFD.B(14150);

				default:
					return WFD.B(13828);
			}
		}

		public static string J(FlowDirection direction)
		{
			switch (direction)
			{
				case FlowDirection.LeftToRight:
					return WFD.B(14171);

				case FlowDirection.RightToLeft:
					return WFD.B(14178);

				default:
					return WFD.B(14064);
			}
		}

		/// <summary>
		/// Rounds to a multiple of step: value 7 with step 5 gives 5 rounding down or 10 rounding
		/// up; a zero step returns value unchanged.
		/// </summary>
		public static double K(double value, double step, bool roundUp)
		{
			if (step == 0d)
			{
				return value;
			}
			if (roundUp == false)
			{
				return Math.Floor(value / step) * step;
			}
			return Math.Ceiling(value / step) * step;
		}

		/// <summary>
		/// Clamps value into [min, max]; min is checked first, so if min exceeds max, any value
		/// below min returns min.
		/// </summary>
		public static double L(double min, double value, double max)
		{
			if (value < min)
			{
				return min;
			}
			else if (value > max)
			{
				return max;
			}
			else
			{
				return value;
			}
		}
	}

	/// <summary>
	/// Four nullable margins; E skips sides that are null and sides that are zero alike.
	/// </summary>
	internal class XUC
	{
		private double? _left;
		private double? _top;
		private double? _right;
		private double? _bottom;

		public XUC(double? margin)
		{
			this.Left = this.Top = this.Right = this.Bottom = margin;
		}

		public XUC(double? left, double? top, double? right, double? bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		public double? Left
		{
			get { return this._left; }
			set { this._left = value; }
		}

		public double? Top
		{
			get { return this._top; }
			set { this._top = value; }
		}

		public double? Right
		{
			get { return this._right; }
			set { this._right = value; }
		}

		public double? Bottom
		{
			get { return this._bottom; }
			set { this._bottom = value; }
		}

		/// <summary>
		/// Left and top move the origin back and add the same amount to the size, so the far edge
		/// stays put; right and bottom only add size. Left 2 on X 10, Width 100 gives X 8, Width
		/// 102.
		/// </summary>
		public void E(XDD bounds)
		{
			if (Left != null)
			{
				if (Left.Value != 0)
				{
					bounds.X -= this.Left.Value;
					bounds.Width += this.Left.Value;
				}
			}
			if (Top != null)
			{
				if (Top.Value != 0)
				{
					bounds.Y -= this.Top.Value;
					bounds.Height += this.Top.Value;
				}
			}
			if (Right != null)
			{
				if (Right.Value != 0)
				{
					bounds.Width += this.Right.Value;
				}
			}
			if (Bottom != null)
			{
				if (Bottom.Value != 0)
				{
					bounds.Height += this.Bottom.Value;
				}
			}
		}
	}

	internal class BVC
	{
		private AVC _style;
		private XUC _margin;

		public BVC(AVC style, double left, double top, double right, double bottom)
		{
			this.Style = style;
			this.Margin = new XUC(left, top, right, bottom);
		}

		public AVC Style
		{
			get { return this._style; }
			set { this._style = value; }
		}

		public XUC Margin
		{
			get { return this._margin; }
			set { this._margin = value; }
		}

		/// <summary>
		/// True only for AVC.B and AVC.C.
		/// </summary>
		public bool C
		{
			get
			{
				switch (this.Style)
				{
					case AVC.B:
					case AVC.C:
						return true;

					default:
						return false;
				}
			}
		}
	}
}
