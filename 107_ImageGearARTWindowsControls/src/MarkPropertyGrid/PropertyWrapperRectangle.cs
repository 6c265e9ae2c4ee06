/*
 * Presents a rectangle annotation's border, fill, opacity and visibility to the property grid,
 * alongside the shared statistics. The constructor caches the mark's border, or creates a black
 * solid border of width 1 when there is none. Border colour, style and width edit that cache and
 * are copied to the mark only while a border is shown. BorderVisible switches the mark between no
 * border and the cached one, and each setter raises the all-properties change so the grid reloads
 * every value.
 */
using System.ComponentModel;
using System.Windows.Media;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperRectangle : ArtMarkPropertyWrapper
    {
        private readonly ImGearARTRectangle mark;

        public PropertyWrapperRectangle(ImGearARTMark rectangle, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = rectangle;
            // The cast throws InvalidCastException unless the mark is an ImGearARTRectangle.
            mark = (ImGearARTRectangle)rectangle;
            this.MarkTypeName = "Rectangle";

            // When the mark has no border, the default created below lets the border getters
            // return values without a null check.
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
                // While the border is hidden, the new colour is only cached and appears once
                // BorderVisible turns it back on.
                if ( mark.Border != null)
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
                // False removes the mark's border; true puts the cached copy back only when none
                // is present, keeping any edits made while it was hidden.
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
