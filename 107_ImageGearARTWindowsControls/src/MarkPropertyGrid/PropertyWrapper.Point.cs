/*
 * Exposes a point annotation's color, opacity, visibility and width to a property grid by
 * forwarding each property to the wrapped mark. It follows the same pattern as the curve wrapper:
 * the constructor stores the page and the mark in both untyped and point-typed form, and every
 * setter writes to the mark and then raises OnPropertyChanged. The range attributes are grid
 * metadata only; the setters do not clamp.
 */
using System.Windows.Controls;
using System.ComponentModel;

using ImageGear.Core;
using ImageGear.ART.Windows.Controls.MarkPropertyGrid;
using System.Windows.Media;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    // Defines a subset of attributes for the point.
    internal sealed class PropertyWrapperPoint : ArtMarkPropertyWrapper
    {
        #region Variables.

        ImGearARTPoint mark;

        #endregion

        #region Constructors and Destructors.

        public PropertyWrapperPoint(ImGearARTMark point, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = point;
            // The cast throws InvalidCastException if the mark is not an ImGearARTPoint, so this
            // wrapper must only be built for point marks.
            this.mark = (ImGearARTPoint)point;

            this.MarkTypeName = "Point";
        }


        #endregion

        #region Values.

        [DisplayName("Color")]
        [Category("General")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return ArtMarkPropertyWrapper.ToWPFColor(this.mark.Color);
            }

            set
            {
                // The WPF color from the grid is converted back to the mark's color type before it
                // is stored.
                this.mark.Color = ArtMarkPropertyWrapper.ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        [DisplayName("Opacity")]
        [MinMaxValue(0, 255)]
        [Category("General")]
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

        [DisplayName("Visibility")]
        [Category("General")]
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

        /// <summary>
        /// The width range here is 0 to 40, twice the curve wrapper's 0 to 20. The value is still
        /// forwarded unchecked.
        /// </summary>
        [MinMaxValue(0, 40)]
        [Category("General")]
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


        #endregion
    }
}
