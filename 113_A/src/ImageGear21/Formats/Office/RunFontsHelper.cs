/*
 * Builds WPF FontFamily values from Open XML RunFonts and applies them to DGD styles through
 * setters built with BHD.F and DQC.J. The methods walk the font slots in a fixed order: ASCII,
 * high ANSI, complex script, East Asian. For each slot they prefer a theme font reference over a
 * literal name and join the chosen names with AppendFont into one comma-separated string for
 * FontFamilyConverter. ApplyRunFonts and MergeRunFonts add a new setter and store a RunFonts on
 * the style. SetFontFamily and ApplyComplexAndEastAsiaFonts instead reuse a setter found by X when
 * there is one. Each returns false when the converter throws NotSupportedException.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

#pragma warning disable 1591

namespace ImageGear21.Formats.Office
{
   internal static class RunFontsHelper
   {
      /// <summary>
      /// WPF reads comma-separated names in a family string as a fallback sequence, so the joined
      /// list becomes one FontFamily whose fallbacks follow slot order.
      /// </summary>
      public const string FontSeparator = ", ";

      /// <summary>
      /// Per slot, the run's theme attribute wins over its literal font name. When neither has a
      /// value, the name theme.AB returns for a default theme font is used: the Minor variant for
      /// Character styles and the Major variant for every other style type. Names are not
      /// deduplicated, so four slots naming "Calibri" yield "Calibri, Calibri, Calibri, Calibri".
      /// </summary>
      public static bool ApplyRunFonts(RunFonts runFonts, DGD style, WordCore theme)
      {
         // check for asciiTheme
         string font = null;
         if (runFonts.AsciiTheme != null && runFonts.AsciiTheme.HasValue)
            font = AppendFont(font, theme.AB(runFonts.AsciiTheme.Value));
         else if (runFonts.Ascii != null && runFonts.Ascii.HasValue)
            font = AppendFont(font, runFonts.Ascii.Value);
         else
            font = AppendFont(font, theme.AB(style.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorAscii : ThemeFontValues.MajorAscii));

         // check for highAnsiTheme
         if (runFonts.HighAnsiTheme != null && runFonts.HighAnsiTheme.HasValue)
            font = AppendFont(font, theme.AB(runFonts.HighAnsiTheme.Value));
         else if (runFonts.HighAnsi != null && runFonts.HighAnsi.HasValue)
            font = AppendFont(font, runFonts.HighAnsi.Value);
         else
            font = AppendFont(font, theme.AB(style.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorHighAnsi : ThemeFontValues.MajorHighAnsi));

         // check for complexScriptTheme
         if (runFonts.ComplexScriptTheme != null && runFonts.ComplexScriptTheme.HasValue)
            font = AppendFont(font, theme.AB(runFonts.ComplexScriptTheme.Value));
         else if (runFonts.ComplexScript != null && runFonts.ComplexScript.HasValue)
            font = AppendFont(font, runFonts.ComplexScript.Value);
         else
            font = AppendFont(font, theme.AB(style.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorBidi : ThemeFontValues.MajorBidi));

         // check for eastAsiaTheme
         if (runFonts.EastAsiaTheme != null && runFonts.EastAsiaTheme.HasValue)
            font = AppendFont(font, theme.AB(runFonts.EastAsiaTheme.Value));
         else if (runFonts.EastAsia != null && runFonts.EastAsia.HasValue)
            font = AppendFont(font, runFonts.EastAsia.Value);
         else
            font = AppendFont(font, theme.AB(style.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorEastAsia : ThemeFontValues.MajorEastAsia));

         // font is null only when every slot produced a null or empty name, because AppendFont
         // skips those.
         if (font != null)
         {
            try
            {
               // The conversion runs before BHD.F and Setters.Add, so a NotSupportedException
               // leaves the style's setters unchanged.
               style.Setters.Add(BHD.F(DQC.J, new FontFamilyConverter().ConvertFromInvariantString(font)));

               // RunFonts is stored only after the setter was added, so on failure the style keeps
               // its previous RunFonts.
               style.RunFonts = runFonts;
               return true;
            }
            catch (NotSupportedException)
            {
               return false;
            }
         }
         return false;
      }

      /// <summary>
      /// Combines a style's fonts with its parent's into target. For each slot, the parent's theme
      /// attribute comes first, then the parent's literal name, then the style's theme attribute
      /// and literal name. The first of these with a value supplies the name in the list and the
      /// attribute assigned to a new RunFonts. When none has a value, the list takes the default
      /// theme font chosen from styleParent's style type, but the new RunFonts leaves that slot
      /// unset.
      /// </summary>
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
      public static bool MergeRunFonts(DGD style, DGD styleParent, DGD target, WordCore theme)
      {
         // Either missing input ends with false and leaves target untouched.
         if (style == null || styleParent == null)
            return false;

         RunFonts fonts = style.RunFonts;
         // Without the style's own fonts the result is whatever target.DB returns for the parent's
         // fonts.
         if (fonts == null)
         {
            if (styleParent.RunFonts != null)
               return target.DB(styleParent.RunFonts, theme);

            // Reached only when both styles lack RunFonts, so this sets target.RunFonts to null.
            target.RunFonts = styleParent.RunFonts;
            return false;
         }

         RunFonts parentFont = styleParent.RunFonts;
         // With only the style's fonts, target takes them as they are but gets no setter, and
         // false is returned.
         if (parentFont == null)
         {
            target.RunFonts = fonts;
            return false;
         }

         string font = null;
         // Holds only the attributes chosen below; a slot filled from a default theme font stays
         // empty here.
         RunFonts runFonts = new RunFonts();

         // check for asciiTheme
         if (parentFont.AsciiTheme != null && parentFont.AsciiTheme.HasValue)
         {
            // Example: if the parent has AsciiTheme and the style has Ascii "Arial", the parent's
            // theme font wins and "Arial" is not used.
            font = AppendFont(font, theme.AB(parentFont.AsciiTheme.Value));
            runFonts.AsciiTheme = parentFont.AsciiTheme;
         }
         else if (parentFont.Ascii != null && parentFont.Ascii.HasValue)
         {
            font = AppendFont(font, parentFont.Ascii.Value);
            runFonts.Ascii = parentFont.Ascii;
         }
         else if (fonts.AsciiTheme != null && fonts.AsciiTheme.HasValue)
         {
            font = AppendFont(font, theme.AB(fonts.AsciiTheme.Value));
            runFonts.AsciiTheme = fonts.AsciiTheme;
         }
         else if (fonts.Ascii != null && fonts.Ascii.HasValue)
         {
            font = AppendFont(font, fonts.Ascii.Value);
            runFonts.Ascii = fonts.Ascii;
         }
         else
            font = AppendFont(font, theme.AB(styleParent.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorAscii : ThemeFontValues.MajorAscii));

         // check for highAnsiTheme
         if (parentFont.HighAnsiTheme != null && parentFont.HighAnsiTheme.HasValue)
         {
            font = AppendFont(font, theme.AB(parentFont.HighAnsiTheme.Value));
            runFonts.HighAnsiTheme = parentFont.HighAnsiTheme;
         }
         else if (parentFont.HighAnsi != null && parentFont.HighAnsi.HasValue)
         {
            font = AppendFont(font, parentFont.HighAnsi.Value);
            runFonts.HighAnsi = parentFont.HighAnsi;
         }
         else if (fonts.HighAnsiTheme != null && fonts.HighAnsiTheme.HasValue)
         {
            font = AppendFont(font, theme.AB(fonts.HighAnsiTheme.Value));
            runFonts.HighAnsiTheme = fonts.HighAnsiTheme;
         }
         else if (fonts.HighAnsi != null && fonts.HighAnsi.HasValue)
         {
            font = AppendFont(font, fonts.HighAnsi.Value);
            runFonts.HighAnsi = fonts.HighAnsi;
         }
         else
            font = AppendFont(font, theme.AB(styleParent.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorHighAnsi : ThemeFontValues.MajorHighAnsi));

         // check for complexScriptTheme
         if (parentFont.ComplexScriptTheme != null && parentFont.ComplexScriptTheme.HasValue)
         {
            font = AppendFont(font, theme.AB(parentFont.ComplexScriptTheme.Value));
            runFonts.ComplexScriptTheme = parentFont.ComplexScriptTheme;
         }
         else if (parentFont.ComplexScript != null && parentFont.ComplexScript.HasValue)
         {
            font = AppendFont(font, parentFont.ComplexScript.Value);
            runFonts.ComplexScript = parentFont.ComplexScript;
         }
         else if (fonts.ComplexScriptTheme != null && fonts.ComplexScriptTheme.HasValue)
         {
            font = AppendFont(font, theme.AB(fonts.ComplexScriptTheme.Value));
            runFonts.ComplexScriptTheme = fonts.ComplexScriptTheme;
         }
         else if (fonts.ComplexScript != null && fonts.ComplexScript.HasValue)
         {
            font = AppendFont(font, fonts.ComplexScript.Value);
            runFonts.ComplexScript = fonts.ComplexScript;
         }
         else
            font = AppendFont(font, theme.AB(styleParent.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorBidi : ThemeFontValues.MajorBidi));

         // check for eastAsiaTheme
         if (parentFont.EastAsiaTheme != null && parentFont.EastAsiaTheme.HasValue)
         {
            font = AppendFont(font, theme.AB(parentFont.EastAsiaTheme.Value));
            runFonts.EastAsiaTheme = parentFont.EastAsiaTheme;
         }
         else if (parentFont.EastAsia != null && parentFont.EastAsia.HasValue)
         {
            font = AppendFont(font, parentFont.EastAsia.Value);
            runFonts.EastAsia = parentFont.EastAsia;
         }
         else if (fonts.EastAsiaTheme != null && fonts.EastAsiaTheme.HasValue)
         {
            font = AppendFont(font, theme.AB(fonts.EastAsiaTheme.Value));
            runFonts.EastAsiaTheme = fonts.EastAsiaTheme;
         }
         else if (fonts.EastAsia != null && fonts.EastAsia.HasValue)
         {
            font = AppendFont(font, fonts.EastAsia.Value);
            runFonts.EastAsia = fonts.EastAsia;
         }
         else
            font = AppendFont(font, theme.AB(styleParent.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorEastAsia : ThemeFontValues.MajorEastAsia));

         // Only possible when every slot, defaults included, gave a null or empty name.
         if (font == null)
            return false;

         try
         {
            // Conversion happens before Setters.Add, so a rejected list adds nothing and
            // target.RunFonts keeps its value.
            target.Setters.Add(BHD.F(DQC.J, new FontFamilyConverter().ConvertFromInvariantString(font)));

            target.RunFonts = runFonts;
         }
         catch (NotSupportedException)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// The style parameter holds a font family string. Converting first means a rejected string
      /// changes nothing on target. A setter returned by X(DQC.J) has its Value replaced instead of
      /// a second setter being added.
      /// </summary>
      public static bool SetFontFamily(DGD target, string style)
      {
         object value = null;
         try
         {
            value = new FontFamilyConverter().ConvertFromInvariantString(style);
         }
         catch (NotSupportedException)
         {
            return false;
         }

         BHD setter = target.X(DQC.J);
         if (setter == null)
            target.Setters.Add(BHD.F(DQC.J, value));
         else
            setter.Value = value;

         return true;
      }

      /// <summary>
      /// Rebuilds the family from only the complex script and East Asian slots, with the same
      /// theme, literal, then Minor/Major default order as ApplyRunFonts. ASCII and high ANSI names
      /// are left out. Example: ComplexScript "Arial" and no East Asian values gives "Arial"
      /// followed by the name theme.AB returns for the East Asian default.
      /// </summary>
      public static bool ApplyComplexAndEastAsiaFonts(DGD style, WordCore theme)
      {
         // Without RunFonts nothing is built, not even from the default theme fonts.
         if (style.RunFonts == null)
            return false;

         string font = null;
         if (style.RunFonts.ComplexScriptTheme != null && style.RunFonts.ComplexScriptTheme.HasValue)
            font = AppendFont(font, theme.AB(style.RunFonts.ComplexScriptTheme.Value));
         else if (style.RunFonts.ComplexScript != null && style.RunFonts.ComplexScript.HasValue)
            font = AppendFont(font, style.RunFonts.ComplexScript.Value);
         else
            font = AppendFont(font, theme.AB(style.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorBidi : ThemeFontValues.MajorBidi));

         if (style.RunFonts.EastAsiaTheme != null && style.RunFonts.EastAsiaTheme.HasValue)
            font = AppendFont(font, theme.AB(style.RunFonts.EastAsiaTheme.Value));
         else if (style.RunFonts.EastAsia != null && style.RunFonts.EastAsia.HasValue)
            font = AppendFont(font, style.RunFonts.EastAsia.Value);
         else
            font = AppendFont(font, theme.AB(style.OpenXmlStyleType == StyleValues.Character ? ThemeFontValues.MinorEastAsia : ThemeFontValues.MajorEastAsia));

         if (font == null)
            return false;

         object value = null;
         try
         {
            value = new FontFamilyConverter().ConvertFromInvariantString(font);
         }
         catch (NotSupportedException)
         {
            return false;
         }

         // Same replace-or-add step as SetFontFamily.
         BHD setter = style.X(DQC.J);
         if (setter == null)
            style.Setters.Add(BHD.F(DQC.J, value));
         else
            setter.Value = value;

         return true;
      }

      /// <summary>
      /// Example: AppendFont(null, "Arial") gives "Arial", AppendFont("Arial", "") stays "Arial",
      /// and AppendFont("Arial", "Cambria") gives "Arial, Cambria". The result stays null while
      /// every name passed in was null or empty.
      /// </summary>
      static string AppendFont(string fonts, string font)
      {
         if (string.IsNullOrEmpty(font))
            return fonts;

         if (!string.IsNullOrEmpty(fonts))
            return fonts + FontSeparator + font;

         return font;
      }
   }
}

#pragma warning restore 1591
