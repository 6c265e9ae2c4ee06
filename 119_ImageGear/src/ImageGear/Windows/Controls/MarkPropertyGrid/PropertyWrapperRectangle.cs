/*
 * Lets the property grid edit a rectangle annotation's border, fill color, highlight flag, opacity
 * and visibility, writing to the mark on every set and raising PropertyChanged afterwards. The
 * border settings go through a cached border: setters change the cache and push it to the mark
 * only while the mark has a border. BorderVisible attaches or removes that border, so its values
 * survive hiding.
 */
using System.ComponentModel;
using System.Drawing.Design;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid.Converters;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    /// <summary>
    /// Component model class for metadata of ART rectangle
    /// </summary>
    internal sealed class PropertyWrapperRectangle : ArtMarkPropertyWrapper {
        /// <summary>
        /// ART rectangle
        /// </summary>
        private ImGearARTRectangle mark;

        /// <summary>
        /// Constructor supplying untyped mark type with metadata and input resolution to metadata class. 
        /// </summary>
        /// <param name="rectangle">An implementation of IImGearARTRectangle interface</param>
        /// <param name="res">Curren resolution</param>
        public PropertyWrapperRectangle(ImGearARTMark rectangle, IImGearResolution res) {
            // Stored for the base class, whose statistics properties read untypedMark and apply
            // resolution when the unit changes.
            this.resolution = res;
            this.untypedMark = rectangle;
            // The cast fails with InvalidCastException unless the mark is an ImGearARTRectangle.
            mark = (ImGearARTRectangle)rectangle;
            MarkTypeName = "Rectangle";
            border = mark.Border;
            // A mark with no border is given a cached black, solid, width 1 border, which the grid
            // shows and BorderVisible attaches when switched on.
            if (border == null) {
                border = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0), 1, ImGearARTPenStyle.Solid);
            }
        }

        #region Properties

        #region Border

        /// <summary>
        /// Border color
        /// </summary>
        [DisplayName("Color")]
        [Category("Border")]
        public System.Windows.Media.Color BorderColor {
            get {
                // Served from the cache, so it is available even when the mark has no border.
                return ToWPFColor(border.Color);
            }
            set {
                // ToImGearColor keeps only R, G and B, so any alpha chosen in the grid reads back
                // as 255.
                border.Color = ToImGearColor(value);
                // Skipped while the border is hidden; otherwise, reassigning Border hands the
                // edited values to the mark regardless of what its getter returned.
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
                // This setter does not enforce the 0 to 10 range of MinMaxValue.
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
                // The mark loses its border, but the cache keeps the color, style and width for
                // later.
                if (!value) {
                    mark.Border = null;
                }
                else {
                    // A border that is already present is not overwritten by the cache.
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
                // The alpha channel is discarded here too.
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
        /// Opacity value
        /// </summary>
        [DisplayName("Opacity")]
        [MinMaxValue(0, 255)]
        [Category("General")]
        public int Opacity {
            get {
                return mark.Opacity;
            }
            set {
                // Written without clamping to 0 to 255.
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
