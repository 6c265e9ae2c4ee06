using System.Windows;
using DocumentFormat.OpenXml.Drawing;

namespace Drarivan.VectorPack.Office.OpenXml
{
    /// <summary>
    /// Defines the style of a text paragraph.
    /// </summary>
    class TextParagraphInfo
    {
        private readonly OfficeDocument _document;
        private TextAlignmentTypeValues _alignment;
        private int _defaultTabSize;
        private int _indent;
        private int _marginLeft;
        private int _marginRight;
        private FlowDirection _direction;
        private TextRunInfo _runStyle;
        private double? _spacingBeforePoints;
        private double? _spacingBeforePercent;
        private double? _spacingAfterPoints;
        private double? _spacingAfterPercent;
        private double? _lineSpacingPoints;
        private double? _lineSpacingPercent;
        private TextBulletInfo _bulletStyle;

        /// <summary>
        /// Initializes the text paragraph properties for the specified document.
        /// </summary>
        /// <param name="document">The document to base the paragraph properties on.</param>
        public TextParagraphInfo(OfficeDocument document)
        {
            // The document may be null; the third constructor passes null and every copy made from
            // that instance carries the null on.
            _document = document;

            // These defaults hold until LoadParagraphStyle overrides them; a later load only
            // replaces values the element actually sets.
            Alignment = TextAlignmentTypeValues.Left;
            DefaultTabSize = 0;
            Indent = 0;
            MarginLeft = 0;
            MarginRight = 0;
            Direction = FlowDirection.LeftToRight;
            RunStyle = new TextRunInfo(this);
            BulletStyle = new TextBulletInfo();
        }
        /// <summary>
        /// Copy constructor. The run and bullet styles are cloned so that an override can change
        /// its copy without altering the style it was made from.
        /// </summary>
        public TextParagraphInfo(TextParagraphInfo properties)
        {
            _document = properties._document;
            Alignment = properties.Alignment;
            DefaultTabSize = properties.DefaultTabSize;
            Indent = properties.Indent;
            MarginLeft = properties.MarginLeft;
            MarginRight = properties.MarginRight;
            Direction = properties.Direction;
            RunStyle = properties.RunStyle.Clone();
            // The spacing values are copied as they stand, so a null here still means the value
            // was never set, not that it is zero.
            SpacingBeforePoints = properties.SpacingBeforePoints;
            SpacingBeforePercent = properties.SpacingBeforePercent;
            SpacingAfterPoints = properties.SpacingAfterPoints;
            SpacingAfterPercent = properties.SpacingAfterPercent;
            LineSpacingPoints = properties.LineSpacingPoints;
            LineSpacingPercent = properties.LineSpacingPercent;
            BulletStyle = properties.BulletStyle.Clone();
        }

        /// <summary>
        /// Initalizaes the text paragraph properties for the specified text paragraph.
        /// </summary>
        /// <param name="bodyProperties">The element from which to initalize the defaultProperties.</param>
        public TextParagraphInfo(TextParagraphPropertiesType bodyProperties, bool setDefaults)
            : this((OfficeDocument)null)
        {
            // These defaults are applied before the element is loaded, so an indent or margin
            // given in the element still replaces them.
            if (setDefaults)
            {
                // A negative first-line indent together with a positive left margin sets the first
                // line to the left of the rest of the paragraph.
                Indent = -342900;
                MarginLeft = 347663;
            }
            LoadParagraphStyle(bodyProperties);
        }

        /// <summary>
        /// Gets the document associated with the text paragraph.
        /// </summary>
        public OfficeDocument Document
        {
            get
            {
                return _document;
            }
        }

        /// <summary>
        /// Gets the value that specifies the alignment of the run contents.
        /// </summary>
        public TextAlignmentTypeValues Alignment
        {
            get
            {
                return _alignment;
            }

            private set
            {
                _alignment = value;
            }
        }

        /// <summary>
        /// Gets the default size for tablulation stops, that is the distance from the each tab stop to the next.
        /// </summary>
        public int DefaultTabSize
        {
            get
            {
                return _defaultTabSize;
            }

            private set
            {
                _defaultTabSize = value;
            }
        }

        /// <summary>
        /// Gets the value that specifies the indent that is applied to the first line of text in the paragraph.
        /// </summary>
        public int Indent
        {
            get
            {
                return _indent;
            }

            private set
            {
                _indent = value;
            }
        }

        /// <summary>
        /// Gets the value that specifies the left margin of the text in the paragraph.
        /// </summary>
        public int MarginLeft
        {
            get
            {
                return _marginLeft;
            }

            private set
            {
                _marginLeft = value;
            }
        }

        /// <summary>
        /// Gets the value that specifies the right margin of the text in the paragraph.
        /// </summary>
        public int MarginRight
        {
            get
            {
                return _marginRight;
            }

            private set
            {
                _marginRight = value;
            }
        }

        /// <summary>
        /// Gets a value that specifies whether the text in a paragraph reads from left to right or right to left.
        /// </summary>
        public FlowDirection Direction
        {
            get
            {
                return _direction;
            }

            private set
            {
                _direction = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="TextRunInfo"/> that contains glyph settings for the paragraph.
        /// </summary>
        public TextRunInfo RunStyle
        {
            get
            {
                return _runStyle;
            }

            private set
            {
                _runStyle = value;
            }
        }

        /// <summary>
        /// Gets the space before the individual lines of text within a given paragraph.
        /// </summary>
        public double? SpacingBeforePoints
        {
            get
            {
                return _spacingBeforePoints;
            }

            private set
            {
                _spacingBeforePoints = value;
            }
        }

        /// <summary>
        /// Gets the percentage amount of text spacing within the paragraph before each line.
        /// </summary>
        public double? SpacingBeforePercent
        {
            get
            {
                return _spacingBeforePercent;
            }

            private set
            {
                _spacingBeforePercent = value;
            }
        }

        /// <summary>
        /// Gets the space after the individual lines of text within a given paragraph.
        /// </summary>
        public double? SpacingAfterPoints
        {
            get
            {
                return _spacingAfterPoints;
            }

            private set
            {
                _spacingAfterPoints = value;
            }
        }

        /// <summary>
        /// Gets the percentage amount of text spacing within the paragraph after each line.
        /// </summary>
        public double? SpacingAfterPercent
        {
            get
            {
                return _spacingAfterPercent;
            }

            private set
            {
                _spacingAfterPercent = value;
            }
        }

        /// <summary>
        /// Gets thespace within a paragraph between the baselines of any two lines of text.
        /// </summary>
        public double? LineSpacingPoints
        {
            get
            {
                return _lineSpacingPoints;
            }

            private set
            {
                _lineSpacingPoints = value;
            }
        }

        /// <summary>
        /// Gets the percentage amount of text spacing within each run of text within a given paragraph.
        /// </summary>
        public double? LineSpacingPercent
        {
            get
            {
                return _lineSpacingPercent;
            }

            private set
            {
                _lineSpacingPercent = value;
            }
        }

        /// <summary>
        /// Gets the properties for the bullet element.
        /// </summary>
        public TextBulletInfo BulletStyle
        {
            get
            {
                return _bulletStyle;
            }

            private set
            {
                _bulletStyle = value;
            }
        }

        /// <summary>
        /// Clones the paragraph settings.
        /// </summary>
        /// <returns>A <see cref="TextParagraphInfo" /> that represents a clone of the current <see cref="TextParagraphInfo"/>.</returns>
        public TextParagraphInfo Clone()
        {
            TextParagraphInfo clone = new TextParagraphInfo(this);
            return clone;
        }

        /// <summary>
        /// Initalizes the text paragraph properties for the specified placeholder.
        /// </summary>
        public void LoadParagraphStyle(TextParagraphPropertiesType bodyProperties)
        {
            // A null element leaves every current value in place, so the defaults or the inherited
            // values survive.
            if (bodyProperties == null)
            {
                return;
            }

            // The ?? operator keeps the inherited value for each attribute the element leaves out,
            // which lets styles layer from master to paragraph.
            Alignment = bodyProperties.Alignment ?? Alignment;
            DefaultTabSize = bodyProperties.DefaultTabSize ?? DefaultTabSize;

            Indent = bodyProperties.Indent ?? Indent;
            MarginLeft = bodyProperties.LeftMargin ?? MarginLeft;
            MarginRight = bodyProperties.RightMargin ?? MarginRight;

            // Direction changes only when the attribute is present; leaving it out keeps the
            // inherited direction instead of resetting it to left-to-right.
            if (bodyProperties.RightToLeft != null)
            {
                Direction = bodyProperties.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            }

            TextSpacingType spacingType = bodyProperties.SpaceBefore;
            if (spacingType != null)
            {
                // Points and percent exclude each other: setting one clears the other, so at most
                // one of the pair is non-null afterwards.
                if (spacingType.SpacingPoints != null)
                {
                    // The value is divided by 100 to give points; for example, 1200 becomes 12.0
                    // points.
                    SpacingBeforePoints = spacingType.SpacingPoints.Val / 100.0;
                    SpacingBeforePercent = null;
                }
                else if (spacingType.SpacingPercent != null)
                {
                    // The value is divided by 1000 to give a percentage; for example, 150000
                    // becomes 150.0.
                    SpacingBeforePercent = spacingType.SpacingPercent.Val / 1000.0;
                    SpacingBeforePoints = null;
                }
            }

            spacingType = bodyProperties.SpaceAfter;
            if (spacingType != null)
            {
                if (spacingType.SpacingPoints != null)
                {
                    SpacingAfterPoints = spacingType.SpacingPoints.Val / 100.0;
                    SpacingAfterPercent = null;
                }
                else if (spacingType.SpacingPercent != null)
                {
                    SpacingAfterPercent = spacingType.SpacingPercent.Val / 1000.0;
                    SpacingAfterPoints = null;
                }
            }

            spacingType = bodyProperties.LineSpacing;
            if (spacingType != null)
            {
                if (spacingType.SpacingPoints != null)
                {
                    LineSpacingPoints = spacingType.SpacingPoints.Val / 100.0;
                    LineSpacingPercent = null;
                }
                else if (spacingType.SpacingPercent != null)
                {
                    LineSpacingPercent = spacingType.SpacingPercent.Val / 1000.0;
                    LineSpacingPoints = null;
                }
            }

            // Only the first DefaultRunProperties child is loaded; any later one is ignored.
            foreach (var subElement in bodyProperties.Elements())
            {
                DefaultRunProperties runProperties = subElement as DefaultRunProperties;
                if (runProperties != null)
                {
                    RunStyle.Load(runProperties);
                    break;
                }
            }

            // Bullet values load last, after all the paragraph-level attributes.
            BulletStyle.LoadBulletValues(bodyProperties);
        }

        /// <summary>
        /// Loads the paragraph-level attributes from a given paragraph element into a new <see cref="TextParagraphInfo"/>.
        /// </summary>
        /// <param name="bodyProperties">The element from which to initialize the properties.</param>
        /// <returns>A <see cref="TextParagraphInfo"/> that represents the text paragraph properties initialized from the specified element.</returns>
        public TextParagraphInfo OverrideProperties(TextParagraphPropertiesType bodyProperties)
        {
            // Overrides always act on a clone, so the shared base style is never changed by
            // loading a more specific level.
            TextParagraphInfo clone = new TextParagraphInfo(this);
            clone.LoadParagraphStyle(bodyProperties);
            return clone;
        }

        /// <summary>
        /// Loads the run attributes from a given <see cref="FontReference"/> element into a new <see cref="TextParagraphInfo" />.
        /// </summary>
        /// <param name="fontReference">The element from which to initialize the properties.</param>
        /// <returns>A <see cref="TextParagraphInfo"/> that represents the text paragraph properties initialized from the specified element.</returns>
        public TextParagraphInfo OverrideProperties(FontReference fontReference)
        {
            // With no reference, the same instance comes back rather than a copy, so callers must
            // not change the result.
            if (fontReference == null)
            {
                return this;
            }

            TextParagraphInfo clone = new TextParagraphInfo(this);
            clone.RunStyle.Load(fontReference);
            return clone;
        }
        
        
        /// <summary>
        /// Loads the run attributes from a given <see cref="TableCellTextStyle"/> element into a new <see cref="TextParagraphInfo" />.
        /// </summary>
        /// <param name="textStyle">The element from which to initialize the properties.</param>
        /// <returns>A <see cref="TextParagraphInfo"/> that represents the text paragraph properties initialized from the specified element.</returns>
        public TextParagraphInfo OverrideProperties(TableCellTextStyle textStyle)
        {
            if (textStyle == null)
            {
                return this;
            }

            TextParagraphInfo clone = new TextParagraphInfo(this);
            clone.RunStyle.Load(textStyle);
            return clone;
        }


        /// <summary>
        /// Loads the run attributes from a given <see cref="TextCharacterPropertiesType"/> element into a new <see cref="TextRunInfo" />.
        /// </summary>
        /// <param name="runProperties">The element from which to initialize the properties.</param>
        /// <returns>A <see cref="TextRunInfo"/> that represents the text run properties initialized from the specified element.</returns>
        public TextRunInfo OverrideProperties(TextCharacterPropertiesType runProperties)
        {
            // With no run properties, the shared RunStyle instance comes back uncloned.
            if (runProperties == null)
            {
                return RunStyle;
            }

            return RunStyle.Clone(runProperties);
        }
    }
}
