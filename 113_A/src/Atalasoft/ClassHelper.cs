using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

using Atalasoft.Office.Shared;

#region Wordprocessing Specific namespace - Do not use any OpenXml namespace in the code outside of the following region
using DocumentFormat.OpenXml.Wordprocessing;
#endregion

namespace Atalasoft
{
    namespace Office
    {
		internal static class ClassHelper
		{
			public const string Comma = ", ";

			public static bool GetCombinedRunFonts(RunFonts findStyleRunFonts, OfficeStyle findStyle, DocumentRenderer renderer)
			{
				String fontName = null;
				if (findStyleRunFonts.AsciiTheme != null &&
				  findStyleRunFonts.AsciiTheme.HasValue)
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(findStyleRunFonts.AsciiTheme));
				else if (findStyleRunFonts.Ascii != null &&
				  findStyleRunFonts.Ascii.HasValue)
					fontName = ConcateFontNames(fontName, findStyleRunFonts.Ascii);
				else
				{
					ThemeFontValues defaultAsciiTheme = (findStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorAscii : ThemeFontValues.MajorAscii;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(defaultAsciiTheme));
				}

				if (findStyleRunFonts.HighAnsiTheme != null &&
				  findStyleRunFonts.HighAnsiTheme.HasValue)
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(findStyleRunFonts.HighAnsiTheme));
				else if (findStyleRunFonts.HighAnsi != null &&
				  findStyleRunFonts.HighAnsi.HasValue)
					fontName = ConcateFontNames(fontName, findStyleRunFonts.HighAnsi);
				else
				{
					ThemeFontValues defaultHAnsiTheme = (findStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorHighAnsi : ThemeFontValues.MajorHighAnsi;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(defaultHAnsiTheme));
				}

				if (findStyleRunFonts.ComplexScriptTheme != null &&
				  findStyleRunFonts.ComplexScriptTheme.HasValue)
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(findStyleRunFonts.ComplexScriptTheme));
				else if (findStyleRunFonts.ComplexScript != null &&
				  findStyleRunFonts.ComplexScript.HasValue)
					fontName = ConcateFontNames(fontName, findStyleRunFonts.ComplexScript);
				else
				{
					ThemeFontValues defaultComplexScriptTheme = (findStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorBidi : ThemeFontValues.MajorBidi;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(defaultComplexScriptTheme));
				}

				if (findStyleRunFonts.EastAsiaTheme != null &&
				  findStyleRunFonts.EastAsiaTheme.HasValue)
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(findStyleRunFonts.EastAsiaTheme));
				else if (findStyleRunFonts.EastAsia != null &&
				  findStyleRunFonts.EastAsia.HasValue)
					fontName = ConcateFontNames(fontName, findStyleRunFonts.EastAsia);
				else
				{
					ThemeFontValues defaultEastAsiaTheme = (findStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorEastAsia : ThemeFontValues.MajorEastAsia;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(defaultEastAsiaTheme));
				}

				if (fontName != null)
				{
					try
					{
                        findStyle.Setters.Add(PresentationFactory.SetPropertyValue(TextElementOfficeProperties.FontFamilyProperty, new FontFamilyConverter().ConvertFromInvariantString(fontName)));
						findStyle.RunFonts = findStyleRunFonts;

						return true;
					}
					catch (NotSupportedException)
					{
					}
				}
				return false;
			}

#if CODE_ANALYSIS
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
#endif

			public static bool GetCombinedRunFonts(OfficeStyle documentStyle, OfficeStyle currentStyle, OfficeStyle resultStyle, DocumentRenderer renderer)
			{
				if (documentStyle == null || currentStyle == null)
					return false;

				RunFonts documentRunFonts = documentStyle.RunFonts;
				RunFonts currentRunFonts = currentStyle.RunFonts;

				if (documentRunFonts == null)
				{
					if (currentRunFonts != null)
						return resultStyle.GetCombinedRunFonts(currentRunFonts, renderer);
					resultStyle.RunFonts = currentRunFonts;
					return false;
				}
				if (currentRunFonts == null)
				{
					resultStyle.RunFonts = documentRunFonts;
					return false;
				}

				String fontName = null;

				RunFonts AccumulatedRunFonts = new RunFonts();
				if (currentRunFonts.AsciiTheme != null &&
				  currentRunFonts.AsciiTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(currentRunFonts.AsciiTheme));
					AccumulatedRunFonts.AsciiTheme = currentRunFonts.AsciiTheme;
				}
				else if (currentRunFonts.Ascii != null &&
				  currentRunFonts.Ascii.HasValue)
				{
					fontName = ConcateFontNames(fontName, currentRunFonts.Ascii);
					AccumulatedRunFonts.Ascii = currentRunFonts.Ascii;
				}
				else if (documentRunFonts.AsciiTheme != null &&
				  documentRunFonts.AsciiTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(documentRunFonts.AsciiTheme));
					AccumulatedRunFonts.AsciiTheme = documentRunFonts.AsciiTheme;
				}
				else if (documentRunFonts.Ascii != null &&
				  documentRunFonts.Ascii.HasValue)
				{
					fontName = ConcateFontNames(fontName, documentRunFonts.Ascii);
					AccumulatedRunFonts.Ascii = documentRunFonts.Ascii;
				}
				else
				{
					ThemeFontValues DefaultAsciiTheme = (currentStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorAscii : ThemeFontValues.MajorAscii;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(DefaultAsciiTheme));
				}

				if (currentRunFonts.HighAnsiTheme != null &&
				  currentRunFonts.HighAnsiTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(currentRunFonts.HighAnsiTheme));
					AccumulatedRunFonts.HighAnsiTheme = currentRunFonts.HighAnsiTheme;
				}
				else if (currentRunFonts.HighAnsi != null &&
				  currentRunFonts.HighAnsi.HasValue)
				{
					fontName = ConcateFontNames(fontName, currentRunFonts.HighAnsi);
					AccumulatedRunFonts.HighAnsi = currentRunFonts.HighAnsi;
				}
				else if (documentRunFonts.HighAnsiTheme != null &&
				  documentRunFonts.HighAnsiTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(documentRunFonts.HighAnsiTheme));
					AccumulatedRunFonts.HighAnsiTheme = documentRunFonts.HighAnsiTheme;
				}
				else if (documentRunFonts.HighAnsi != null &&
				  documentRunFonts.HighAnsi.HasValue)
				{
					fontName = ConcateFontNames(fontName, documentRunFonts.HighAnsi);
					AccumulatedRunFonts.HighAnsi = documentRunFonts.HighAnsi;
				}
				else
				{
					ThemeFontValues defaultHAnsiTheme = (currentStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorHighAnsi : ThemeFontValues.MajorHighAnsi;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(defaultHAnsiTheme));
				}

				if (currentRunFonts.ComplexScriptTheme != null &&
				  currentRunFonts.ComplexScriptTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(currentRunFonts.ComplexScriptTheme));
					AccumulatedRunFonts.ComplexScriptTheme = currentRunFonts.ComplexScriptTheme;
				}
				else if (currentRunFonts.ComplexScript != null &&
				  currentRunFonts.ComplexScript.HasValue)
				{
					fontName = ConcateFontNames(fontName, currentRunFonts.ComplexScript);
					AccumulatedRunFonts.ComplexScript = currentRunFonts.ComplexScript;
				}
				else if (documentRunFonts.ComplexScriptTheme != null &&
				  documentRunFonts.ComplexScriptTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(documentRunFonts.ComplexScriptTheme));
					AccumulatedRunFonts.ComplexScriptTheme = documentRunFonts.ComplexScriptTheme;
				}
				else if (documentRunFonts.ComplexScript != null &&
				  documentRunFonts.ComplexScript.HasValue)
				{
					fontName = ConcateFontNames(fontName, documentRunFonts.ComplexScript);
					AccumulatedRunFonts.ComplexScript = documentRunFonts.ComplexScript;
				}
				else
				{
					ThemeFontValues defaultComplexScriptTheme = (currentStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorBidi : ThemeFontValues.MajorBidi;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(defaultComplexScriptTheme));
				}

				if (currentRunFonts.EastAsiaTheme != null &&
				  currentRunFonts.EastAsiaTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(currentRunFonts.EastAsiaTheme));
					AccumulatedRunFonts.EastAsiaTheme = currentRunFonts.EastAsiaTheme;
				}
				else if (currentRunFonts.EastAsia != null &&
				  currentRunFonts.EastAsia.HasValue)
				{
					fontName = ConcateFontNames(fontName, currentRunFonts.EastAsia);
					AccumulatedRunFonts.EastAsia = currentRunFonts.EastAsia;
				}
				else if (documentRunFonts.EastAsiaTheme != null &&
				  documentRunFonts.EastAsiaTheme.HasValue)
				{
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(documentRunFonts.EastAsiaTheme));
					AccumulatedRunFonts.EastAsiaTheme = documentRunFonts.EastAsiaTheme;
				}
				else if (documentRunFonts.EastAsia != null &&
				  documentRunFonts.EastAsia.HasValue)
				{
					fontName = ConcateFontNames(fontName, documentRunFonts.EastAsia);
					AccumulatedRunFonts.EastAsia = documentRunFonts.EastAsia;
				}
				else
				{
					ThemeFontValues DefaultEastAsiaTheme = (currentStyle.OpenXmlStyleType == StyleValues.Character) ? ThemeFontValues.MinorEastAsia : ThemeFontValues.MajorEastAsia;
					fontName = ConcateFontNames(fontName, renderer.GetThemeFontName(DefaultEastAsiaTheme));
				}

				if (fontName == null)
					return false;

				try
				{
					resultStyle.Setters.Add(PresentationFactory.SetPropertyValue(TextElementOfficeProperties.FontFamilyProperty, new FontFamilyConverter().ConvertFromInvariantString(fontName)));
					resultStyle.RunFonts = AccumulatedRunFonts;
					return true;
				}
				catch (NotSupportedException)
				{
					return false;
				}
			}

			private static String ConcateFontNames(String FontNames, String FontName)
			{
				if (String.IsNullOrEmpty(FontName))
					return FontNames;

				if (!String.IsNullOrEmpty(FontNames))
				{
					return FontNames + Comma + FontName;
				}
				return FontName;
			}
		}

		#region DefaultTextRunProperties
		class DefaultTextRunProperties : TextRunProperties
		{
			private Brush background;
			private BaselineAlignment baselineAlignment;
			private System.Globalization.CultureInfo cultureInfo;
			private double fontEmSize;
			private Brush foreBrush;
			private TextDecorationCollection decorations;
			private Typeface typeFace;
			private TextRunTypographyProperties typographyProperties;

#if CODE_ANALYSIS
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Initialization is necessary to avoid VS warning as error.")]
#endif
			public DefaultTextRunProperties(OfficeStyle node, DocumentRenderer renderer)
			{
				background = null;

				baselineAlignment = renderer.Defaults.BaselineAlignment;
				cultureInfo = System.Globalization.CultureInfo.CurrentUICulture;
				fontEmSize = DocumentFormatHelper.FontSizeConversionFactor * 11;
				foreBrush = Brushes.Black;
				decorations = new TextDecorationCollection();
				typeFace = renderer.Defaults.RegularTypeface;
				typographyProperties = null;

				if (node == null)
					return;

				// Get the FontSize
				if (!node.GetProperty(TextElementOfficeProperties.FontSizeProperty, ref fontEmSize))
				{
					if (node.OpenXmlStyle != null)
					{
						// If the style is paragraph, we should use that FontSize
						if (node.OpenXmlStyle.GetType() == typeof(ParagraphProperties))
						{
							node.GetProperty(PropertyValues.ParagraphFontSizePropertyKey, ref fontEmSize);

						} // End if the style is a paragraph
					} // End if the style is not null
				} // End if defined in document

				// Get the Alignment
				bool foundAlignment = node.GetProperty(TextBlockOfficeProperties.BaselineAlignmentProperty, ref baselineAlignment);

				// Get the Fore Color
				bool foundColor = node.GetProperty(TextElementOfficeProperties.ForegroundBrushProperty, ref foreBrush);

				// Get the Decorations
				node.GetProperty(TextBlockOfficeProperties.TextDecorationCollectionProperty, ref decorations);

				// Get the FontFamily
				bool getTypeface = false;
				System.Windows.Media.FontFamily typeFamily = typeFace.FontFamily;
				FontStretch typeStretch = typeFace.Stretch;
				FontStyle typeStyle = typeFace.Style;
				FontWeight typeWeight = typeFace.Weight;

				if (node.GetProperty(TextElementOfficeProperties.FontFamilyProperty, ref typeFamily))
				{
					getTypeface = true;
				}
				else if (node.OpenXmlStyle != null)
				{
					// If the style is paragraph, we should use that Font Family
					if (node.OpenXmlStyle.GetType() == typeof(ParagraphProperties) &&
					  node.GetProperty(PropertyValues.ParagraphFontFamilyPropertyKey, ref typeFamily))
					{
						getTypeface = true;
					} // End if the style is a paragraph
				} // End if the style is not null

				if (node.GetProperty(TextElementOfficeProperties.FontStretchProperty, ref typeStretch))
					getTypeface = true;
				if (node.GetProperty(TextElementOfficeProperties.FontStyleProperty, ref typeStyle))
					getTypeface = true;
				if (node.GetProperty(TextElementOfficeProperties.FontWeightProperty, ref typeWeight))
					getTypeface = true;

				if (getTypeface)
					typeFace = new Typeface(typeFamily, typeStyle, typeWeight, typeStretch);

				// Get the typography properties
				DefaultTextRunTypographyProperties typographyProps = new DefaultTextRunTypographyProperties();
				if (typographyProps.GetTypographyProperties(node))
				{
					typographyProperties = typographyProps;
				}
			}

			public override Brush BackgroundBrush { get { return background; } }

			public override BaselineAlignment BaselineAlignment { get { return baselineAlignment; } }

			public override System.Globalization.CultureInfo CultureInfo { get { return cultureInfo; } }

			public override double FontHintingEmSize { get { return fontEmSize; } }

			public override double FontRenderingEmSize { get { return fontEmSize; } }

			public override Brush ForegroundBrush { get { return foreBrush; } }

			public override TextDecorationCollection TextDecorations { get { return decorations; } }

			public override TextEffectCollection TextEffects { get { return null; } }

			public override Typeface Typeface { get { return typeFace; } }

			public override TextRunTypographyProperties TypographyProperties
			{
				get { return typographyProperties == null ? base.TypographyProperties : typographyProperties; }
			}
		}
		#endregion
		internal static class TextRunHelper
		{
			// <ul> refers to both <u val="dotted" /> and <u val="dottedHeavy">
			public const string ThicknessValueOfUnderline = "ul";

			// <st> refers to <strike val="sngStrike"/>
			public const string ThicknessValueOfStrikethrough = "st";


			public static void CreateAndAddUnderline(StyledElement dgContainer, Underline underlineElement, Brush foreBrush, DocumentElement parent)
			{
				TextDecorationCollection underlineCollection = new TextDecorationCollection(System.Windows.TextDecorations.Underline);
				if (underlineCollection.Count == 0)
				{
					// This should never happen, just return.
					return;
				}
				Brush underlineBrush = BrushHelper.GetColor(underlineElement.Color, underlineElement.ThemeColor, underlineElement.ThemeShade, underlineElement.ThemeTint, foreBrush as SolidColorBrush, parent);
				// The reason why we want to use Clone is to amplify the thoery
				//  when renderer support more property than WPF, we could
				//  easily follow this approach of clone the existed instance,
				//  and change then following property.
				TextDecoration underline = underlineCollection[0].Clone();

				if (underlineElement.Val != null)
				{
					switch (underlineElement.Val.Value)
					{
						case UnderlineValues.None:
							return;
						case UnderlineValues.Thick:
							underline.Pen = new Pen(underlineBrush, 1);
							break;
						case UnderlineValues.Dotted:
							underline.Pen = new Pen(underlineBrush, 0.5);
							underline.Pen.DashStyle = new DashStyle(new double[] { 2, 2 }, 0);
							break;
						case UnderlineValues.DottedHeavy:
							underline.Pen = new Pen(underlineBrush, 1);
							underline.Pen.DashStyle = new DashStyle(new double[] { 1, 3 }, 0);
							break;
						case UnderlineValues.Dash:
							underline.Pen = new Pen(underlineBrush, 0.5);
							underline.Pen.DashStyle = new DashStyle(new double[] { 12, 8 }, 0);
							break;
						case UnderlineValues.DashedHeavy:
							underline.Pen = new Pen(underlineBrush, 1);
							underline.Pen.DashStyle = new DashStyle(new double[] { 6, 4 }, 0);
							break;
						case UnderlineValues.DashLong:
							underline.Pen = new Pen(underlineBrush, 0.5);
							underline.Pen.DashStyle = new DashStyle(new double[] { 24, 14 }, 0);
							break;
						case UnderlineValues.DashLongHeavy:
							underline.Pen = new Pen(underlineBrush, 1);
							underline.Pen.DashStyle = new DashStyle(new double[] { 20, 10 }, 0);
							break;
						case UnderlineValues.DotDash:
							underline.Pen = new Pen(underlineBrush, 0.5);

							underline.Pen.DashStyle = new DashStyle(new double[] { 2,5,12,5 }, 0);
							break;
						case UnderlineValues.DashDotHeavy:
							underline.Pen = new Pen(underlineBrush, 1);

							underline.Pen.DashStyle = new DashStyle(new double[] { 1,4,6,4 }, 0);
							break;
						case UnderlineValues.DotDotDash:
							underline.Pen = new Pen(underlineBrush, 0.5);

							underline.Pen.DashStyle = new DashStyle(new double[] { 2,5,2,5,12,5 }, 0); 
							break;
						case UnderlineValues.DashDotDotHeavy:
							underline.Pen = new Pen(underlineBrush, 1);

							underline.Pen.DashStyle = new DashStyle(new double[] { 1,4,1,4,6,4 }, 0);
							break;
						case UnderlineValues.Single:
						default:
							underline.Pen = new Pen(underlineBrush, 0.5);
							break;
					}
				}
				else
				{
					underline.Pen = new Pen(underlineBrush, 0.5);
				}

				underlineCollection.Remove(underlineCollection[0]);
				underlineCollection.Add(underline);
				dgContainer.AddValue(StyleValueFactory.Create(InlineRun.TextDecorationsProperty, underlineCollection));
			}
			public static void CreateAndAddUnderlineShape(InlineRun inline, TextDecoration underline)
			{
				// Check to see null and Pen
				if (underline.Pen == null || inline.BindingElement.ParentNode == null)
					return;

				CanvasShape rootCanvasUnderline = inline.GetTaggedShape(ThicknessValueOfUnderline);
				if (rootCanvasUnderline != null)
					inline.TryRemoveShape(rootCanvasUnderline);

                SolidColorBrush underlineBrush = underline.Pen.Brush as SolidColorBrush;
                ShapeCanvas rootCanvas = ShapeCanvas.GetShapeCanvas(inline.BindingElement, ThicknessValueOfUnderline, false);
                // Root Canvas is the outer canvas for all the sub shapes,
                //  it is not shared between shapes
                rootCanvas.StrokeColor = (underlineBrush == null) ? System.Windows.Media.Color.FromRgb(0, 0, 0) : underlineBrush.Color;
				double[] lineDash;
				if (underline.Pen.DashStyle != null)
				{
					DoubleCollection underlinePenDashes = underline.Pen.DashStyle.Dashes;
					if ((underlinePenDashes != null) && (underlinePenDashes.Count > 0))
					{
						lineDash = new double[ underlinePenDashes.Count];
						underlinePenDashes.CopyTo(lineDash, 0);
						rootCanvas.StrokeDashArray = lineDash;
					}
				}
				double strokeTop = (inline.AbsoluteBaseline + underline.Pen.Thickness);

                double underlineHeight;
                // If a neighbouring inline has an underline with the same dashes, use the metrics
                if (HasSameDashes(GetTextDecoration(inline.Previous as InlineRun, TextDecorationLocation.Underline), underline) ||
                  HasSameDashes(GetTextDecoration(inline.Next as InlineRun, TextDecorationLocation.Underline), underline))
                {
                    // Use the document
                    strokeTop += inline.Metrics.UnderlinePosition;
                    underlineHeight = inline.Metrics.UnderlineThickness;
                }
                else
                {
                    // Use the theme or font
                    strokeTop += Math.Abs(inline.Metrics.Properties.Typeface.UnderlinePosition * inline.Metrics.Properties.FontRenderingEmSize);
                    underlineHeight = inline.Metrics.Properties.Typeface.UnderlineThickness * inline.Metrics.Properties.FontRenderingEmSize;
                }

				rootCanvas.StrokeThickness = underlineHeight;

				rootCanvas.BeginAddingPath();   // Begins the path
				rootCanvas.AddPointToPath(inline.BoundingBox.X, strokeTop, true);
				rootCanvas.AddLineToPath((inline.BoundingBox.X + inline.BoundingBox.Width), strokeTop, true);
				rootCanvas.EndAddingPath(); // Ends the path

				rootCanvas.EndAdd();            // Tells the system to draw with the specified values

				inline.AddShape(rootCanvas);
			}

			public static void CreateAndAddStrikethroughShape(InlineRun inline)
			{
				CanvasShape rootCanvasStrikethrough = inline.GetTaggedShape(ThicknessValueOfStrikethrough);
				if (rootCanvasStrikethrough != null)
				{
					bool result = inline.TryRemoveShape(rootCanvasStrikethrough);
				}
				ShapeCanvas rootCanvas = ShapeCanvas.GetShapeCanvas(inline.BindingElement, ThicknessValueOfStrikethrough, false);

				rootCanvas.StrokeColor = System.Windows.Media.Color.FromRgb(0, 0, 0);
				rootCanvas.StrokeThickness = inline.Metrics.Properties.Typeface.StrikethroughThickness * inline.Metrics.Properties.FontRenderingEmSize;

				double strokeTop = inline.AbsoluteBaseline - rootCanvas.StrokeThickness
					- inline.Metrics.Properties.Typeface.StrikethroughPosition * inline.Metrics.Properties.FontRenderingEmSize;

				rootCanvas.BeginAddingPath();   // Begins the path
				rootCanvas.AddPointToPath(inline.BoundingBox.X, strokeTop, true);
				rootCanvas.AddLineToPath((inline.BoundingBox.X + inline.BoundingBox.Width), strokeTop, true);
				rootCanvas.EndAddingPath(); // Ends the path

				rootCanvas.EndAdd();            // Tells the system to draw with the specified values

				inline.AddShape(rootCanvas);
			}

			public static bool DoesHaveUnderlineBefore(TextDecoration previousUnderline, TextDecoration underline, bool ignoreBrush)
			{
				if(previousUnderline==null || underline==null || (previousUnderline.Pen == null || underline.Pen == null))
				{
					return false;
				}
				// Compare Thickness, if not the same, means no underlines before
				if (previousUnderline.Pen.Thickness != underline.Pen.Thickness)
				{
					return false;
				}

				if(previousUnderline.Pen.DashStyle==null && underline.Pen.DashStyle==null)
				{
					return true;
				}
				else if(previousUnderline.Pen.DashStyle==null || underline.Pen.DashStyle==null)
				{
					return false;
				}
				// Compare Dash Style
				DoubleCollection previousLineDashes = previousUnderline.Pen.DashStyle.Dashes, lineDashes = underline.Pen.DashStyle.Dashes;
				if (previousLineDashes == null && lineDashes == null)
				{
					return true;
				}
				else if (previousLineDashes == null || lineDashes == null || previousLineDashes.Count != lineDashes.Count)
				{
					return false;
				}
				for (int i = 0; i < previousLineDashes.Count; i++)
				{
					if (previousLineDashes[i] != lineDashes[i])
					{
						return false;
					}
				}
				// Compare the brushes
				if (!ignoreBrush)
				{
					if (!BrushHelper.BrushEquals(previousUnderline.Pen.Brush, underline.Pen.Brush))
					{
						return false;
					}
				}

				// At last we should think the two are the same.
				return true;
			}

			private static TextDecoration GetTextDecoration(InlineRun inline, TextDecorationLocation location)
			{
				if (inline == null || inline.Style == null)
				{
					return null;
				}
				TextDecorationCollection decorations = null;
				if (inline.Style.GetValue(InlineRun.TextDecorationsProperty, ref decorations))
				{
					foreach (TextDecoration decoration in decorations)
					{
						if (decoration.Location == location)
						{
							return decoration;
						}
					}
				}
				return null;
			}

			private static bool HasSameDashes(TextDecoration previousUnderline, TextDecoration underline)
			{
				if (previousUnderline == null || underline == null || (previousUnderline.Pen == null || underline.Pen == null))
				{
					return false;
				}

				if (previousUnderline.Pen.DashStyle == null && underline.Pen.DashStyle == null)
				{
					return true;
				}
				else if (previousUnderline.Pen.DashStyle == null || underline.Pen.DashStyle == null)
				{
					return false;
				}
				// Compare Dash Style
				DoubleCollection previousLineDashes = previousUnderline.Pen.DashStyle.Dashes, lineDashes = underline.Pen.DashStyle.Dashes;
				if (previousLineDashes == null && lineDashes == null)
				{
					return true;
				}
				else if (previousLineDashes == null || lineDashes == null || previousLineDashes.Count != lineDashes.Count)
				{
					return false;
				}
				for (int i = 0; i < previousLineDashes.Count; i++)
				{
					if (previousLineDashes[i] != lineDashes[i])
					{
						return false;
					}
				}
				return true;
			}
		}

		internal class EndOfParagraphRun : RunElement
		{
			public EndOfParagraphRun()
				: base(null)	// null for no Binding Element
			{ }
			public override int TextLength
			{
				get { return 1; }
			}

			public override bool ResetsCountContinuously { get { return true; } }

			// For Measure
			public override StaticTextRunProperties TextProperty(RenderingContext context) { return this; }
			public override void InitParagraph(double uiScale, double emSize) { }
			public override TextRun CreateTextElement(TextGroupingData groupData)
			{
				return new TextEndOfLine(1);
			}
		}

	}
}
