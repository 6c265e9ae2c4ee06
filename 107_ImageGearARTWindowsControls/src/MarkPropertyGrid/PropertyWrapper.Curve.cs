/*
 * Exposes a curve annotation's editable attributes to a property grid by wrapping the mark and
 * forwarding each read and write to it. The constructor stores the page and keeps the mark twice:
 * untyped in the base class field and cast to ImGearARTCurve, so the properties here can reach
 * curve-only members. Each setter writes the value straight to the mark and then calls
 * OnPropertyChanged so bound views refresh. The MinMaxValue attributes only carry ranges as
 * metadata; these setters pass values on unchanged.
 */
using System.Windows.Controls;
using System.ComponentModel;

using ImageGear.Core;
using ImageGear.ART.Windows.Controls.MarkPropertyGrid;
using System.Windows.Media;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    // Defines a subset of attributes for the curve.
    internal sealed class PropertyWrapperCurve : ArtMarkPropertyWrapper
    {
        #region Variables.

        ImGearARTCurve mark;

        #endregion

        #region Constructors and Destructors.

        public PropertyWrapperCurve(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = mark;
            // The cast throws InvalidCastException when the mark is not a curve, so the caller
            // must choose this wrapper by mark type.
            this.mark = (ImGearARTCurve)mark;

            this.MarkTypeName = "Curve";
        }


        #endregion

        #region Values.

        [Category("General")]
        [MinMaxValue(0, 255)]
        public int Opacity
        {
            get
            {
                return this.mark.Opacity;
            }

            set
            {
                this.mark.Opacity = value;
                this.OnPropertyChanged();
            }
        }

        [DisplayName("Color")]
        [Category("General")]
        public System.Windows.Media.Color Color
        {
            get
            {
                // Colors go through the base class helpers in both directions, so the grid works
                // with a WPF Color while the mark keeps its own color type.
                return ArtMarkPropertyWrapper.ToWPFColor(this.mark.Color);
            }

            set
            {
                this.mark.Color = ArtMarkPropertyWrapper.ToImGearColor(value);
                // The notification is raised only after the mark has been updated, so a listener
                // that reads back the property sees the new value.
                this.OnPropertyChanged();
            }
        }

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

        [Category("General")]
        [MinMaxValue(0, 20)]
        public int Width
        {
            get
            {
                return this.mark.Width;
            }

            set
            {
                this.mark.Width = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Tension is a float with a range of -3 to 3, so fractional values such as 0.5 are
        /// allowed, unlike the integer Opacity and Width.
        /// </summary>
        [Category("General")]
        [MinMaxValue(-3, 3)]
        public float Tension
        {
            get
            {
                return this.mark.Tension;
            }

            set
            {
                this.mark.Tension = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General")]
        [DisplayName("Visibility")]
        public bool Visibility
        {
            get
            {
                return ((ImGearARTMark)this.mark).Visible;
            }

            set
            {
                ((ImGearARTMark)this.mark).Visible = value;
                this.OnPropertyChanged();
            }
        }

        #endregion
    }
}
