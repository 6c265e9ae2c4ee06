/*
 * Presents an ellipse annotation's border, fill, opacity and visibility to the property grid,
 * alongside the shared statistics. Border settings are edited on a cached copy: the constructor
 * takes the mark's border, or a black solid border of width 1 if it has none. The border setters
 * change that copy and push it to the mark only while the mark holds a border. Turning
 * BorderVisible off sets the mark's border to null, and turning it on again applies the cached
 * copy with any edits made in between. Each setter raises the all-properties notification.
 */
using System.ComponentModel;
using System.Windows.Media;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperEllipse : ArtMarkPropertyWrapper
    {
        private readonly ImGearARTEllipse mark;

        public PropertyWrapperEllipse(ImGearARTMark ellipse, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = ellipse;
            // The cast throws InvalidCastException unless the mark is an ImGearARTEllipse.
            mark = (ImGearARTEllipse)ellipse;
            this.MarkTypeName = "Ellipse";

            border = mark.Border;
            if (border == null)
            {
                border = new ImGearARTBorder(new ImGearRGBQuad(0, 0, 0), 1, ImGearARTPenStyle.SOLID);
            }
        }

        [Category("Border"), DisplayName("Color")]
        public Color BorderColor
        {
            get { return ToWPFColor(border.Color); }
            set
            {
                border.Color = ToImGearColor(value);
                // With no border on the mark, the edit stays in the cache until BorderVisible is
                // set to true.
                if (mark.Border != null)
                {
                    mark.Border = border;
                }
                this.OnPropertyChanged();
            }
        }

        [Category("Border"), DisplayName("Style")]
        public ImGearARTPenStyle BorderStyle
        {
            get { return border.Style; }
            set
            {
                border.Style = value;
                if (mark.Border != null)
                {
                    mark.Border = border;
                }
                this.OnPropertyChanged();
            }
        }

        [Category("Border"), MinMaxValue(0.0, 10.0), DisplayName("Width")]
        public int BorderWidth
        {
            get { return border.Width; }
            set
            {
                border.Width = value;
                if (mark.Border != null)
                {
                    mark.Border = border;
                }
                this.OnPropertyChanged();
            }
        }

        [Category("Border"), DisplayName("Visibility")]
        public bool BorderVisible
        {
            // Border visibility comes from whether the mark holds a border, not from a separate
            // flag.
            get { return mark.Border != null; }
            set
            {
                if (!value)
                {
                    mark.Border = null;
                }
                else if (mark.Border == null)
                {
                    mark.Border = border;
                }
                this.OnPropertyChanged();
            }
        }


        [Category("General"), DisplayName("Fill Color")]
        public Color FillColor
        {
            get { return ToWPFColor(mark.FillColor); }
            set
            {
                mark.FillColor = ToImGearColor(value);
                OnPropertyChanged();
            }
        }

        [Category("General"), MinMaxValue(0.0, 255.0), DisplayName("Opacity")]
        public int Opacity
        {
            get { return mark.Opacity; }
            set
            {
                mark.Opacity = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Visibility")]
        public bool Visibility
        {
            get { return ((ImGearARTMark)mark).Visible; }
            set
            {
                ((ImGearARTMark)mark).Visible = value;
                this.OnPropertyChanged();
            }
        }
    }
}
