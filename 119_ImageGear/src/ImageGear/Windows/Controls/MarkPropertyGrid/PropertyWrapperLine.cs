namespace ImageGear.Windows.Controls.MarkPropertyGrid
{
    using ImageGear.ART;
    using ImageGear.Core;
    using System;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// A wrapper around ImGearARTLine that reformats data for use in the MarkPropertyGrid.
    /// </summary>
    /// <remarks>
    /// This class only allows for setting the following properties of a line mark:
    /// Opacity, Highlight, Color, HeadFillColor, Style, CapStyle, Width, Visibility, and the Start and End Arrowhead Properties.
    /// </remarks>
    /// <seealso cref="ImageGear.Windows.Controls.MarkPropertyGrid" />
    internal sealed class PropertyWrapperLine : ArtMarkPropertyWrapper
    {
        #region Private Variables

        /// <summary>
        /// The ImGearARTLine object wrapped by this class
        /// </summary>
        private ImGearARTLine mark;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyWrapperLine"/> class.
        /// </summary>
        /// <param name="mark">The mark.</param>
        /// <param name="res">The resolution.</param>
        public PropertyWrapperLine(ImGearARTMark mark, IImGearResolution res)
        {
            // Stores the resolution and the untyped mark for the base class before the cast below,
            // which throws InvalidCastException if the mark is not an ImGearARTLine.
            this.resolution = res;
            this.untypedMark = mark;
            // Typed alias of the same mark object, so every property below reads and writes the
            // live mark directly and does not work on a copy.
            this.mark = (ImGearARTLine)mark;
            // Label shown for this wrapper in the grid; it is a fixed string and is not read from
            // the mark.
            this.MarkTypeName = "Line";
        }

        #endregion

        #region Accessors

        #region General Accessors

        /// <summary>
        /// Gets or sets the opacity (transparency) of the line mark, from 0 to 255. The lower the value, the more transparent the line.
        /// </summary>
        [ArtMarkPropertyWrapper.MinMaxValue(0, 255)]
        [Category("General")]
        public int Opacity
        {
            // Reads straight from the mark on every call, so the grid always shows the mark's
            // current value even if the mark was changed elsewhere.
            get
            {
                return this.mark.Opacity;
            }

            set
            {
                // The 0 to 255 range comes only from the MinMaxValue attribute; this setter passes
                // the value to the mark unchanged and does not clamp it.
                this.mark.Opacity = value;
                // Raised after the mark is updated so that listeners see the new value when they
                // re-read the property.
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this line mark should be drawn as a highlighter pen would appear.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this line mark should be drawn with a highlighter pen; otherwise, <c>false</c>.
        /// </value>
        [Category("General")]
        [DisplayName("Highlight")]
        public bool Highlight
        {
            get
            {
                // Exposed under a different name from the mark's member: Highlight in the grid
                // maps to IsHighlighter on the mark.
                return this.mark.IsHighlighter;
            }

            set
            {
                this.mark.IsHighlighter = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the color of this line mark.
        /// </summary>
        [DisplayName("Color")]
        [Category("General")]
        public Color Color
        {
            get
            {
                // Colors are converted on every read, so the grid works with WPF colors while the
                // mark keeps its own color type.
                return ArtMarkPropertyWrapper.ToWPFColor(this.mark.Color);
            }

            set
            {
                // Converted back to the mark's color type before it is stored; the WPF value
                // itself is never kept by this wrapper.
                this.mark.Color = ArtMarkPropertyWrapper.ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the color of the arrowhead fills.
        /// </summary>
        [DisplayName("Head Fill Color")]
        [Category("General")]
        public Color HeadFillColor
        {
            get
            {
                return ArtMarkPropertyWrapper.ToWPFColor(this.mark.HeadFillColor);
            }

            set
            {
                // Uses the same color conversion as Color, but applies only to the arrowhead fill.
                this.mark.HeadFillColor = ArtMarkPropertyWrapper.ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the style of the border of the arrowheads.
        /// </summary>
        [DisplayName("Style")]
        [Category("General")]
        public ImGearARTPenStyle Style
        {
            get
            {
                return this.mark.Style;
            }

            set
            {
                this.mark.Style = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the cap style of the line mark.
        /// </summary>
        /// <value>
        /// The cap style.
        /// </value>
        [DisplayName("Cap Style")]
        [Category("General")]
        public ImGearARTCapStyle CapStyle
        {
            get
            {
                return this.mark.CapStyle;
            }

            set
            {
                this.mark.CapStyle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the width of the centerline of the line mark.
        /// </summary>
        [ArtMarkPropertyWrapper.MinMaxValue(0, 10)]
        [Category("General")]
        public int Width
        {
            get
            {
                return this.mark.Width;
            }

            set
            {
                // Limited to 0 to 10 only by the attribute; this setter does not check the value.
                this.mark.Width = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the line mark.
        /// </summary>
        [DisplayName("Visibility")]
        [Category("General")]
        public bool Visibility
        {
            get
            {
                return this.mark.Visible;
            }

            set
            {
                // Exposed as Visibility in the grid but stored in the mark's Visible flag.
                this.mark.Visible = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region Start Point Accessors

        /// <summary>
        /// Gets or sets the length of the arrowhead at the start point, in pixels.
        /// </summary>
        [DisplayName("Length")]
        [Category("Start Point")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        public int StartLength
        {
            get
            {
                return this.mark.StartHeadLength;
            }

            set
            {
                // The start and end arrowheads are independent; changing this has no effect on
                // EndLength.
                this.mark.StartHeadLength = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the angle of the vertex of the arrowhead at the start point, in degrees.
        /// </summary>
        [DisplayName("Angle")]
        [Category("Start Point")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 180)]
        public int StartAngle
        {
            get
            {
                return this.mark.StartHeadAngle;
            }

            set
            {
                // The attribute allows 0 to 180 degrees; the value is passed on without checking.
                this.mark.StartHeadAngle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the type of the start arrowhead that is displayed.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [Category("Start Point")]
        [DisplayName("Type")]
        public ImGearARTLineHeadType StartType
        {
            get
            {
                return this.mark.StartHeadType;
            }

            set
            {
                // Changing the head type leaves the head length and angle as they are.
                this.mark.StartHeadType = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #region End Point Accessors

        /// <summary>
        /// Gets or sets the length of the arrowhead at the end point, in pixels.
        /// </summary>
        [Category("End Point")]
        [DisplayName("Length")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 100)]
        public int EndLength
        {
            get
            {
                return this.mark.EndHeadLength;
            }

            set
            {
                // Mirrors StartLength for the end point and has the same 0 to 100 attribute range.
                this.mark.EndHeadLength = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the angle of the vertex of the arrowhead at the end point, in degrees.
        /// </summary>
        [Category("End Point")]
        [ArtMarkPropertyWrapper.MinMaxValue(0, 180)]
        [DisplayName("Angle")]
        public int EndAngle
        {
            get
            {
                return this.mark.EndHeadAngle;
            }

            set
            {
                // Mirrors StartAngle for the end point; this setter also passes the value through
                // unchecked.
                this.mark.EndHeadAngle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the type of the end arrowhead that is displayed.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [Category("End Point")]
        [DisplayName("Type")]
        public ImGearARTLineHeadType EndType
        {
            get
            {
                return this.mark.EndHeadType;
            }

            set
            {
                // Mirrors StartType for the end point.
                this.mark.EndHeadType = value;
                this.OnPropertyChanged();
            }
        }

        #endregion

        #endregion
    }
}
