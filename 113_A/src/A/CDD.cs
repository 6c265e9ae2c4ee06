using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using LineSpacingRuleValues = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues;
using TableVerticalAlignmentValues = DocumentFormat.OpenXml.Wordprocessing.TableVerticalAlignmentValues;

namespace A
{
    /// <summary>
    /// Represents properties used when rendering word processing content.
    /// </summary>
    internal partial class CDD
    {
        /// <summary>
		/// Backing field for RegularTypeface.
		/// </summary>
		private Typeface regularTypeface;
        /// <summary>
		/// Backing field for Justification.
		/// </summary>
		private TextAlignment justification;
        /// <summary>
		/// Backing field for FlowDirection.
		/// </summary>
		private FlowDirection flowDirection;
        /// <summary>
		/// Backing field for BaselineAlignment.
		/// </summary>
		private BaselineAlignment baselineAlignment;
        /// <summary>
		/// Backing field for LineSpacingRule.
		/// </summary>
		private LineSpacingRuleValues lineSpacingRule;
        /// <summary>
		/// Backing field for PageSize.
		/// </summary>
		private Size pageSize;
        /// <summary>
		/// Backing field for TabStopSize.
		/// </summary>
		private double tabStopSize;
        /// <summary>
		/// Backing field for TableCellAlignment.
		/// </summary>
		private EnumValue<TableVerticalAlignmentValues> tableCellAlignment;
        #region Initialization
        /// <summary>
        /// Initialize a new instance of the <see cref="CDD"/> class.
        /// </summary>
        public CDD()
        {
            // All setters are private, so these constructor values are the only values an instance
            // ever holds.
            RegularTypeface = new Typeface(new FontFamily(WLD.B(1498)), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Justification = TextAlignment.Left;
            FlowDirection = System.Windows.FlowDirection.LeftToRight;
            BaselineAlignment = System.Windows.BaselineAlignment.Baseline;
            LineSpacingRule = LineSpacingRuleValues.Auto;
            // Page size in device-independent units of 1/96 inch; 816 x 1056 is 8.5 x 11 inches,
            // since 816 / 96 = 8.5 and 1056 / 96 = 11.
            PageSize = new Size(816, 1056);
            // Tab stop width is 72 times TSC.LeftRightRatio, so the result takes its unit from it.
            TabStopSize = 72 * TSC.LeftRightRatio;
            // The implicit conversion wraps the enum in an EnumValue, so this property is never
            // null after construction.
            TableCellAlignment = TableVerticalAlignmentValues.Top;
            // Headers and footers are drawn half transparent unless the options ask for them to be
            // opaque (as in the converter context, this class's twin under other names).
            HeaderOpacity = 0.5;
            FooterOpacity = 0.5;
        }
        #endregion //Initialization

        #region Public Properties
        /// <summary>
		/// Gets/sets the Regular Typeface.
		/// </summary>
		public Typeface RegularTypeface
        {
            get
            {
                return regularTypeface;
            }
            private set
            {
                regularTypeface = value;
            }
		}

		/// <summary>
		/// Gets/sets the Justification.
		/// </summary>
		public TextAlignment Justification
        {
            get
            {
                return justification;
            }
            private set
            {
                justification = value;
            }
		}

		/// <summary>
		/// Gets/sets the Flow Direction.
		/// </summary>
		public FlowDirection FlowDirection
        {
            get
            {
                return flowDirection;
            }
            private set
            {
                flowDirection = value;
            }
		}

		/// <summary>
		/// Gets/sets the Baseline Alignment.
		/// </summary>
		public BaselineAlignment BaselineAlignment
        {
            get
            {
                return baselineAlignment;
            }
            private set
            {
                baselineAlignment = value;
            }
		}

		/// <summary>
		/// Gets/sets the Line Spacing Rule.
		/// </summary>
		public LineSpacingRuleValues LineSpacingRule
        {
            get
            {
                return lineSpacingRule;
            }
            private set
            {
                lineSpacingRule = value;
            }
		}

		/// <summary>
		/// Gets/sets the Page Size.
		/// </summary>
		public Size PageSize
        {
            get
            {
                return pageSize;
            }
            private set
            {
                pageSize = value;
            }
		}

		/// <summary>
		/// Gets/sets the Tab Stop Size.
		/// </summary>
		public double TabStopSize
        {
            get
            {
                return tabStopSize;
            }
            private set
            {
                tabStopSize = value;
            }
		}

		/// <summary>
		/// Gets/sets the Table Cell Alignment.
		/// </summary>
		public EnumValue<TableVerticalAlignmentValues> TableCellAlignment
        {
            get
            {
                return tableCellAlignment;
            }
            private set
            {
                tableCellAlignment = value;
            }
        }

		/// <summary>
		/// Gets the opacity of the page headers (PTC).
		/// </summary>
		public double HeaderOpacity { get; private set; }

		/// <summary>
		/// Gets the opacity of the page footers (EGD).
		/// </summary>
		public double FooterOpacity { get; private set; }
        #endregion //Public Properties
    }
}
