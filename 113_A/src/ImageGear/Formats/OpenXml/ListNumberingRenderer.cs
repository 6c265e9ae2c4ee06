using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.OpenXml
{
	//*!CreateX::ListnumberingRenderer
	internal class ListNumberingRenderer
	{
		/// <summary>
		/// One counter per list level, indexed by level; a counter holds the last number printed at
		/// that level.
		/// </summary>
		private List<int> numberings = new List<int>();
		/// <summary>
		/// Index of the level that last produced a number, or -1 when nothing has been numbered
		/// since the last Clear.
		/// </summary>
		private int level = -1;

		//*!CreateM::ListnumberingRenderer.ListnumberingRenderer
		/// <summary>
		/// Initializes a new instance of the <see cref="ListNumberingRenderer"/> class.
		/// </summary>
		public ListNumberingRenderer()
		{
		}

		//*!CreateM::ListnumberingRenderer.Clear
		/// <summary>
		/// Clear numbering.
		/// </summary>
		public void Clear()
		{
			this.numberings.Clear();
			this.level = -1;
		}

		//*!CreateM::ListnumberingRenderer.Add(Paragraph,DocumentStyle,Document)
		/// <summary>
		/// Construct numbering in the runs
		/// </summary>
		/// <param name="paragraph"><see cref="Paragraph"/> instance.</param>
		/// <param name="params"><see cref="DocumentStyle"/> for the specified paragraph.</param>
		/// <param name="renderer"><see cref="Document"/> to construct.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		public void Add(Paragraph paragraph, DocumentStyle @params, Document renderer)
		{
			if (paragraph.Inlines.Count == 0)
				return;

			Level currentLevel = @params.NumberingStyle.CurrentLevel;
			if (currentLevel == null)
				return;

			SpecialRun special = null;
			if (!@params.FindRender(ListItem.SpecialRunKey, ref special))
				return;

			if (special.Style == SpecialRunStyle.NONE)
				return;

			Level definition = @params.NumberingStyle.DefinitionLevel;
			LevelText levelText = definition != null && definition.LevelText != null ? definition.LevelText : currentLevel.LevelText;
			if (levelText == null || levelText.Val == null || !levelText.Val.HasValue)
				return;

			int value = 0;
			if (currentLevel.StartNumberingValue != null && currentLevel.StartNumberingValue.Val != null && currentLevel.StartNumberingValue.Val.HasValue)
			{
				// Counters are stored one below the start value because they are incremented
				// before printing, e.g. a start of 1 is kept as 0 and prints 1.
				value = currentLevel.StartNumberingValue.Val.Value - 1;
			}

			// Grows the counter list so the current level index is valid; new levels begin at this
			// paragraph's start value minus one.
			while (@params.NumberingStyle.CurrentLevelIndex >= this.numberings.Count)
			{
				this.numberings.Add(value);
			}

			// Moving back to a shallower level resets every deeper counter, so a later sublist
			// starts over instead of continuing.
			if (@params.NumberingStyle.CurrentLevelIndex < this.level)
			{
				for (int i = @params.NumberingStyle.CurrentLevelIndex + 1; i < this.numberings.Count; ++i)
				{
					this.numberings[i] = value;
				}
			}

			// Increment first so PrintLevelText sees the number this paragraph will display.
			this.numberings[@params.NumberingStyle.CurrentLevelIndex] = this.numberings[@params.NumberingStyle.CurrentLevelIndex] + 1;
			string printLevelText = this.PrintLevelText(levelText, special.Style);
			if (printLevelText.Length == 0)
			{
				// Nothing was printed, so the increment is undone and the next paragraph reuses
				// this number.
				--this.numberings[@params.NumberingStyle.CurrentLevelIndex];
				return;
			}

			special.Add(paragraph, printLevelText, renderer);
			// The level is recorded only after a number is actually added, so skipped paragraphs
			// do not affect later resets.
			this.level = @params.NumberingStyle.CurrentLevelIndex;
		}

		//*!CreateM::ListnumberingRenderer.PrintLevelText(LevelText,SpecialRunStyle)
		/// <summary>
		/// Print levelText.
		/// </summary>
		/// <param name="levelText"><see cref="LevelText"/>
		/// element.</param>
		/// <param name="style"><see cref="SpecialRunStyle"/> value.</param>
		/// <returns><see cref="LevelText"/> value with replaces data.</returns>
		private string PrintLevelText(LevelText levelText, SpecialRunStyle style)
		{
			string source = levelText.Val.Value;
			string result = string.Empty;
			string value = string.Empty;
			int next = 0;
			// Each '%' begins a placeholder whose text runs to the next '%' or the end of the
			// string; the level digit comes first, e.g. "%1." with counter 3 gives "3.".
			int index = source.IndexOf('%', next);
			int levelIndex = 0;
			int first = index;
			while (index != -1)
			{
				next = source.IndexOf('%', index + 1);
				value = source.Substring(index + 1, (next == -1) ? (source.Length - index - 1) : (next - index - 1));
				levelIndex = SpecialRun.Convert(value, 0);
				// Placeholders that name a level with no counter are dropped from the output
				// entirely.
				if (0 <= levelIndex && levelIndex < this.numberings.Count)
				{
					// The level digit becomes a '{0}' format item; the remainder of the segment,
					// such as a trailing ".", is kept as literal text.
					value = value.Replace(System.Convert.ToString(levelIndex + 1, System.Globalization.CultureInfo.InvariantCulture), "{0}");
					int number = this.numberings[levelIndex];
					// A counter of zero or less is printed as 1.
					result = result + string.Format(System.Globalization.CultureInfo.InvariantCulture, value, SpecialRun.Convert(number > 0 ? number : 1, style));
				}
				index = source.IndexOf('%', index + 1);
			}
			// Text before the first '%' is added as a prefix; when the string has no '%', first is
			// -1 and the result stays empty.
			if (first > 0)
			{
				value = source.Substring(0, first);
				result = value + result;
			}
			return result;
		}
	}
}
