using System;
using System.ComponentModel;
using System.Drawing.Design;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid.Converters;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    /// <summary>
    /// Component model class for metadata of ART polyline
    /// </summary>
    internal sealed class PropertyWrapperPolyline : ArtMarkPropertyWrapper {
        /// <summary>
        /// ART polyline
        /// </summary>
        private ImGearARTPolyline mark;

        /// <summary>
        /// Constructor supplying untyped mark type with metadata and input resolution to metadata class. 
        /// </summary>
        /// <param name="mark">An implementation of IImGearARTPolyline interface</param>
        /// <param name="res">Curren resolution</param>
        public PropertyWrapperPolyline(ImGearARTMark mark, IImGearResolution res) {
            // A polyline has no separate border object; its line properties sit directly on the
            // mark.
            this.resolution = res;
            this.untypedMark = mark;
            this.mark = (ImGearARTPolyline)mark;
            MarkTypeName = "Polyline";
        }

        #region Staff mark properties

        /// <summary>
        /// Opacity value
        /// </summary>
        [Category("General")]
        [MinMaxValue(0, 255)]
        public int Opacity {
            // This property has no DisplayName, so the grid shows the property name itself.
            get {
                return mark.Opacity;
            }
            set {
                mark.Opacity = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Flag to signal, that mark should be highlighted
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
        /// Line color
        /// </summary>
        [DisplayName("Color")]
        [Category("General")]
        public System.Windows.Media.Color Color {
            get {
                // The color is opaque in WPF; opacity is a separate property.
                return ToWPFColor(mark.Color);
            }
            set {
                mark.Color = ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Color of a line head
        /// </summary>
        [DisplayName("Head Fill Color")]
        [Category("General")]
        public System.Windows.Media.Color HeadFillColor {
            get {
                return ToWPFColor(mark.HeadFillColor);
            }
            set {
                mark.HeadFillColor = ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Pen style
        /// </summary>
        [DisplayName("Style")]
        [Category("General")]
        public ImGearARTPenStyle Style {
            get {
                return mark.Style;
            }
            set {
                mark.Style = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Pen width
        /// </summary>
        [Category("General")]
        [MinMaxValue(0, 20)]
        public int Width {
            // The editor allows 0 to 20, wider than the 0 to 10 border width of filled shapes.
            get {
                return mark.Width;
            }
            set {
                mark.Width = value;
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

        /// <summary>
        /// Flag to signal, that polyline is closed
        /// </summary>
        [Category("General")]
        public bool Closed {
            get {
                return mark.IsClosed;
            }
            set {
                mark.IsClosed = value;
                // Only this setter raises a named change, so statistics bound to other properties
                // are not refreshed when closing the polyline changes perimeter or area.
                OnPropertyChanged("Closed");
            }
        }

        /// <summary>
        /// Cap style
        /// </summary>
        [DisplayName("Cap Style")]
        [Category("General")]
        public ImGearARTCapStyle CapStyle {
            get {
                return mark.CapStyle;
            }
            set {
                mark.CapStyle = value;
                // A general change notification refreshes every binding.
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Join style
        /// </summary>
        [DisplayName("Join Style")]
        [Category("General")]
        public ImGearARTJoinStyle JoinStyle {
            get {
                return mark.JoinStyle;
            }
            set {
                mark.JoinStyle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Length of a start point line head
        /// </summary>
        [DisplayName("Length")]
        [Category("Start Point")]
        [MinMaxValue(0, 100)]
        public int StartLength {
            get {
                // Head length is limited to 0 to 100 by the editor attribute only.
                return mark.StartHeadLength;
            }
            set {
                mark.StartHeadLength = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Angle of a start point line head
        /// </summary>
        [DisplayName("Angle")]
        [Category("Start Point")]
        [MinMaxValue(0, 180)]
        public int StartAngle {
            get {
                // Head angle is limited to 0 to 180 by the editor only; the mark receives whatever
                // is set.
                return mark.StartHeadAngle;
            }
            set {
                mark.StartHeadAngle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Type of a start point line head
        /// </summary>
        [DisplayName("Type")]
        [Category("Start Point")]
        public ImGearARTLineHeadType StartType {
            get {
                return mark.StartHeadType;
            }
            set {
                // The head type decides whether the length and angle settings have any visible
                // effect.
                mark.StartHeadType = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Length of an end point line head
        /// </summary>
        [DisplayName("Length")]
        [Category("End Point")]
        [MinMaxValue(0, 100)]
        public int EndLength {
            get {
                return mark.EndHeadLength;
            }
            set {
                mark.EndHeadLength = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Angle of an end point line head
        /// </summary>
        [DisplayName("Angle")]
        [Category("End Point")]
        [MinMaxValue(0, 180)]
        public int EndAngle {
            get {
                // End head settings are independent of the start head settings.
                return mark.EndHeadAngle;
            }
            set {
                mark.EndHeadAngle = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Type of an end point line head
        /// </summary>
        [DisplayName("Type")]
        [Category("End Point")]
        public ImGearARTLineHeadType EndType {
            get {
                return mark.EndHeadType;
            }
            set {
                mark.EndHeadType = value;
                this.OnPropertyChanged();
            }
        }

        #endregion
    }
}
