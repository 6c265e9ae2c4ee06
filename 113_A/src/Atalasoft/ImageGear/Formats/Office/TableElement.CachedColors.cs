/*
 * Holds the two brushes and the pattern that Background.Create turns into a tile. The abstract
 * base has only a protected constructor, and CachedColors is the single derived type shown; it
 * converts its two Colors to SolidColorBrush once, in its constructor.
 */
using System.Windows.Media;
using ShadingPatternValues = DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues;

namespace Atalasoft.ImageGear.Formats.Office
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		"Microsoft.StyleCop.CSharp.MaintainabilityRules",
		"SA1402:FileMayOnlyContainASingleClass",
		Justification = "This is logical groupping.")]
	abstract class CachedColorsShading
	{
		/// <summary>
		/// Prevent inappropriate instantiation from other class members.
		/// </summary>
		protected CachedColorsShading()
		{
		}
	}

	class CachedColors : CachedColorsShading
	{
		private SolidColorBrush _background;
		private SolidColorBrush _foreground;
		private ShadingPatternValues _pattern;

		/// <summary>
		/// Each call creates two new brushes. The setters are private, so none of the three values
		/// changes after construction.
		/// </summary>
		public CachedColors(Color background, Color foreground, ShadingPatternValues pattern)
		{
			Background = new SolidColorBrush(background);
			Foreground = new SolidColorBrush(foreground);
			Pattern = pattern;
		}

		public SolidColorBrush Background
		{
			get { return _background; }
			private set { _background = value; }
		}

		public SolidColorBrush Foreground
		{
			get { return _foreground; }
			private set { _foreground = value; }
		}

		public ShadingPatternValues Pattern
		{
			get { return _pattern; }
			private set { _pattern = value; }
		}
	}
}
