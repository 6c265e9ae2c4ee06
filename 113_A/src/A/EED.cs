/*
 * Holds the character formatting of a run of text (bold, italic, strike, underline, size, kerning,
 * baseline, caps, hyperlink flag, per-script fonts and several color sources) and turns it into
 * brushes and fonts for drawing. A new instance starts from fixed defaults, and the V overloads
 * layer styles onto it. W and U work on copies, so a shared base stays unchanged. X and Y each
 * pick one color source by a fixed priority and render it through XGD.G, using the presentation
 * reached through Parent.Pres. The font getters map theme typeface names to the presentation's
 * major or minor fonts.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using System.Collections.Generic;
using System.Windows.Media;

namespace A
{
internal partial class EED
{
#pragma warning disable 0169
    /// <summary>
    /// Per-script fonts. Any of them may stay null, and the getters below return them only after
    /// theme-name resolution.
    /// </summary>
    private TextFontType latinFont;
    private TextFontType eastAsianFont;
    private TextFontType complexScriptFont;
    /// <summary>
    /// Read only by Z, while UseSymbolFont is true, and by DB.
    /// </summary>
    private TextFontType symbolFont;
    /// <summary>
    /// Set from a bullet's color. In X it outranks every other color source except the hyperlink
    /// color, and Y does not read it.
    /// </summary>
    private XGD color;
    /// <summary>
    /// Solid and gradient text fills. Each V color overload clears both, so the new
    /// FontReferenceColor is what X and Y fall through to.
    /// </summary>
    private SolidFill solidFill;
    private GradientFill gradientFill;
    /// <summary>
    /// Consulted only by Y, where its solid fill, or failing that its gradient fill, replaces the
    /// text fills for the underline.
    /// </summary>
    private UnderlineFill underlineFill;
    /// <summary>
    /// Owner whose Pres supplies theme colors and major/minor fonts. When it is null, hyperlink
    /// coloring and theme font lookup are skipped.
    /// </summary>
    private UWC parent;
    private bool isBold;
    private bool isItalic;
    private TextStrikeValues strike;
    private TextUnderlineValues underline;
    private double fontSize;
    private uint kerning;
    private double baseline;
    /// <summary>
    /// Last color source tried before a default XGD, and set by every V color overload.
    /// </summary>
    private XGD fontReferenceColor;
    private TextCapsValues cap;
    private bool isHyperlink;
    /// <summary>
    /// Makes Z choose the symbol font. It is the only setting with a public setter, and the plain
    /// constructor leaves it false.
    /// </summary>
    private bool useSymbolFont;

#pragma warning restore 0169
    /// <summary>
    /// Starts from plain, unstyled 18.0-size text with no kerning, no baseline shift, no fonts and
    /// no color sources, so X and Y fall through to a default XGD until something is applied.
    /// </summary>
    public EED(UWC parent)
    {
      this.Parent = parent;
      this.IsBold = false;
      this.IsItalic = false;
      this.Strike = TextStrikeValues.NoStrike;
      this.Underline = TextUnderlineValues.None;
      this.FontSize = 18.0;
      this.Kerning = 0U;
      this.Baseline = 0.0;
      this.latinFont = null;
      this.eastAsianFont = null;
      this.complexScriptFont = null;
      this.symbolFont = null;
      this.color = null;
      this.solidFill = null;
      this.gradientFill = null;
      this.underlineFill = null;
      this.FontReferenceColor = null;
      this.Cap = TextCapsValues.None;
      this.IsHyperlink = false;
    }

    // Clone
    public EED(EED source)
    {
      // Font elements are copied with Clone, so the copy owns its own element trees. The color,
      // fill and reference-color objects are shared with the source, and so is Parent.
      this.Parent = source.Parent;
      this.IsBold = source.IsBold;
      this.IsItalic = source.IsItalic;
      this.Strike = source.Strike;
      this.Underline = source.Underline;
      this.FontSize = source.FontSize;
      this.Kerning = source.Kerning;
      this.Baseline = source.Baseline;
      this.latinFont = source.latinFont != null ? (TextFontType) source.latinFont.Clone() : null;
      this.eastAsianFont = source.eastAsianFont != null ? (TextFontType) source.eastAsianFont.Clone() : null;
      this.complexScriptFont = source.complexScriptFont != null ? (TextFontType) source.complexScriptFont.Clone() : null;
      this.symbolFont = source.symbolFont != null ? (TextFontType) source.symbolFont.Clone() : null;
      this.color = source.color;
      this.solidFill = source.solidFill;
      this.gradientFill = source.gradientFill;
      this.underlineFill = source.underlineFill;
      this.FontReferenceColor = source.FontReferenceColor;
      this.Cap = source.Cap;
      this.IsHyperlink = source.IsHyperlink;
      this.UseSymbolFont = source.UseSymbolFont;
    }

    public UWC Parent
    {
        get { return parent; }
        internal set { parent = value; }
    }

    public bool IsBold
    {
        get { return isBold; }
        private set { isBold = value; }
    }
    public bool IsItalic
    {
        get { return isItalic; }
        private set { isItalic = value; }
    }
    public TextStrikeValues Strike
    {
        get { return strike; }
        private set { strike = value; }
    }
    public TextUnderlineValues Underline
    {
        get { return underline; }
        private set { underline = value; }
    }
    public double FontSize
    {
        get { return fontSize; }
        private set { fontSize = value; }
    }
    public uint Kerning
    {
        get { return kerning; }
        private set { kerning = value; }
    }
    public double Baseline
    {
        get { return baseline; }
        private set { baseline = value; }
    }
    public XGD FontReferenceColor
    {
        get { return fontReferenceColor; }
        private set { fontReferenceColor = value; }
    }
    public TextCapsValues Cap
    {
        get { return cap; }
        private set { cap = value; }
    }

    public bool IsHyperlink
    {
        get { return isHyperlink; }
        private set { isHyperlink = value; }
    }

    public bool UseSymbolFont
    {
        get { return useSymbolFont; }
        set { useSymbolFont = value; }
    }


    /// <summary>
    /// Returns an independent copy made by the copy constructor, with the same sharing of color and
    /// fill objects.
    /// </summary>
    public EED U()
    {
      EED eed = new EED(this);
      return eed;
    }

    /// <summary>
    /// Each color overload wraps its element in an XGD as FontReferenceColor and clears solidFill
    /// and gradientFill. X then reaches it unless the bullet color is set, and Y reaches it unless
    /// an underline fill is set. A null argument leaves everything unchanged.
    /// </summary>
    public void V(FontReference fontReference)
    {
      if (fontReference == null)
        return;
      this.FontReferenceColor = new XGD(fontReference);
      this.solidFill = null;
      this.gradientFill = null;
    }

    public void V(SchemeColor schemeColor)
    {
      if (schemeColor == null)
        return;
      this.FontReferenceColor = new XGD(schemeColor);
      this.solidFill = null;
      this.gradientFill = null;
    }

    public void V(SystemColor systemColor)
    {
      if (systemColor == null)
        return;
      this.FontReferenceColor = new XGD(systemColor);
      this.solidFill = null;
      this.gradientFill = null;
    }

    public void V(PresetColor presetColor)
    {
      if (presetColor == null)
        return;
      this.FontReferenceColor = new XGD(presetColor);
      this.solidFill = null;
      this.gradientFill = null;
    }

    public void V(RgbColorModelHex rgbHex)
    {
      if (rgbHex == null)
        return;
      this.FontReferenceColor = new XGD(rgbHex);
      this.solidFill = null;
      this.gradientFill = null;
    }

    public void V(RgbColorModelPercentage rgbPercentage)
    {
      if (rgbPercentage == null)
        return;
      this.FontReferenceColor = new XGD(rgbPercentage);
      this.solidFill = null;
      this.gradientFill = null;
    }

    public void V(HslColor hslColor)
    {
      if (hslColor == null)
        return;
      this.FontReferenceColor = new XGD(hslColor);
      this.solidFill = null;
      this.gradientFill = null;
    }

    /// <summary>
    /// Applies a table-cell text style. Bold and Italic change only when the attribute is present;
    /// otherwise the current value stays. Each child element goes to the matching color overload,
    /// so when several color children appear the last one wins. A Fonts child replaces only the
    /// script fonts it actually defines, and all other child types are ignored.
    /// </summary>
    public void V(TableCellTextStyle style)
    {
      if (style == null)
        return;
      this.IsBold = EED.ParseBoolean(style.Bold, this.IsBold);
      this.IsItalic = EED.ParseBoolean(style.Italic, this.IsItalic);
      foreach (OpenXmlElement openXmlElement in ((OpenXmlElement) style).Elements())
      {
        
        var schemeColor = openXmlElement as SchemeColor;
        if (schemeColor != null)
          this.V(schemeColor);
        else
        {
            
          var systemColor = openXmlElement as SystemColor;
          if (systemColor != null)
            this.V(systemColor);
          else
          {
              var presetColor = openXmlElement as PresetColor;
              if (presetColor != null)
              {
                  this.V(presetColor);
              }
              else
              {
                  var rgbHex = openXmlElement as RgbColorModelHex;
                  if (rgbHex != null)
                    this.V(rgbHex);
                  else
                  {
                    var rgbPercentage = openXmlElement as RgbColorModelPercentage;
                    if (rgbPercentage != null)
                      this.V(rgbPercentage);
                    else
                    {
                      var hslColor = openXmlElement as HslColor;
                      if (hslColor != null)
                        this.V(hslColor);
                      else
                      {
                        var fontReference = openXmlElement as FontReference;
                        if (fontReference != null)
                          this.V(fontReference);
                        else
                        {
                          // The namespace is written out because System.Windows.Media also has a
                          // Fonts type, and both namespaces are imported.
                          var fonts = openXmlElement as DocumentFormat.OpenXml.Drawing.Fonts;
                          if (fonts != null)
                          {
                            if (fonts.LatinFont != null)
                              this.latinFont = fonts.LatinFont;
                            if (fonts.EastAsianFont != null)
                              this.eastAsianFont = fonts.EastAsianFont;
                            if (fonts.ComplexScriptFont != null)
                              this.complexScriptFont = fonts.ComplexScriptFont;
                          }
                        }
                      }
                    }
                  }
              }
          }
        }
      }
    }

    /// <summary>
    /// Adapts the formatting for drawing a bullet. An absolute Size replaces FontSize, and then
    /// SizePercent scales the result. With the default 18.0 and SizePercent 50, FontSize becomes
    /// 18.0 * 50 / 100 = 9.0; with Size 24 and SizePercent 50 it becomes 12.0. A bullet color goes
    /// into the color field, which X prefers over the fills. A bullet character clears bold and
    /// italic and may bring its own Latin font. Underline is turned off in every case.
    /// </summary>
    public void V(BulletFormat bullet)
    {
      if (bullet == null)
        return;
      if (bullet.Size > 0.0)
        this.FontSize = bullet.Size;
      if (bullet.Color != null)
      {
        this.color = bullet.Color;
        this.solidFill = null;
        this.gradientFill = null;
      }
      if (bullet.Size > 0.0)
        this.FontSize = bullet.Size;
      if (bullet.SizePercent > 0.0)
        this.FontSize = this.FontSize * bullet.SizePercent / 100.0;
      if (bullet.BulletChar != null)
      {
        this.IsBold = this.IsItalic = false;
        if (bullet.Font != null)
          this.latinFont = bullet.Font;
      }
      this.Underline = TextUnderlineValues.None;
    }

    /// <summary>
    /// Copies this instance and applies the character properties to the copy, so this instance's
    /// own fields keep their values.
    /// </summary>
    public EED W(TextCharacterPropertiesType properties)
    {
      EED eed = new EED(this);
      eed.V(properties);
      return eed;
    }

    /// <summary>
    /// Foreground brush, chosen in this order: the theme hyperlink color, when IsHyperlink is set
    /// and the presentation exists and defines one; then the bullet color, solidFill, gradientFill
    /// and FontReferenceColor; and finally a default XGD. The chosen XGD is rendered with the
    /// presentation, which is null when Parent or its Pres is missing.
    /// </summary>
    public Brush X()
    {
      WSC wsc = this.Parent != null ? this.Parent.Pres : null;
      XGD xgd = null;
      if (this.IsHyperlink && wsc != null)
      {
        Color2Type color2Type = wsc.GetColor(SchemeColorValues.Hyperlink);
        if (color2Type != null)
          xgd = new XGD(color2Type);
      }
      if (xgd == null)
      {
        if (this.color != null)
          xgd = this.color;
        else if (this.solidFill != null)
          xgd = new XGD(this.solidFill);
        else if (this.gradientFill != null)
          xgd = new XGD(this.gradientFill);
        else
          xgd = this.FontReferenceColor ?? new XGD();
      }
      return xgd.G(wsc);
    }

    public Brush Y()
    {
      WSC wsc = this.Parent != null ? this.Parent.Pres : null;

      // The hyperlink color is returned before the underline check, so a hyperlink gets an
      // underline brush even when Underline is None.
      if (this.IsHyperlink && wsc != null)
      {
          Color2Type color2Type = wsc.GetColor(SchemeColorValues.Hyperlink);
          if (color2Type != null)
              return new XGD(color2Type).G(wsc);
      }

        // Without hyperlink coloring, no underline means no brush, and the caller gets null.
        if (Underline == TextUnderlineValues.None)
            return null;

      SolidFill s = this.solidFill;
      GradientFill g = this.gradientFill;
      // An underline fill overrides the text fills. Its solid fill wins, and its gradient fill
      // replaces them only when it has no solid fill.
      if (this.underlineFill != null)
      {
        if (this.underlineFill.SolidFill != null)
        {
          s = this.underlineFill.SolidFill;
          g = null;
        }
        else if (this.underlineFill.GradientFill != null)
        {
          g = this.underlineFill.GradientFill;
          s = null;
        }
      }
      // Unlike X, this method does not consult the bullet color field.
      XGD xgd;
      if (s != null)
        xgd = new XGD(s);
      else if (g != null)
        xgd = new XGD(g);
      else
        xgd = this.FontReferenceColor ?? new XGD();
      return xgd.G(wsc);
    }

    /// <summary>
    /// Main drawing font: the symbol font when UseSymbolFont is set and a symbol font exists,
    /// otherwise the Latin font. Both go through theme resolution, and the result is null when no
    /// Latin font was ever set.
    /// </summary>
    public TextFontType Z()
    {
      if (UseSymbolFont)
      {
        if (this.symbolFont != null)
          return ResolveThemeFont(this.symbolFont);
      }
      return ResolveThemeFont(latinFont);
    }

    /// <summary>
    /// AB through DB each return one script's font after theme resolution, or null when that font
    /// is unset.
    /// </summary>
    public TextFontType AB()
    {
      return ResolveThemeFont(this.latinFont);
    }

    public TextFontType BB()
    {
      return ResolveThemeFont(this.eastAsianFont);
    }

    public TextFontType CB()
    {
      return ResolveThemeFont(this.complexScriptFont);
    }

    public TextFontType DB()
    {
      return ResolveThemeFont(this.symbolFont);
    }

    /// <summary>
    /// A missing attribute keeps the caller's default, and any present value other than On counts
    /// as false.
    /// </summary>
    private static bool ParseBoolean(EnumValue<BooleanStyleValues> value, bool defaultValue)
    {
      if (value == null)
        return defaultValue;
      return value.Value == BooleanStyleValues.On;
    }

    /// <summary>
    /// Replaces a typeface that names a theme slot with the presentation's actual font. The six
    /// known names are looked up in a dictionary built once and kept in ULD.WB. Indexes 0 to 2
    /// select the major font's Latin, East Asian and complex-script entries, and 3 to 5 select the
    /// same entries of the minor font. Any other name, or a missing Parent or Pres, returns the
    /// given font unchanged.
    /// </summary>
    private TextFontType ResolveThemeFont(TextFontType font)
    {
      if (font == null)
        return null;
      string c = font.Typeface.Value;
      string a = c; 
      // This null check matters because Dictionary.TryGetValue throws on a null key.
      if (c != null)
      {
          // The shared table is built on first use and then reused by every instance.
          if (ULD.WB == null)
          {
              Dictionary<string, int> WB = new Dictionary<string, int>(6);
              WB.Add(WLD.B(29135), 0);
              WB.Add(WLD.B(29148), 1);
              WB.Add(WLD.B(29161), 2);
              WB.Add(WLD.B(29174), 3);
              WB.Add(WLD.B(29187), 4);
              WB.Add(WLD.B(29200), 5);
              ULD.WB = WB;
          }
          int b; if (this.Parent != null && this.Parent.Pres != null && ULD.WB.TryGetValue(a, out b))
          {
              switch (b)
              {
                  case 0: return this.Parent.Pres.MajorFont.LatinFont;
                  case 1: return this.Parent.Pres.MajorFont.EastAsianFont;
                  case 2: return this.Parent.Pres.MajorFont.ComplexScriptFont;
                  case 3: return this.Parent.Pres.MinorFont.LatinFont;
                  case 4: return this.Parent.Pres.MinorFont.EastAsianFont;
                  case 5: return this.Parent.Pres.MinorFont.ComplexScriptFont;
              }
          }
      }
      return font;
    }
}
}
