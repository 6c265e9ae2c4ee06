using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using WDrawing = System.Drawing;
using WShapes = System.Windows.Shapes;
using WMedia = System.Windows.Media;
using WVisual = System.Windows.Media.Visual;

namespace Drarivan.ImagXpressFormats.Office.Net.OpenXml.Data
{
	/// <summary>
	/// Represents the text format.
	/// </summary>
	internal partial class TextBaseFormat
	{
		private TextFontType _latinFont;
		private TextFontType _eastAsianFont;
		private TextFontType _complexScriptFont;
		private TextFontType _symbolFont;
		private AbstractColor _color;
		private SolidFill _solidFill;
		private GradientFill _gradientFill;
		private UnderlineFill _underlineFill;
		private TextFormattingObject _parent;
		private bool _isBold;
		private bool _isItalic;
		private TextStrikeValues _strike;
		private TextUnderlineValues _underline;
		private double _fontSize;
		private uint _kerning;
		private double _baseline;
		private AbstractColor _fontReferenceText;
		private TextCapsValues _cap;
		private bool _isHyperlink;
		private bool _useSymbolFont;

		#region Constructors

		/// <summary>
		/// A new format starts at 18 points, not bold, not italic, no strike, underline or caps,
		/// and with every font and color slot empty so that GetBrush and GetFont fall back to theme
		/// values.
		/// </summary>
		public TextBaseFormat(TextFormattingObject parent)
		{
			this.Parent = parent;
			this.IsBold = false;
			this.IsItalic = false;
			this.Strike = TextStrikeValues.NoStrike;
			this.Underline = TextUnderlineValues.None;
			this._fontSize = 18d;
			this._kerning = 0;
			this._baseline = 0;
			_latinFont = null;
			_eastAsianFont = null;
			_complexScriptFont = null;
			_symbolFont = null;
			_color = null;
			_solidFill = null;
			_gradientFill = null;
			_underlineFill = null;
			_fontReferenceText = null;
			this._cap = TextCapsValues.None;
			this.IsHyperlink = false;
		}

		/// <summary>
		/// Font slots are cloned because Set(TableCellTextStyle) and Set(BulletFormat) reassign
		/// them. Color and fill objects are shared by reference with the source, so they must be
		/// treated as read-only. UseSymbolFont is not copied and resets to false in the copy.
		/// </summary>
		public TextBaseFormat(TextBaseFormat source)
		{
			this._parent = source._parent;
			this.IsBold = source.IsBold;
			this.IsItalic = source.IsItalic;
			this.Strike = source.Strike;
			this.Underline = source.Underline;
			this._fontSize = source._fontSize;
			this._kerning = source._kerning;
			this._baseline = source._baseline;
			_latinFont = source._latinFont != null ? (TextFontType)source._latinFont.Clone() : null;
			_eastAsianFont = source._eastAsianFont != null ? (TextFontType)source._eastAsianFont.Clone() : null;
			_complexScriptFont = source._complexScriptFont != null ? (TextFontType)source._complexScriptFont.Clone() : null;
			_symbolFont = source._symbolFont != null ? (TextFontType)source._symbolFont.Clone() : null;
			_color = source._color;
			_solidFill = source._solidFill;
			_gradientFill = source._gradientFill;
			_underlineFill = source._underlineFill;
			_fontReferenceText = source._fontReferenceText;
			this._cap = source._cap;
			this._isHyperlink = source._isHyperlink;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets the parent text object.
		/// </summary>
		public TextFormattingObject Parent
		{
			get { return this._parent; }
			internal set { this._parent = value; }
		}

		/// <summary>
		/// Gets if the text is bold.
		/// </summary>
		public bool IsBold
		{
			get { return this._isBold; }
			private set { this._isBold = value; }
		}

		/// <summary>
		/// Gets if the text is italic.
		/// </summary>
		public bool IsItalic
		{
			get { return this._isItalic; }
			private set { this._isItalic = value; }
		}

		/// <summary>
		/// Gets and sets the text strike type.
		/// </summary>
		public TextStrikeValues Strike
		{
			get { return this._strike; }
			private set { this._strike = value; }
		}

		/// <summary>
		/// Gets and sets the text underline type.
		/// </summary>
		public TextUnderlineValues Underline
		{
			get { return this._underline; }
			private set { this._underline = value; }
		}

		/// <summary>
		/// Gets and sets the font size. This size is in points.
		/// </summary>
		public double FontSize
		{
			get { return this._fontSize; }
			private set { this._fontSize = value; }
		}

		/// <summary>
		/// Gets or sets the kerning. This value is the minimum font size.
		/// </summary>
		public uint Kerning
		{
			get { return this._kerning; }
			private set { this._kerning = value; }
		}

		/// <summary>
		/// Gets or sets the baseline. The baseline will put a subta or super script.
		/// </summary>
		public double Baseline
		{
			get { return this._baseline; }
			private set { this._baseline = value; }
		}

		/// <summary>
		/// Such a color on theme.
		/// </summary>
		public AbstractColor FontReferenceColor
		{
			get { return this._fontReferenceText; }
			private set { this._fontReferenceText = value; }
		}

		/// <summary>
		/// Get and sets the text capitalized.
		/// </summary>
		public TextCapsValues Cap
		{
			get { return this._cap; }
			private set { this._cap = value; }
		}

		/// <summary>
		/// Gets and sets that the text is hyperlink.
		/// </summary>
		public bool IsHyperlink
		{
			get { return this._isHyperlink; }
			private set { this._isHyperlink = value; }
		}

		/// <summary>
		/// Use symbol font (Wingdings, Webdings, ... ) for a specified range.
		/// </summary>
		public bool UseSymbolFont
		{
			get { return this._useSymbolFont; }
			set { this._useSymbolFont = value; }
		}

		#endregion

		/// <summary>
		/// Clone a text format.
		/// </summary>
		/// <returns></returns>
		public TextBaseFormat Clone()
		{
			TextBaseFormat clone = new TextBaseFormat(this);
			return clone;
		}
		/// <summary>
		/// Set the text format via fontrefenence.
		/// </summary>
		/// <param name="e"></param>
		public void Set(FontReference e)
		{
			// Each color overload makes the theme color win by clearing solid and gradient fills,
			// because GetBrush checks those fills before FontReferenceColor. A null argument
			// leaves the format unchanged.
			if(e == null) return;
			this.FontReferenceColor = new AbstractColor(e);
			this._solidFill = null;
			this._gradientFill = null;
		}
		/// <summary>
		/// Set the text format via schemecolor.
		/// </summary>
		/// <param name="e"></param>
		public void Set(SchemeColor e)
		{
			if(e == null) return;
			this.FontReferenceColor = new AbstractColor(e);
			this._solidFill = null;
			this._gradientFill = null;
		}
		/// <summary>
		/// Set the text format via systemcolor.
		/// </summary>
		/// <param name="e"></param>
		public void Set(SystemColor e)
		{
			if(e == null) return;
			this.FontReferenceColor = new AbstractColor(e);
			this._solidFill = null;
			this._gradientFill = null;
		}
		/// <summary>
		/// Set the text format via presentcolor.
		/// </summary>
		/// <param name="e"></param>
		public void Set(PresetColor e)
		{
			if(e == null) return;
			this.FontReferenceColor = new AbstractColor(e);
			this._solidFill = null;
			this._gradientFill = null;
		}
		/// <summary>
		/// Set the text format via rgbcolormodelhex.
		/// </summary>
		/// <param name="e"></param>
		public void Set(RgbColorModelHex e)
		{
			if(e == null) return;
			this.FontReferenceColor = new AbstractColor(e);
			this._solidFill = null;
			this._gradientFill = null;
		}
		/// <summary>
		/// Set the text format via rgbcolormodelpercentage.
		/// </summary>
		/// <param name="e"></param>
		public void Set(RgbColorModelPercentage e)
		{
			if(e == null) return;
			this.FontReferenceColor = new AbstractColor(e);
			this._solidFill = null;
			this._gradientFill = null;
		}
		/// <summary>
		/// Set the text format via hslcolor.
		/// </summary>
		/// <param name="e"></param>
		public void Set(HslColor e)
		{
			if(e == null) return;
			this.FontReferenceColor = new AbstractColor(e);
			this._solidFill = null;
			this._gradientFill = null;
		}
		/// <summary>
		/// Set the text format via table cell text style.
		/// </summary>
		/// <param name="style"></param>
		public void Set(TableCellTextStyle style)
		{
			if(style == null) return;

			// A missing bold or italic attribute keeps the inherited value instead of resetting it
			// to false.
			this.IsBold = BoolStyleTo(style.Bold, this.IsBold);
			this.IsItalic = BoolStyleTo(style.Italic, this.IsItalic);

			// Child elements are applied in document order, so the last color element found wins.
			// A Fonts element only overwrites the font slots it actually supplies.
			foreach(OpenXmlElement e in style.Elements())
			{
				SchemeColor schemeColor = e as SchemeColor;
				if(schemeColor != null) { this.Set(schemeColor); continue; }

				SystemColor systemColor = e as SystemColor;
				if(systemColor != null) { this.Set(systemColor); continue; }

				PresetColor presetColor = e as PresetColor;
				if(presetColor != null) { this.Set(presetColor); continue; }

				RgbColorModelHex rgbColorHex = e as RgbColorModelHex;
				if(rgbColorHex != null) { this.Set(rgbColorHex); continue; }

				RgbColorModelPercentage rgbColorPercentage = e as RgbColorModelPercentage;
				if(rgbColorPercentage != null) { this.Set(rgbColorPercentage); continue; }

				HslColor hslColor = e as HslColor;
				if(hslColor != null) { this.Set(hslColor); continue; }

				FontReference fontRef = e as FontReference;
				if(fontRef != null) { this.Set(fontRef); continue; }

				Fonts font = e as Fonts;
				if(font != null)
				{
					if(font.LatinFont != null) this._latinFont = font.LatinFont;
					if(font.EastAsianFont != null) this._eastAsianFont = font.EastAsianFont;
					if(font.ComplexScriptFont != null) this._complexScriptFont = font.ComplexScriptFont;
				}
			}
		}
		/// <summary>
		/// Set the text base fromat via bulletformat.
		/// </summary>
		/// <param name="style"></param>
		public void Set(BulletFormat style)
		{
			if(style == null) return;

			// A percentage is applied after any absolute size, so Size 20 with SizePercent 150
			// gives 30 points. With no Size, the percentage scales the inherited size, for example
			// 18 at 50 percent gives 9.
			if(style.Size > 0)
				this.FontSize = style.Size;

			if(style.Color != null)
			{
				_color = style.Color;
				_solidFill = null;
				_gradientFill = null;
			}

			if(style.Size > 0)
				this.FontSize = style.Size;
			if(style.SizePercent > 0)
				this.FontSize = (this.FontSize * style.SizePercent / 100);

			// Bullet characters drop bold and italic and take the bullet font, if one is given,
			// for Latin text only.
			if(style.BulletChar != null)
			{
				this.IsBold = this.IsItalic = false;
				if(style.Font != null)
					this._latinFont = style.Font;
			}

			// Underline is always cleared, so bullets never inherit the underline of their
			// paragraph text.
			this.Underline = TextUnderlineValues.None;
		}
		/// <summary>
		/// Clone a TextBaseFormat with the specified text character property.
		/// </summary>
		/// <param name="textCharacterProperty"></param>
		/// <returns></returns>
		public TextBaseFormat Clone(TextCharacterPropertiesType textCharacterProperty)
		{
			// The copy is changed, and this format stays as the base for sibling runs.
			TextBaseFormat clone = new TextBaseFormat(this);
			clone.Set(textCharacterProperty);
			return clone;
		}
		/// <summary>
		/// Gets the brush from the text properites.
		/// </summary>
		/// <returns></returns>
		public WMedia.Brush GetBrush()
		{
			// Parent must be set, but FileProcessInfo may be null. Only the hyperlink branch
			// guards against a null info; it is still passed to AbstractColor.GetBrush.
			FileProcessInfoPptx info = this.Parent.FileProcessInfo;
			AbstractColor colorInfo = null;

			//Only used when the text is hyperlink.
			if(this.IsHyperlink && info != null)
			{
				Color2Type c1 = info.Settings.GetSchemeColor(SchemeColorValues.Hyperlink);
				if(c1 != null)
					colorInfo = new AbstractColor(c1);
			}

			//Try to get color from the color object directly.
			//This is the first priority.
			if(colorInfo == null)
			{
				// Priority order is direct color, then solid fill, then gradient fill, then theme
				// reference, then a default AbstractColor. Picture fills are not handled.
				if(this._color != null) colorInfo = this._color;
				else if(this._solidFill != null) colorInfo = new AbstractColor(this._solidFill);
				else if(this._gradientFill != null) colorInfo = new AbstractColor(this._gradientFill);
					//not support to picture fill.
				else if(this.FontReferenceColor != null) colorInfo = this.FontReferenceColor;
				else
				{
					colorInfo = new AbstractColor();
				}
			}//end colorInfo == null

			return colorInfo.GetBrush(info);
		}//end GetBrush
		/// <summary>
		/// Gets the underline brush from the text properites.
		/// </summary>
		/// <returns></returns>
		public WMedia.Brush GetUnderlineBrush()
		{
			FileProcessInfoPptx info = this.Parent.FileProcessInfo;

			//Only used when the text is hyperlink.
			if(this.IsHyperlink && info != null)
			{
				Color2Type c1 = info.Settings.GetSchemeColor(SchemeColorValues.Hyperlink);
				if(c1 != null)
					return (new AbstractColor(c1)).GetBrush(info);
			}

			if(this.Underline == TextUnderlineValues.None)
				return null;

			//Try to get color from the color object directly.
			//This is the first priority.
			SolidFill solidFill = this._solidFill;
			GradientFill gradientFill = this._gradientFill;
			// A dedicated underline fill replaces only the fill kind it supplies and discards the
			// other, so the text gradient cannot override an underline solid fill.
			if(this._underlineFill != null)
			{
				if(this._underlineFill.SolidFill != null)
				{
					solidFill = this._underlineFill.SolidFill;
					gradientFill = null;
				}//end if
				else if(this._underlineFill.GradientFill != null)
				{
					gradientFill = this._underlineFill.GradientFill;
					solidFill = null;
				}//end
			}//end if

			AbstractColor colorInfo;
			if(solidFill != null) colorInfo = new AbstractColor(solidFill); 
			else if(gradientFill != null) colorInfo = new AbstractColor(gradientFill); 
				//not support to picture fill.
			else if(FontReferenceColor != null) colorInfo = this.FontReferenceColor; 
			else
			{
				colorInfo = new AbstractColor();
			}

			return colorInfo.GetBrush(info);
		}//end GetUnderlineBrush

		/// <summary>
		/// Gets the TextFontType.
		/// </summary>
		/// <returns></returns>
		public TextFontType GetFont()
		{
			// The symbol font is used only when UseSymbolFont is set and a symbol font exists.
			// Otherwise the Latin font is used, falling back to the theme minor Latin font.
			if(this._useSymbolFont && this._symbolFont != null)
				return ConvertFontType(this._symbolFont);
			TextFontType f = ConvertFontType(this._latinFont);
			if(f == null && this.Parent.FileProcessInfo != null)
			{
				return this.Parent.FileProcessInfo.Settings.MinorFont.LatinFont;
			}
			return f;
		}//end GetFont
		/// <summary>
		/// Gets the latin TextFontType.
		/// </summary>
		/// <returns></returns>
		public TextFontType GetLatinFont()
		{
			return ConvertFontType(this._latinFont);
		}//end GetLatinFont
		/// <summary>
		/// Gets the east asian TextFontType.
		/// </summary>
		/// <returns></returns>
		public TextFontType GetEastAsianFont()
		{
			return ConvertFontType(this._eastAsianFont);
		}//end GetEastAsianFont
		/// <summary>
		/// Gets the complex script TextFontType.
		/// </summary>
		/// <returns></returns>
		public TextFontType GetComplexScriptFont()
		{
			return ConvertFontType(this._complexScriptFont);
		}//end GetComplexScriptFont
		/// <summary>
		/// Gets the symbol TextFontType.
		/// </summary>
		/// <returns></returns>
		public TextFontType GetSymbolFont()
		{
			return ConvertFontType(this._symbolFont);
		}//end GetSymbolFont

		/// <summary>
		/// Convert BooleanStyleValues with bDef to boolean value.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="bDef"></param>
		/// <returns></returns>
		private static bool BoolStyleTo(EnumValue<BooleanStyleValues> val, bool bDef)
		{
			// Any value other than On, including Off, gives false. Only a missing attribute keeps
			// the default.
			if(val == null) return bDef;
			return val.Value == BooleanStyleValues.On;
		}//end BoolStyleTo

		//Convert the font type accoridng to the font theme.
		private TextFontType ConvertFontType(TextFontType source)
		{
			if(source == null) return null;
			switch(source.Typeface.Value)
			{
				case "+mj-lt":
					return this.Parent.FileProcessInfo.Settings.MajorFont.LatinFont;
				case "+mj-ea":
					return this.Parent.FileProcessInfo.Settings.MajorFont.EastAsianFont;
				case "+mj-cs":
					return this.Parent.FileProcessInfo.Settings.MajorFont.ComplexScriptFont;
				case "+mn-lt":
					return this.Parent.FileProcessInfo.Settings.MinorFont.LatinFont;
				case "+mn-ea":
					return this.Parent.FileProcessInfo.Settings.MinorFont.EastAsianFont;
				case "+mn-cs":
					return this.Parent.FileProcessInfo.Settings.MinorFont.ComplexScriptFont;
			}//end switch
			return source;
		}
	}//end class TextBaseFormat
}
