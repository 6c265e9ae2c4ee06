using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace Drarivan.ImageGearSharp.PresentationSdk
{
	/// <summary>
	/// Class that performs the low-level text formatting.
	/// </summary>
	internal class TextFormatter : IDisposable
	{
		#region Data

		private const double DefaultTextSize = 1.0;
		private Converter Converter;
		private TextSource TextSource;
		private ParagraphTextSource ParagraphSource;
		private System.Windows.Media.TextFormatting.TextFormatter TextFormatterInstance;
		private System.Windows.Media.TextFormatting.TextFormatter TextJustifyingFormatter;

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Constructor for the TextFormatter class.
		/// </summary>
		/// <param name="converter">The Converter object.</param>
		public TextFormatter(Converter converter)
		{
			this.Converter = converter;
			TextSource = new TextSource();
			ParagraphSource = new ParagraphTextSource();
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Retrieves the bounding box of a framework text format.
		/// </summary>
		/// <param name="textSpan">The span of text.</param>
		/// <param name="textLine">The line the text is on.</param>
		/// <returns>RectangleZ representing the bounding box.</returns>
		public static RectangleZ FrameworkBoundsForTextSpan(TextSpan<TextRun> textSpan, TextLine textLine)
		{
			FrameworkText frameworkText = textSpan.Value as FrameworkText;
			if (frameworkText is not null)
			{
				IList<TextBounds> bounds = textLine.GetTextBounds(frameworkText.Run.Position, textSpan.Length);
				// No bounds means nothing can be measured, so the caller gets null.
				if (bounds is null || bounds.Count == 0)
					return null;

				// First collect the union of all bounds
				Rect frameworkBounds = new Rect();
				UnionBounds(bounds, out frameworkBounds);

				return new RectangleZ(frameworkBounds.X, frameworkBounds.Y, frameworkBounds.Width, frameworkBounds.Height);
			}

			UnderlineText underlineText = textSpan.Value as UnderlineText;
			if (underlineText is not null)
			{
				// Floaters have no bounds on the line, so they give null just like other run
				// types.
				if (!underlineText.Inline.IsFloater)
					return underlineText.Inline.BoundingBox;
			}

			return null;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initialize the TextFormatter.
		/// </summary>
		public void Initialize()
		{
			TextFormatterInstance = System.Windows.Media.TextFormatting.TextFormatter.Create();
			TextJustifyingFormatter = System.Windows.Media.TextFormatting.TextFormatter.Create();
		}

		/// <summary>
		/// Unintialize the TextFormatter.
		/// </summary>
		public void Dispose()
		{
			// The two formatters are created together in Initialize, so a null check on one covers
			// both, and a second Dispose does nothing.
			if (TextFormatterInstance is not null)
			{
				TextFormatterInstance.Dispose();
				TextJustifyingFormatter.Dispose();

				TextFormatterInstance = null;
				TextJustifyingFormatter = null;
			}

			GC.SuppressFinalize(this);
		}

		#region Layout

		/// <summary>
		/// Compute all formatting for a text inline.
		/// </summary>
		/// <param name="inline">The text inline.</param>
		public void TextMetrics(TextInline inline)
		{
			TextMetrics(inline, null);
		}

		/// <summary>
		/// Compute the metrics of a paragraph formatted as single lines without wrapping.
		/// </summary>
		/// <param name="paragraph">The paragraph, null to create one.</param>
		/// <param name="text">The text for the paragraph if no paragraph is passed in.</param>
		/// <param name="style">The style to use for the text if no paragraph is passed in</param>
		/// <returns>CharacterBounds with the metrics.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
		public CharacterBounds TextMetricsForParagraphHeight(MarkupBlock paragraph, string text, Style style)
		{
			bool usingParagraph = true;
			if (paragraph is null)
			{
				paragraph = MarkupBlock.CreateParagraph(null, text, style);
				usingParagraph = false;
			}

			// Get paragraph properties
			FlowDirection flowDirection = Converter.Defaults.FlowDirection;
			TextAlignment textAlignment = Converter.Defaults.Justification;
			DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues lineSpacingRule = Converter.Defaults.LineSpacingRule;
			double lineSpacing = 0;
			double maxWidth = Converter.RootTextLayout.Width;
			if (paragraph.Style is not null)
			{
				paragraph.Style.TryLocalValue(TextInline.FlowDirectionProperty, ref flowDirection);
				paragraph.Style.TryLocalValue(TextInline.JustificationProperty, ref textAlignment);
				paragraph.Style.TryLocalValue(TextInline.LineSpacingRuleProperty, ref lineSpacingRule);
				paragraph.Style.TryLocalValue(TextInline.LineSpacingProperty, ref lineSpacing);
			}

			// Create line break context
			CharacterBounds bounds = null;
			int currentTextIndex = 0;
			TextLineBreak previousLineBreak = null;

			// Set up TextFormatter
			ParagraphSource.MarkupBlock = paragraph;
			// NoWrap keeps each paragraph break on a single line, so the width only limits the
			// layout and never breaks the text.
			TextParaProp paraProperties = new TextParaProp(flowDirection, textAlignment, false, false, new ParagraphMarker(null), TextWrapping.NoWrap, lineSpacing, 0, 0);

			// Format and compute bounds for a one-line paragraph.
			while (currentTextIndex < paragraph.Text.Length)
			{
				if (lineSpacing != 0)
				{
					switch (lineSpacingRule)
					{
						case DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.AtLeast:
							// Minimum line height for this line
							paraProperties.SetLineHeight(0);
							using (TextLine calcLine = TextJustifyingFormatter.FormatLine(ParagraphSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
							{
								if (calcLine.Height < lineSpacing)
									paraProperties.SetLineHeight(lineSpacing);
							}
							break;

						case DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto:
							// Multiple spacing
							paraProperties.SetLineHeight(0);
							if (lineSpacing != DefaultTextSize)
							{
								using (TextLine calcLine = TextJustifyingFormatter.FormatLine(ParagraphSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
								{
									paraProperties.SetLineHeight(calcLine.Height * lineSpacing);
								}
							}
							break;
					}
				}

				using (TextLine line = TextJustifyingFormatter.FormatLine(ParagraphSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
				{
					// The bounds are replaced on every line, so the caller receives the last
					// line's metrics.
					bounds = new CharacterBounds(line, line.Height, 0);

					// Move to next line
					currentTextIndex += line.Length;
					previousLineBreak = line.GetTextLineBreak();

					if (usingParagraph)
					{
						// Position is set to 0 so GetTextBounds measures this block from its own
						// first character.
						paragraph.Position = 0;

						// Align the bounding rectangle of the text with the left edge of the bounding box.
						Rect firstBounds = new Rect();
						Rect lastBounds = new Rect();

						IList<TextSpan<TextRun>> runSpans = line.GetTextRunSpans();
						ComputeNormalTextGlyphExtent(runSpans, line, out double runUnderlineOffset,
							out double runUnderlineWidth, out TextRunBounds firstRunBounds);

						foreach (TextSpan<TextRun> textSpan in runSpans)
						{
							// Only the span belonging to this paragraph is measured. The first
							// match ends the search.
							if (textSpan.Value is FrameworkText frameworkText && frameworkText.Run == paragraph)
							{
								// First collect the union of all bounds
								IList<TextBounds> textBounds = line.GetTextBounds(frameworkText.Run.Position, textSpan.Length);
								UnionBounds(textBounds, out firstBounds);
								UnionTextRunBounds(textBounds, firstBounds, out lastBounds);

								// Store metrics
								frameworkText.Run.BoundingBox.Width = firstBounds.Width;
								frameworkText.Run.BoundingBox.Height = lastBounds.Height;
								frameworkText.Run.Metrics = new CharacterMetrics(0, lastBounds.Top, runUnderlineOffset,
									runUnderlineWidth, line, frameworkText.Properties);

								// Only one paragraph allowed
								frameworkText.Run.AlignTextBounds();
								break;
							}
						}
					}
				}
			}

			return bounds;
		}

		/// <summary>
		/// Measures a text inline. Only the measurements that have a value are computed.
		/// </summary>
		/// <param name="inline">The text inline.</param>
		/// <param name="measurements">Receives the minimum and maximum widths and the line heights.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		public void MeasureInline(TextInline inline, TextMeasurements measurements)
		{
			double lineSpacing = 0;
			int textLength = inline.InlineTextLength;

			// No text, so measure a placeholder
			if (textLength == 0)
			{
				// Empty text is given the placeholder's height, and zero for both widths.
				double placeholderHeight = TextMetricsForParagraphHeight(null, Converter.NoTextPlaceholder, inline.Style).Height;
				if (measurements.MinWidth.HasValue)
					measurements.MinWidth = 0;
				if (measurements.MaxWidth.HasValue)
					measurements.MaxWidth = 0;
				if (measurements.MaxLineHeight.HasValue)
					measurements.MaxLineHeight = placeholderHeight;
				if (measurements.FirstLineHeight.HasValue)
					measurements.FirstLineHeight = placeholderHeight;
				if (measurements.LastLineHeight.HasValue)
					measurements.LastLineHeight = placeholderHeight;
				return;
			}

			// Get paragraph properties
			FlowDirection flowDirection = Converter.Defaults.FlowDirection;
			TextAlignment textAlignment = Converter.Defaults.Justification;
			DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues lineSpacingRule = Converter.Defaults.LineSpacingRule;
			Style inlineStyle = inline.Style;
			if (inlineStyle is not null)
			{
				inlineStyle.TryLocalValue(TextInline.FlowDirectionProperty, ref flowDirection);
				inlineStyle.TryLocalValue(TextInline.JustificationProperty, ref textAlignment);
				inlineStyle.TryLocalValue(TextInline.LineSpacingRuleProperty, ref lineSpacingRule);
				inlineStyle.TryLocalValue(TextInline.LineSpacingProperty, ref lineSpacing);
			}

			bool initialLine = true;
			bool minMaxWidthComputed = false;
			double maxWidth = inline.BoundingBox.Width;
			int currentTextIndex = 0;
			TextLineBreak previousLineBreak = null;

			// Set up TextFormatter
			TextSource.MarkupBlock = inline;
			TextParaProp paraProperties = new TextParaProp(flowDirection, textAlignment, initialLine, false, new ParagraphMarker(null), TextWrapping.Wrap, lineSpacing, 0, 0);
			while (currentTextIndex < textLength)
			{
				if (lineSpacing != 0)
				{
					switch (lineSpacingRule)
					{
						case DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.AtLeast:
							// Minimum line height for this line
							paraProperties.SetLineHeight(0);
							using (TextLine calcLine = TextFormatterInstance.FormatLine(TextSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
							{
								if (calcLine.Height < lineSpacing)
									paraProperties.SetLineHeight(lineSpacing);
							}
							break;

						case DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto:
							// Multiple spacing
							paraProperties.SetLineHeight(0);
							using (TextLine calcLine = TextFormatterInstance.FormatLine(TextSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
							{
								paraProperties.SetLineHeight(calcLine.Height * lineSpacing);
							}
							break;
					}
				}

				// The minimum and maximum widths are computed once for the whole paragraph
				if (!minMaxWidthComputed && (measurements.MinWidth.HasValue || measurements.MaxWidth.HasValue))
				{
					minMaxWidthComputed = true;
					// The min and max widths cover the whole paragraph from index 0, whatever line
					// is being formatted.
					MinMaxParagraphWidth minMaxWidth = TextFormatterInstance.FormatMinMaxParagraphWidth(TextSource, 0, paraProperties);
					if (measurements.MinWidth.HasValue)
						measurements.MinWidth = minMaxWidth.MinWidth;
					if (measurements.MaxWidth.HasValue)
						measurements.MaxWidth = minMaxWidth.MaxWidth;
				}

				using (TextLine line = TextFormatterInstance.FormatLine(TextSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
				{
					if (measurements.MaxLineHeight.HasValue && line.Height > measurements.MaxLineHeight.Value)
						measurements.MaxLineHeight = line.Height;

					if (measurements.LastLineHeight.HasValue)
						measurements.LastLineHeight = line.Height;

					// Move to next line
					currentTextIndex += line.Length;
					// The line break state must be passed on, or the next line would be formatted
					// as the start of a new paragraph.
					previousLineBreak = line.GetTextLineBreak();

					if (initialLine)
					{
						if (measurements.FirstLineHeight.HasValue)
						{
							measurements.FirstLineHeight = line.Height;

							// Stop when only the first line is of interest
							if (!measurements.LastLineHeight.HasValue && !measurements.MaxLineHeight.HasValue)
								break;
						}

						initialLine = false;
					}
				}
			}
		}

		/// <summary>
		/// Computes the underline metrics of a line and the bounds of its first baseline run.
		/// </summary>
		/// <param name="textRunSpans">The text runspans.</param>
		/// <param name="textLine">The text line.</param>
		/// <param name="runUnderlineOffset">Returns the offset where the underline begins.</param>
		/// <param name="runUnderlineWidth">Returns the width to draw the underline.</param>
		/// <param name="firstBaselineRunTextRunBounds">Returns the textRunBounds used for superscripts and subscripts.</param>
		private static void ComputeNormalTextGlyphExtent(IList<TextSpan<TextRun>> textRunSpans, TextLine textLine,
			out double runUnderlineOffset, out double runUnderlineWidth, out TextRunBounds firstBaselineRunTextRunBounds)
		{
			runUnderlineWidth = DefaultTextSize;
			firstBaselineRunTextRunBounds = null;

			double maxUnderlineOffset = double.NegativeInfinity;

			foreach (TextSpan<TextRun> textRunSpan in textRunSpans)
			{
				if (textRunSpan.Value.Properties is not null)
				{
					// Get the largest underline offset among the runs
					double maxOffset = textRunSpan.Value.Properties.FontRenderingEmSize *
						Math.Abs(textRunSpan.Value.Properties.Typeface.UnderlinePosition);

					// Runs whose fonts have no underline position are ignored. The thickness comes
					// from the same run as the lowest underline.
					if (maxOffset != 0 && maxOffset > maxUnderlineOffset)
					{
						maxUnderlineOffset = maxOffset;
						runUnderlineWidth = textRunSpan.Value.Properties.FontRenderingEmSize *
							textRunSpan.Value.Properties.Typeface.UnderlineThickness;
					}

					if (firstBaselineRunTextRunBounds is null)
					{
						if (textRunSpan.Value is FrameworkText frameworkText)
						{
							if (frameworkText.Properties.BaselineAlignment == BaselineAlignment.Baseline)
							{
								IList<TextBounds> textBounds = textLine.GetTextBounds(frameworkText.Run.Position, textRunSpan.Length);
								// Only the first bounds entry of the first baseline run is used as
								// the reference for sub and superscripts.
								if (textBounds[0].TextRunBounds is not null)
									firstBaselineRunTextRunBounds = textBounds[0].TextRunBounds[0];
							}
						}
					}
				}
			}
			// With no usable run, the offset is 0 and the width keeps its default of 1.0.
			runUnderlineOffset = maxUnderlineOffset != double.NegativeInfinity ? maxUnderlineOffset : 0;
		}

		/// <summary>
		/// Unions text bounds together.
		/// </summary>
		/// <param name="textBounds">The input text bounds.</param>
		/// <param name="firstBounds">Returns the unioned bounds.</param>
		private static void UnionBounds(IList<TextBounds> textBounds, out Rect firstBounds)
		{
			// Do a union of all the TextBounds to get the total bounding box
			firstBounds = textBounds[0].Rectangle;
			// The caller must pass at least one entry, because entry 0 is read without a check.
			if (textBounds.Count == 1)
			{
				return;
			}

			for (int i = 1; i < textBounds.Count; i++)
				firstBounds.Union(textBounds[i].Rectangle);
		}

		/// <summary>
		/// Unions text bounds togther using their text run bounds.
		/// </summary>
		/// <param name="textBounds">The input text bounds.</param>
		/// <param name="firstBounds">The bounds of the first item in text bounds in case the first item has no text bounds.</param>
		/// <param name="lastBounds">Returns the unioned bounds.</param>
		private static void UnionTextRunBounds(IList<TextBounds> textBounds, Rect firstBounds, out Rect lastBounds)
		{
			// If the first text bounds have no run bounds, then use the passed in bounds.
			TextBounds lastTextBounds = textBounds[0];
			// Without run bounds the plain union passed in is used instead.
			if (lastTextBounds.TextRunBounds is null || lastTextBounds.TextRunBounds.Count == 0)
			{
				lastBounds = firstBounds;
				return;
			}

			// Union of all the runs in the first text bounds
			lastBounds = lastTextBounds.TextRunBounds[0].Rectangle;
			if (lastTextBounds.TextRunBounds.Count > 1)
			{
				for (int j = 1; j < lastTextBounds.TextRunBounds.Count; j++)
					lastBounds.Union(lastTextBounds.TextRunBounds[j].Rectangle);
			}

			if (textBounds.Count == 1) return;

			// Union the rest of the text bounds
			for (int index = 1; index < textBounds.Count; index++)
			{
				lastTextBounds = textBounds[index];
				if (lastTextBounds.TextRunBounds is null)
					continue;
				for (int j = 0; j < lastTextBounds.TextRunBounds.Count; j++)
					lastBounds.Union(lastTextBounds.TextRunBounds[j].Rectangle);
			}
		}

		/// <summary>
		/// Compute all formatting for a text block.
		/// </summary>
		/// <param name="inline">The inline.</param>
		/// <param name="floaterGaps">Tracks floater gaps for a text block (just left and right sides at this time).
		/// If there is already a floater gap list (like when relayouting because this is a floater that succeeeds another),
		/// then the list will get expanded/appended.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification = "This is easily mainatainable.")]
		private void TextMetrics(TextInline inline, List<FloaterGap> floaterGaps)
		{
			// Get paragraph properties
			Style inlineStyle = inline.Style;
			FlowDirection flowDirection = Converter.GetFlowDirection(inlineStyle);
			double maxWidth = inline.BoundingBox.Width;
			bool leftToRightFlow = flowDirection == FlowDirection.LeftToRight;
			int textLength = inline.InlineTextLength;
			ParagraphIndent indent = null;

			// No text, so the metrics come from a placeholder
			if (textLength == 0)
			{
				if (inlineStyle is not null)
				{
					inlineStyle.TryLocalValue(TextInline.IndentProperty, ref indent);

					TextProperty bulletProperty = inlineStyle.MinLocalProperty(PropertyNodeType.Bullet);
					if (bulletProperty is not null)
					{
						TextProperty paragraphProperty = inlineStyle.MinLocalProperty(TextInline.ParagraphProperty);
						if (paragraphProperty is not null)
						{
							// A bullet that only comes from a style is turned off when the
							// paragraph itself has direct formatting.
							if (paragraphProperty.IsDirectFormatting && !bulletProperty.IsDirectFormatting)
							{
								inlineStyle.SetLocalValue(bulletProperty, false);
							}
						}
					}
				}

				// Compute the height 
				inline.FirstLineMetrics = TextMetricsForParagraphHeight(null, Converter.NoTextPlaceholder, inlineStyle);

				// Offset the bounds rectangle so text will be positioned properly
				if (indent is not null)
				{
					// Adjust for the left indent
					if (indent.Left is not null)
					{
						maxWidth -= indent.Left.Value;
						// An indent wider than the box falls back to the placeholder width rather
						// than a zero or negative width.
						if (maxWidth <= 0)
							maxWidth = inline.FirstLineMetrics.Width;

						inline.BoundingBox.Width = maxWidth;

						// Adjust for rendering from left edge for LTR or from right edge for RTL
						if (leftToRightFlow)
							inline.BoundingBox.X += indent.Left.Value;
					}

					// Adjust for the right indent
					if (indent.Right is not null)
					{
						maxWidth -= indent.Right.Value;
						if (maxWidth <= 0)
							maxWidth = inline.FirstLineMetrics.Width;

						inline.BoundingBox.Width = maxWidth;

						// Don't adjust since we're right aligned for RTL
						if (!leftToRightFlow)
							inline.BoundingBox.X -= indent.Right.Value;
					}

				}

				// The start is the right edge for RTL flow.
				inline.FirstLineMetrics.Start = leftToRightFlow ? inline.BoundingBox.X : (inline.BoundingBox.X + maxWidth);
				inline.LastLineHeight = inline.BoundingBox.Height = inline.FirstLineMetrics.Height;
				return;
			}

			// Normal text case
			TextAlignment textAlignment = Converter.Defaults.Justification;
			DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues lineSpacingRule = Converter.Defaults.LineSpacingRule;
			DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues verticalAlignment = DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues.Baseline;
			TabStopCollection paragraphTabs = null;
			double lineSpacing = 0;
			double lineWidth = maxWidth;
			// In RTL flow the offset is the right edge of the box, and runs are placed by
			// subtracting from it.
			double horzOffset = leftToRightFlow ? inline.BoundingBox.X : (inline.BoundingBox.X + maxWidth);
			double offsetTop = inline.BoundingBox.Y;
			if (inlineStyle is not null)
			{
				inlineStyle.TryLocalValue(TextInline.JustificationProperty, ref textAlignment);
				inlineStyle.TryLocalValue(TextInline.LineSpacingRuleProperty, ref lineSpacingRule);
				inlineStyle.TryLocalValue(TextInline.VerticalAlignmentProperty, ref verticalAlignment);
				inlineStyle.TryLocalValue(TextInline.IndentProperty, ref indent);
				inlineStyle.TryLocalValue(TextInline.LineSpacingProperty, ref lineSpacing);

				// Compute the tab stop positions of the paragraph
				paragraphTabs = inlineStyle.ParagraphTabs;
				// The tab stops are built from the unindented start offset.
				TabController.CreateParagraphTab(paragraphTabs, horzOffset, leftToRightFlow);
			}

			// Horizontal extent of the layout area
			LayoutBounds layoutBounds = inline.BindingElement.Section.Layout.Bounds;
			double lineHeight;
			double adjustedOffsetX, distanceX, verticalOffset, lineWidthIncludingWhitespace;
			double runUnderlineOffset, runUnderlineWidth;
			double firstLineSpacing = 0;
			double calculatedWhiteSpace = 0;
			// The line end comes from the section layout, not from the inline, so text after a gap
			// can reach the section's right edge.
			double endOfLineX = layoutBounds.Left + layoutBounds.Width;

			if (indent is not null)
			{
				// Adjust for the left indent
				if (indent.Left is not null)
				{
					maxWidth -= indent.Left.Value;
					// When the indents use up all the width, the placeholder text's width is used,
					// so the line still has room to be formatted.
					if (maxWidth <= 0)
						maxWidth = calculatedWhiteSpace = TextMetricsForParagraphHeight(null, Converter.NoTextPlaceholder, inlineStyle).Width;

					inline.BoundingBox.Width = maxWidth;

					if (leftToRightFlow)
					{
						horzOffset += indent.Left.Value;
						inline.BoundingBox.X = horzOffset;
					}
				}

				// Adjust for the right indent
				if (indent.Right is not null)
				{
					maxWidth -= indent.Right.Value;
					// The right indent also moves the line end used when text continues after a
					// gap.
					endOfLineX -= indent.Right.Value;
					if (maxWidth <= 0)
					{
						if (calculatedWhiteSpace == 0)
							calculatedWhiteSpace = TextMetricsForParagraphHeight(null, Converter.NoTextPlaceholder, inlineStyle).Width;

						maxWidth = calculatedWhiteSpace;
					}

					inline.BoundingBox.Width = maxWidth;
				}

				// A negative first line indent widens the bounding box
				if (indent.FirstLine is not null)
				{
					firstLineSpacing = indent.FirstLine.Value;
					if (firstLineSpacing < 0)
					{
						// A negative first-line indent hangs outside the box, so the box is
						// widened. For example, an indent of -18 adds 18 to the width and moves X
						// left by 18 in LTR flow.
						inline.BoundingBox.Width -= firstLineSpacing;
						if (leftToRightFlow)
							inline.BoundingBox.X += firstLineSpacing;
					}
				}
			}

			// Now loop through the paragraph text creating multiple paragraphs
			bool initialLine = true;
			bool dirtyFloater = false;
			bool isFloater = false;
			bool isCharacterAnchoredX = false;
			bool isCharacterAnchoredY = false;
			int currentTextIndex = 0;
			int compositeLineIndex = 0;
			TextLineBreak previousLineBreak = null;
			TextRunBounds firstBaselineRunTextRunBounds = null;
			Rect runBounds = new Rect();
			Rect lastBounds = new Rect();
			List<FloaterGap> lineLeftRightFloaterGaps = null;
			FloaterGap lastGapRecord = null;
			// The indented start offset and width are kept so every line can return to them after
			// wrapping around a gap.
			double initialOffsetX = horzOffset;
			double initialMaxWidth = maxWidth;

			// Fit a test string to get the smallest width that text may be fitted in beside a floater
			if (floaterGaps is not null)
			{
				// The test string's width is the narrowest space beside a floater that text is
				// allowed to use.
				calculatedWhiteSpace = TextMetricsForParagraphHeight(null, Converter.TestTextFitPlaceholder, inlineStyle).Width;
			}

			// Set up TextFormatter
			TextSource.MarkupBlock = inline;
			TextParaProp paraProperties = new TextParaProp(flowDirection, textAlignment, initialLine, false, new ParagraphMarker(null), TextWrapping.Wrap, lineSpacing, firstLineSpacing, 0);
			while (currentTextIndex < textLength)
			{
				if (lineSpacing != 0)
				{
					switch (lineSpacingRule)
					{
						case DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.AtLeast:
							// Minimum line height for this line
							paraProperties.SetLineHeight(0);
							// The line is formatted once with no fixed height to read its natural
							// height, then formatted again with the chosen height.
							using (TextLine calcLine = TextFormatterInstance.FormatLine(TextSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
							{
								// An "at least" rule only raises the height. For example, a
								// 14-unit line with a spacing of 18 becomes 18, while a 24-unit
								// line stays at 24.
								if (calcLine.Height < lineSpacing)
									paraProperties.SetLineHeight(lineSpacing);
							}
							break;

						case DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto:
							// Multiple spacing
							paraProperties.SetLineHeight(0);
							// A multiple of exactly 1.0 is single spacing, so the natural height
							// is kept and the extra format call is skipped. For example, 1.5 times
							// a 20-unit line gives 30.
							if (lineSpacing != DefaultTextSize)
							{
								using (TextLine calcLine = TextFormatterInstance.FormatLine(TextSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
								{
									paraProperties.SetLineHeight(calcLine.Height * lineSpacing);
								}
							}
							break;
					}
				}

				// The first line indent only applies to the first line
				if (!initialLine)
				{
					// The first-line indent is cleared once, on the first line after the initial
					// one. All later lines use a zero indent.
					if (paraProperties.FirstLineInParagraph)
					{
						paraProperties.SetFirstLineInParagraph(false);
						paraProperties.SetIndent(0);
					}
				}

				// Format a line at a time for as many lines as needed to layout the entire text block
				using (TextLine line = TextFormatterInstance.FormatLine(TextSource, currentTextIndex, maxWidth, paraProperties, previousLineBreak))
				{
					// Handle vertical text alignment
					switch (verticalAlignment)
					{
						case DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues.Top:
							// The vertical offset is measured from the top of the line, so it
							// decides where each run's OffsetY falls inside the line.
							verticalOffset = line.TextHeight;
							break;
						case DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues.Center:
							verticalOffset = line.Height / 2;
							break;
						case DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues.Bottom:
							verticalOffset = line.Height;
							break;
						default:  // Baseline
							verticalOffset = line.Baseline;
							break;
					}

					dirtyFloater = false;
					lineHeight = line.Height;

					// Store line metrics
					lineWidthIncludingWhitespace = line.WidthIncludingTrailingWhitespace;
					IList<TextSpan<TextRun>> runSpans = line.GetTextRunSpans();

					// Compute some text attributes
					ComputeNormalTextGlyphExtent(runSpans, line, out runUnderlineOffset, out runUnderlineWidth, out firstBaselineRunTextRunBounds);
					foreach (TextSpan<TextRun> runSpan in runSpans)
					{
						if (runSpan.Value is FrameworkText frameworkText)
						{
							// Runs positioned on an earlier pass of the same line are skipped, so
							// a relayout does not move them a second time.
							if (frameworkText.Run.IsFormatted)
								continue;

							// Get the bounding box containing the line
							IList<TextBounds> textBounds = line.GetTextBounds(frameworkText.Run.Position, runSpan.Length);
							UnionBounds(textBounds, out runBounds);
							UnionTextRunBounds(textBounds, runBounds, out lastBounds);

							if (textAlignment == TextAlignment.Justify && frameworkText.Run.IsJustifiable())
							{
								int runLengthTotal = 0;
								ContentRun currRun = null;
								Rect bounds = new Rect();

								// Position the run for selection calcs
								frameworkText.Run.BoundingBox.X = leftToRightFlow ? (horzOffset + runBounds.X) : (horzOffset - runBounds.X - runBounds.Width);

								for (int index = 0; index < frameworkText.Run.Content.Count; index++)
								{
									currRun = frameworkText.Run.Content[index];
									textBounds = line.GetTextBounds(frameworkText.Run.Position + runLengthTotal, currRun.RunLength);
									UnionBounds(textBounds, out bounds);

									currRun.OffsetV = leftToRightFlow ? (horzOffset + bounds.X) : (horzOffset - bounds.X - bounds.Width);
									currRun.OffsetY = offsetTop + verticalOffset;

									runLengthTotal += currRun.RunLength;

									// A content run that reaches past the end of this line is
									// split at the line boundary. The rest is placed when the next
									// line is formatted.
									if (runLengthTotal > runSpan.Length)
									{
										frameworkText.Run.SplitHyperlink(runSpan.Length);
										break;
									}
								}
							}
							else
							{
								// Align with the left edge of the line.
								frameworkText.Run.OffsetV = frameworkText.Run.BoundingBox.X =
									leftToRightFlow ? horzOffset + runBounds.X : horzOffset - runBounds.X - runBounds.Width;
							}
							frameworkText.Run.OffsetY = frameworkText.Run.BoundingBox.Y = offsetTop + verticalOffset;
							frameworkText.Run.BoundingBox.Width = runBounds.Width;

							// Change the height if this is not regular text.
							if (frameworkText.Properties.BaselineAlignment != BaselineAlignment.Baseline)
							{
								// With no baseline run on the line, a superscript's negative top
								// is flipped to positive. Otherwise sub and superscripts take the
								// first baseline run's top and height.
								if (firstBaselineRunTextRunBounds is null)
								{
									// Text is super or subscript
									if (frameworkText.Properties.BaselineAlignment == BaselineAlignment.Superscript)
										lastBounds.Y = Math.Abs(lastBounds.Y);
								}
								else
								{
									// Subscripts and superscripts take the bounds
									// of the first baseline run so they never affect
									// the line height.
									lastBounds.Y = firstBaselineRunTextRunBounds.Rectangle.Y;
									lastBounds.Height = firstBaselineRunTextRunBounds.Rectangle.Height;
								}
							}

							// Store the first line metrics
							if (initialLine)
							{
								// Only the first run on the first line sets the first-line
								// metrics. Later runs on that line leave them alone.
								if (inline.FirstLineMetrics is null)
								{
									inline.FirstLineMetrics = new CharacterBounds(line, lineHeight,
										leftToRightFlow ? (horzOffset + runBounds.X) : (horzOffset - runBounds.X));
								}
							}

							// Set the actual text run height
							frameworkText.Run.BoundingBox.Height = lastBounds.Height;

							// With exact line spacing, shrink runs that are taller than the line
							if (lineSpacingRule == DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Exact &&
								lineSpacing != 0 && frameworkText.Run.BoundingBox.Height > lineHeight)
							{
								// With exact spacing, a run taller than the line is clipped to the
								// line height only when the run asks for it.
								if (frameworkText.Run.ForceShrinkText)
								{
									frameworkText.Run.ShrinkTextBounds(0, Math.Abs(lastBounds.Top));
									frameworkText.Run.BoundingBox.Height = lineHeight;
								}
							}

							if (floaterGaps is not null)
							{
								FloaterGap gapItem = FloaterGap.GapAtOffsetV(frameworkText.Run, floaterGaps);
								if (gapItem is not null && gapItem != lastGapRecord)
								{
									// The gap lies ahead of the current start, so the line must
									// stop at the gap. For example, with LTR flow, horzOffset 72
									// and a gap at X 200, the line width becomes 128.
									if (leftToRightFlow ? gapItem.X > horzOffset : horzOffset > gapItem.X + gapItem.Width)
									{
										// The gap hasn't started yet, so the line ends at the gap
										maxWidth = leftToRightFlow ? (gapItem.X - horzOffset) : (horzOffset - (gapItem.X + gapItem.Width));
										lastGapRecord = gapItem;
									}
									else
									{
										// Skip past the gap
										horzOffset = leftToRightFlow ? (gapItem.X + gapItem.Width) : gapItem.X;
										// In RTL flow horzOffset is the right edge, so the
										// remaining width runs from there back to the left edge of
										// the box.
										maxWidth = leftToRightFlow ? (endOfLineX - horzOffset) : (horzOffset - inline.BoundingBox.X);

										if (compositeLineIndex == 0)
										{
											if (leftToRightFlow && firstLineSpacing != 0)
											{
												// Should never be a first line indent for RTL since they are right aligned
												horzOffset -= firstLineSpacing;
											}
										}

										lastGapRecord = null;

										// The space beside the floater is narrower than the test
										// string. The line goes back to its full width and drops
										// down instead.
										if (maxWidth <= calculatedWhiteSpace)
										{
											// Text doesn't fit beside the floater, so move down
											horzOffset = initialOffsetX;
											maxWidth = initialMaxWidth;

											if (compositeLineIndex == 0)
											{
												if (gapItem.IsSquare &&
													(leftToRightFlow ? gapItem.X < horzOffset : gapItem.X < horzOffset - inline.BoundingBox.X) &&
													(leftToRightFlow ? gapItem.Right > endOfLineX : gapItem.Right > horzOffset))
												{
													// Move the text below the shape
													offsetTop = inline.BoundingBox.Y = gapItem.Bottom + 0.5;
												}
												else
												{
													// Otherwise the line moves down one unit at a time
													// and is tried again until the gap no longer
													// overlaps.
													offsetTop++;
													inline.BoundingBox.Y += 1;
												}
											}
											else
											{
												// On later lines a full line height is skipped
												// instead of a single unit.
												offsetTop += lineHeight;
												inline.BoundingBox.Height += lineHeight;
											}
										}
									}

									dirtyFloater = true;
									break; // ...and relayout the entire line
								}
								else if (line.IsTruncated)
								{
									// Shift it back past the last gap since the text didn't fit before it
									if (lastGapRecord is not null)
									{
										// A truncated line did not fit before the gap, so it is
										// retried after the last gap recorded.
										horzOffset = leftToRightFlow ? (lastGapRecord.X + lastGapRecord.Width) : lastGapRecord.X;
										maxWidth = leftToRightFlow ? endOfLineX - horzOffset : (horzOffset - inline.BoundingBox.X);
										lastGapRecord = null;

										// If this can fit in what remains then relayout the line there
										if (maxWidth > calculatedWhiteSpace)
										{
											dirtyFloater = true;
											break; // ...and relayout the entire line
										}
									}

									// If that didn't work, then reset to the original horizontal limits
									// and move down a line.
									if (horzOffset != initialOffsetX || maxWidth != initialMaxWidth)
									{
										horzOffset = initialOffsetX;
										maxWidth = initialMaxWidth;
										offsetTop += lineHeight;
										inline.BoundingBox.Height += lineHeight;
										dirtyFloater = true;
										break; // ...and relayout the entire line
									}
								}
							} // if GapRecords not null

							// Store a runs metrics for potential use in hittesting and selection calculations.
							frameworkText.Run.Metrics = new CharacterMetrics(verticalOffset, lastBounds.Top, runUnderlineOffset,
								runUnderlineWidth, line, frameworkText.Properties);

							// Only want to do this once for each text run so sub/super script doesn't get aligned twice which it already is aligned on the 1st baseline
							frameworkText.Run.AlignTextBounds();

							frameworkText.Run.IsFormatted = true;
							frameworkText.Run.Line = compositeLineIndex;

						} // if FrameworkText
						else if (runSpan.Value is UnderlineText underlineText)
						{
							if (underlineText.Inline.IsFormatted)
								continue;

							if (!underlineText.IsPositioned)
							{
								isFloater = underlineText.Inline.IsFloater;

								// Floaters anchored to the character are positioned relative to the line
								isCharacterAnchoredX = isFloater && underlineText.Inline.HorizontalAnchor == AnchorType.Character;
								isCharacterAnchoredY = isFloater && underlineText.Inline.VerticalAnchor == AnchorType.Character;

								// A floater not anchored to a character is placed at the line
								// start. Inline objects and character-anchored floaters are placed
								// at their own character position.
								distanceX = isFloater && !isCharacterAnchoredX ? 0 : line.GetDistanceFromCharacterHit(new CharacterHit(underlineText.Inline.Position, 0));
								adjustedOffsetX = leftToRightFlow ? (horzOffset + distanceX) : (horzOffset - distanceX);

								// Position the object
								underlineText.SetActualSizeAndPos(adjustedOffsetX, isFloater && !isCharacterAnchoredY ? inline.BoundingBox.Y : offsetTop,
									verticalOffset, leftToRightFlow ? layoutBounds.Left : (layoutBounds.Left + layoutBounds.Width),
									leftToRightFlow ? horzOffset + maxWidth - adjustedOffsetX : maxWidth - (horzOffset - adjustedOffsetX), flowDirection,
									paragraphTabs, runSpans, line, inline, Converter);

								underlineText.IsPositioned = true;
								underlineText.IsHidden = isFloater;

								// Track floaters that wrap text so the inline can be laid out around them
								if (isFloater && floaterGaps is null && underlineText.Inline.Wrapping is not null)
								{
									if (underlineText.Inline.Wrapping.IsSideWrap)
									{
										if (lineLeftRightFloaterGaps is null)
											lineLeftRightFloaterGaps = new List<FloaterGap>();

										underlineText.Inline.UpdateWrapping();
										lineLeftRightFloaterGaps.Add(underlineText.Inline.GetFloaterGap());
									}
								}

								// Only one object is positioned per pass. Its size changes the
								// line, so the rest of the spans are measured again on the next
								// pass.
								dirtyFloater = true;
								break; // ...and relayout the entire line
							}

							// Objects with a fixed size don't make the line taller than its text
							if (underlineText.Inline.HasFixedSize && lineHeight > line.TextHeight)
								lineHeight = line.TextHeight;

							// Store the first line metrics
							if (initialLine)
							{
								// A hidden floater may replace the first-line metrics when the
								// line height has changed since they were stored.
								if (inline.FirstLineMetrics is null ||
									(underlineText.IsHidden && inline.FirstLineMetrics.Height != lineHeight))
								{
									// Floaters report the start of the line. Inline objects report
									// their left edge for LTR and their right edge for RTL.
									adjustedOffsetX = underlineText.Inline.IsFloater ? initialOffsetX :
										leftToRightFlow ? underlineText.Inline.BoundingBox.X :
										underlineText.Inline.BoundingBox.X + underlineText.Inline.BoundingBox.Width;

									inline.FirstLineMetrics = new CharacterBounds(line, lineHeight, adjustedOffsetX);
								}
							}

							// Store a runs metrics for potential use in hittesting and selection calculations.
							underlineText.Inline.Metrics = new CharacterMetrics(0, offsetTop, runUnderlineOffset,
								runUnderlineWidth, line, underlineText.Properties);

							underlineText.Inline.AlignTextBounds();

							underlineText.Inline.IsFormatted = true;
							underlineText.Inline.Line = compositeLineIndex;
						} // if underlineText
					} // foreach TextSpan

					if (dirtyFloater)
					{
						// currentTextIndex is not advanced, so the same text is formatted again
						// with the new offset and width. The loop moves on only because positioned
						// objects are flagged IsPositioned and formatted runs are flagged
						// IsFormatted, and a gap equal to lastGapRecord is not handled twice.
						continue;    // Try formatting this line again because the borders change because of the reduced space
					}

					// Clean up dirty floater handling
					if (lastGapRecord is not null)
					{
						horzOffset = leftToRightFlow ? (lastGapRecord.X + lastGapRecord.Width) : lastGapRecord.X;
						maxWidth = leftToRightFlow ? (endOfLineX - horzOffset) : (horzOffset - inline.BoundingBox.X);
						lastGapRecord = null;

						// If this can fit in what remains then continue the text after the gap
						if (maxWidth > calculatedWhiteSpace)
						{
							// Another line at this offset is needed..
							currentTextIndex += line.Length;
							if (currentTextIndex < textLength)
							{
								continue;
							}
						}
					}

					// Restore the horizontal limits for the next line
					if (horzOffset != initialOffsetX)
					{
						horzOffset = initialOffsetX;
						maxWidth = initialMaxWidth;
					}

					// Track the widest line
					if (lineWidthIncludingWhitespace > inline.ActualWidth)
						inline.ActualWidth = lineWidthIncludingWhitespace;

					// Update accumulators after we are done with the TextLine
					offsetTop += lineHeight;
					inline.BoundingBox.Height += lineHeight;
					inline.LastLineHeight = lineHeight;
					currentTextIndex += line.Length;
					// The line break state is carried forward only after a whole line is finished,
					// never after a segment beside a gap.
					previousLineBreak = line.GetTextLineBreak();
					initialLine = false;
					compositeLineIndex++; // line count
				}
			} // while remaining text

			// Fully handle unhandled floaters...
			if (inline.FloaterGaps is not null)
			{
				// Append all the left/right floater gaps of this line to the container's list
				if (lineLeftRightFloaterGaps is not null)
				{
					// Gaps already stored on the inline go first, ahead of the gaps found in this
					// pass.
					lineLeftRightFloaterGaps.InsertRange(0, inline.FloaterGaps);
				}
				else
					lineLeftRightFloaterGaps = inline.FloaterGaps;
				// Clear the stored list before recursing so the nested pass does not merge it a
				// second time. It is stored again after the call.
				inline.FloaterGaps = null;
			}

			// If there are any, then process them now
			if (lineLeftRightFloaterGaps is not null)
			{
				inline.SetReformatting(true);
				// Restore the width from before the indent adjustments, because the recursive pass
				// subtracts the indents from BoundingBox.Width again.
				inline.BoundingBox.Width = lineWidth;
				// Relayout the whole inline around the collected side-wrap gaps. The recursive
				// call cannot recurse again: it receives a non-null gap list, so it collects no
				// new gaps, and inline.FloaterGaps was cleared just above.
				TextMetrics(inline, lineLeftRightFloaterGaps);
				inline.FloaterGaps = lineLeftRightFloaterGaps;
			}
		}

		#endregion

		#endregion
	}
}
