using System;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using VerticalAlignmentValues = DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues;

namespace A
{
    /// <summary>
    /// Spreadsheet rendering defaults; each value is fixed in the constructor because the setters
    /// are private.
    /// </summary>
    internal class GDD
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
        /// Backing field for NumberJustification.
        /// </summary>
        private TextAlignment numberJustification;

        /// <summary>
        /// Backing field for BooleanJustification.
        /// </summary>
        private TextAlignment booleanJustification;

        /// <summary>
        /// Backing field for FlowDirection.
        /// </summary>
        private FlowDirection flowDirection;

        /// <summary>
        /// Backing field for BaselineAlignment.
        /// </summary>
        private BaselineAlignment baselineAlignment;

        /// <summary>
        /// Backing field for PageSize.
        /// </summary>
        private Size pageSize;

        /// <summary>
        /// Backing field for VerticalAlignment.
        /// </summary>
        private EnumValue<VerticalAlignmentValues> verticalAlignment;

        /// <summary>
        /// Backing field for TabStopSize.
        /// </summary>
        private double tabStopSize;
        #region Initialization
        /// <summary>
        /// Initialize a new instance of the <see cref="GDD"/> class.
        /// </summary>
        public GDD()
        {
            // The same default typeface source is used as for word processing content.
            RegularTypeface = new Typeface(new FontFamily(WLD.B(1498)), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            Justification = TextAlignment.Left;
            // Alignment depends on content type: text goes left, numbers right and booleans
            // centered.
            NumberJustification = TextAlignment.Right;
            BooleanJustification = TextAlignment.Center;
            FlowDirection = System.Windows.FlowDirection.LeftToRight;
            BaselineAlignment = System.Windows.BaselineAlignment.Baseline;
            // 816 x 1056 device-independent units is 8.5 x 11 inches at 96 per inch.
            PageSize = new Size(816, 1056);
            // Cells default to bottom vertical alignment, whereas word processing table cells
            // default to top.
            VerticalAlignment = VerticalAlignmentValues.Bottom;
            // 72 times XAD.B, so the unit comes from XAD.B rather than from the word processing
            // scale.
            TabStopSize = 72 * XAD.B;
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
        /// Gets/sets the NumberJustification.
        /// </summary>
        public TextAlignment NumberJustification
        {
            get
            {
                return numberJustification;
            }
            private set
            {
                numberJustification = value;
            }
        }

        /// <summary>
        /// Gets/sets the Boolean Justification.
        /// </summary>
        public TextAlignment BooleanJustification
        {
            get
            {
                return booleanJustification;
            }
            private set
            {
                booleanJustification = value;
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
        /// Gets/sets the Vertical Alignment of the Cell Reference.
        /// </summary>
        public EnumValue<VerticalAlignmentValues> VerticalAlignment
        {
            get
            {
                return verticalAlignment;
            }
            private set
            {
                verticalAlignment = value;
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
        #endregion //Public Properties
    }
}
