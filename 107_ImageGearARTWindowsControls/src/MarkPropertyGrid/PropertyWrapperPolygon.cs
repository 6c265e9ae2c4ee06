/*
 * Presents a polygon annotation's border, fill, opacity and visibility to the property grid,
 * alongside the shared statistics. The border shown in the grid is a cached copy taken from the
 * mark, or a black solid border of width 1 when the mark has none. Colour, style and width edits
 * go to that copy and reach the mark only while it holds a border, so they are kept while the
 * border is hidden. BorderVisible adds or removes the mark's border, and every setter raises the
 * all-properties change.
 */
using System.Windows.Media;
using ImageGear.Core;
using System.ComponentModel;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperPolygon : ArtMarkPropertyWrapper
    {
        private readonly ImGearARTPolygon mark;

        public PropertyWrapperPolygon(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = mark;
            // The cast throws InvalidCastException unless the mark is an ImGearARTPolygon.
            this.mark = (ImGearARTPolygon)mark;
            this.MarkTypeName = "Polygon";

            // The default keeps the border getters working on a mark created without a border.
            border = this.mark.Border;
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
                // A hidden border is not brought back by this edit; only BorderVisible restores
                // it.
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
            get { return mark.Border != null; }
            set
            {
                // False clears the mark's border; true applies the cached copy only if the mark
                // has none, so an existing border is not replaced.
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
