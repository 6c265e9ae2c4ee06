/*
 * Supplies paragraph formatting to the WPF text formatter through TextParagraphProperties
 * overrides. Every value is taken from the constructor. Afterwards only line height, Indent and
 * the first-line flag can be changed, through the Set methods, so one instance can be adjusted
 * between calls that read it. No text marker is ever supplied.
 */
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace Drarivan.ImageGearOfficeSdk
{
	class SimpleTextParagraphProperties : TextParagraphProperties
	{
		private FlowDirection _flowDirection;
		private TextAlignment _textAlignment;
		private bool _firstLineInParagraph;
		private bool _alwaysCollapsible;
		private TextRunProperties _defaultRunProperties;
		private TextWrapping _wrap;
		private double _lineHeight;
		private double _indent;
		private double _paragraphIndent;

		/***********************************/

		public SimpleTextParagraphProperties(FlowDirection flowDirection, TextAlignment alignment, bool firstLineInParagraph, bool alwaysCollapsible, TextRunProperties runProperties, TextWrapping wrap, double lineHeight, double marginLeft, double indent)
		{
			_flowDirection = flowDirection;
			_textAlignment = alignment;
			_firstLineInParagraph = firstLineInParagraph;
			_alwaysCollapsible = alwaysCollapsible;
			_defaultRunProperties = runProperties;
			_wrap = wrap;

			_lineHeight = lineHeight;
			// The marginLeft argument becomes Indent and the indent argument becomes
			// ParagraphIndent, so callers must pass them in that order.
			_indent = marginLeft;
			_paragraphIndent = indent;

		}

		public override FlowDirection FlowDirection
		{
			get { return _flowDirection; }
		}
		public override TextAlignment TextAlignment
		{
			get { return _textAlignment; }
		}
		public override bool FirstLineInParagraph
		{
			get { return _firstLineInParagraph; }
		}
		public override bool AlwaysCollapsible
		{
			get { return _alwaysCollapsible; }
		}
		public override TextRunProperties DefaultTextRunProperties
		{
			get { return _defaultRunProperties; }
		}
		public override TextWrapping TextWrapping
		{
			get { return _wrap; }
		}
		public override double LineHeight
		{
			get { return _lineHeight; }
		}
		public override double Indent
		{
			get { return _indent; }
		}
		public override double ParagraphIndent
		{
			get { return _paragraphIndent; }
		}
		/// <summary>
		/// Returning null means no list marker is formatted for any line.
		/// </summary>
		public override TextMarkerProperties TextMarkerProperties
		{
			get { return null; }
		}

		/*******************************************************/

		public void SetLineHeight(double lineHeight)
		{
			_lineHeight = lineHeight;
		}
		/// <summary>
		/// Changes Indent, the value first set from marginLeft, and leaves ParagraphIndent
		/// untouched.
		/// </summary>
		public void SetIndent(double indent)
		{
			_indent = indent;
		}
		public void SetFirstLineInParagraph(bool firstLineInParagraph)
		{
			_firstLineInParagraph = firstLineInParagraph;
		}
	}
}
