/*
 * Presents a polygon annotation's border, fill, fill rule, highlight, opacity and visibility as
 * property-grid entries; each setter writes to the mark and raises PropertyChanged. Border color,
 * style and width are edited on a cached border, which is copied to the mark only while the mark
 * shows a border. As a result, hiding and reshowing the border through BorderVisible keeps the
 * last values.
 */
using System.ComponentModel;
using System.Drawing.Design;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid.Converters;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    /// <summary>
    /// Component model class for metadata of ART polygon
    /// </summary>
    internal sealed class PropertyWrapperPolygon : ArtMarkPropertyWrapper {
        /// <summary>
        /// ART polygon
        /// </summary>
        private ImGearARTPolygon mark;

        /// <summary>
        /// Constructor supplying untyped mark type with metadata and input resolution to metadata class. 
        /// </summary>
        /// <param name="mark">An implementation of IImGearARTPolygon interface</param>
        /// <param name="res">Curren resolution</param>
        public PropertyWrapperPolygon(ImGearARTMark mark, IImGearResolution res) {
            // resolution and untypedMark feed the base class's statistics properties, which read
            // the mark as the base mark type.
            this.resolution = res;
            this.untypedMark = mark;
            // Throws InvalidCastException for any mark that is not an ImGearARTPolygon.
            this.mark = (ImGearARTPolygon)mark;
            MarkTypeName = "Polygon";
            border = this.mark.Border;
            // When the mark has no border, a black solid default of width 1 is cached, so the
            // Border rows are filled and enabling visibility attaches it.
            if (border == null) {
                border = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0), 1, ImGearARTPenStyle.Solid);
            }
        }

        #region Staff mark properties

        #region Border 

        /// <summary>
        /// Border color property
        /// </summary>
        [DisplayName("Color")]
        [Category("Border")]
        public System.Windows.Media.Color BorderColor {
            get {
                // Comes from the cache rather than the mark, so it stays readable while the border
                // is hidden.
                return ToWPFColor(border.Color);
            }
            set {
                // Alpha is dropped: 0x80FF0000 is stored as red 255, green 0, blue 0 and reads
                // back as 0xFFFF0000.
                border.Color = ToImGearColor(value);
                // Assigning Border back makes the mark pick up the change whatever its getter
                // returned; while the border is hidden, only the cache changes.
                if (mark.Border != null) {
                    mark.Border = border;
                }
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Border style
        /// </summary>
        [DisplayName("Style")]
        [Category("Border")]
        public ImGearARTPenStyle BorderStyle {
            get {
                return border.Style;
            }
            set {
                border.Style = value;
                if (mark.Border != null) {
                    mark.Border = border;
                }
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Border width
        /// </summary>
        [DisplayName("Width")]
        [Category("Border")]
        [MinMaxValue(0, 10)]
        public int BorderWidth {
            get {
                return border.Width;
            }
            set {
                // This setter does not check the 0 to 10 range from MinMaxValue.
                border.Width = value;
                if (mark.Border != null) {
                    mark.Border = border;
                }
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Border visibility
        /// </summary>
        [DisplayName("Visibility")]
        [Category("Border")]
        public bool BorderVisible {
            get {
                return mark.Border != null;
            }
            set {
                if (!value) {
                    // The cache survives, so setting true later restores the same color, style and
                    // width.
                    mark.Border = null;
                }
                else {
                    // An already visible border is left in place.
                    if (mark.Border == null) {
                        mark.Border = border;
                    }
                }
                this.OnPropertyChanged();
            }
        }

        #endregion Border

        /// <summary>
        /// Fill color
        /// </summary>
        [DisplayName("Fill Color")]
        [Category("General")]
        public System.Windows.Media.Color FillColor {
            get {
                return ToWPFColor(mark.FillColor);
            }
            set {
                // Alpha is dropped here, as in BorderColor.
                mark.FillColor = ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Flag to signal that mark should be highlighted
        /// </summary>
        [DisplayName("Highlight")]
        [Category("General")]
        public bool Highlight {
            get {
                return mark.IsHighlighter;
            }
            set {
                mark.IsHighlighter = value;
                this.OnPropertyChanged();
            }
        }


        /// <summary>
        /// Fill rule
        /// </summary>
        [DisplayName("Fill Rule")]
        [Category("General")]
        public ImGearARTFillRule FillRule {
            get {
                return mark.FillRule;
            }
            set {
                // Written straight to the mark; no border caching is involved.
                mark.FillRule = value;
                this.OnPropertyChanged();
            }
        }


        /// <summary>
        /// Opacity value
        /// </summary>
        [DisplayName("Opacity")]
        [Category("General")]
        [MinMaxValue(0, 255)]
        public int Opacity {
            get {
                return mark.Opacity;
            }
            set {
                // Set without clamping to the 0 to 255 range.
                mark.Opacity = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visibility flag
        /// </summary>
        [DisplayName("Visibility")]
        [Category("General")]
        public bool Visibility {
            get {
                return mark.Visible;
            }
            set {
                mark.Visible = value;
                this.OnPropertyChanged();
            }
        }
        #endregion
    }
}
