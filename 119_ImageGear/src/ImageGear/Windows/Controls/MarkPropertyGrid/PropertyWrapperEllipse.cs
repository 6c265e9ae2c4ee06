/*
 * Exposes an ellipse annotation's border, fill, highlight, opacity and visibility to the property
 * grid, writing each edit to the mark and raising PropertyChanged. Border values live in a cached
 * border object. The border setters always update the cache but copy it to the mark only while the
 * mark has a border, and BorderVisible reattaches the cache. Because of this, hiding the border
 * does not lose its color, style or width.
 */
using System.ComponentModel;
using System.Drawing.Design;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid.Converters;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    /// <summary>
    /// Component model class for metadata of ART ellipse
    /// </summary>
    internal sealed class PropertyWrapperEllipse : ArtMarkPropertyWrapper {
        /// <summary>
        /// ART ellipse mark
        /// </summary>
        private ImGearARTEllipse mark;

        /// <summary>
        /// Constructor supplying untyped mark type with metadata and input resolution to metadata class. 
        /// </summary>
        /// <param name="ellipse">An implementation of IImGearARTEllipse interface</param>
        /// <param name="res">Curren resolution</param>
        public PropertyWrapperEllipse(ImGearARTMark ellipse, IImGearResolution res) {
            // The base class uses resolution when the measurement unit is set, and untypedMark for
            // every statistics value.
            this.resolution = res;
            this.untypedMark = ellipse;
            // Throws InvalidCastException unless the mark is an ImGearARTEllipse.
            mark = (ImGearARTEllipse)ellipse;
            MarkTypeName = "Ellipse";
            border = mark.Border;
            // A borderless mark gets a black, solid, width 1 default, so the border rows have
            // values and turning BorderVisible on has something to attach.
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
                // Read from the cache, so the color still shows while the border is hidden.
                return ToWPFColor(border.Color);
            }
            set {
                // Only R, G and B are kept: a color with alpha 0x80 is stored without it and reads
                // back with alpha 255.
                border.Color = ToImGearColor(value);
                // While the border is hidden, the edit stays in the cache only; otherwise Border
                // is reassigned so the mark takes the new values whatever its getter returned.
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
                // No range check here; this setter does not enforce the 0 to 10 range given by
                // MinMaxValue.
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
                // Hiding clears the mark's border but keeps the cache, so showing it again
                // restores the last settings.
                if (!value) {
                    mark.Border = null;
                }
                else {
                    // An existing border is kept rather than replaced by the cache.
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
        [Category("General")]
        [MinMaxValue(0, 255)]
        public int Opacity {
            get {
                return mark.Opacity;
            }
            set {
                // Values outside 0 to 255 are passed to the mark unchecked.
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
