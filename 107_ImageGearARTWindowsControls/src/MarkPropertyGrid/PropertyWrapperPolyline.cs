/*
 * Presents a polyline annotation's stroke colour, head fill colour, style, width, opacity,
 * visibility, closed state and end-head settings to the property grid. Each setter writes to the
 * mark directly. All of them except Closed then raise the all-properties change, so every bound
 * value, the base statistics included, is read again. The "Start Point" and "End Point" categories
 * mirror each other, with head lengths marked 0 to 100 and angles 0 to 180 by MinMaxValue.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperPolyline : ArtMarkPropertyWrapper
    {
        private readonly ImGearARTPolyline mark;

        public PropertyWrapperPolyline(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = mark;
            // Throws InvalidCastException if the mark is not an ImGearARTPolyline.
            this.mark = (ImGearARTPolyline)mark;
            this.MarkTypeName = "Polyline";
        }

        /// <summary>
        /// Without a DisplayName, the descriptor shows the property name, Opacity.
        /// </summary>
        [Category("General"), MinMaxValue(0.0, 255.0)]
        public int Opacity
        {
            get { return mark.Opacity; }
            set
            {
                mark.Opacity = value;
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Color")]
        public Color Color
        {
            // The base helpers force alpha to 255 on the way out and drop it on the way in, so
            // only red, green and blue reach the mark.
            get { return ToWPFColor(mark.Color); }
            set
            {
                mark.Color = ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Head Fill Color")]
        public Color HeadFillColor
        {
            get { return ToWPFColor(mark.HeadFillColor); }
            set
            {
                mark.HeadFillColor = ToImGearColor(value);
                this.OnPropertyChanged();
            }
        }

        [Category("General"), DisplayName("Style")]
        public ImGearARTPenStyle Style
        {
            get { return mark.Style; }
            set
            {
                mark.Style = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Width is marked 0 to 20, twice the range of the line wrapper.
        /// </summary>
        [Category("General"), MinMaxValue(0.0, 20.0)]
        public int Width
        {
            get { return mark.Width; }
            set
            {
                mark.Width = value;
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

        /// <summary>
        /// Toggles the mark's IsClosed flag and raises a single named change, "IsClosed", instead
        /// of the all-properties notification the other setters use.
        /// </summary>
        [Category("General")]
        public bool Closed
        {
            get { return mark.IsClosed; }
            set
            {
                mark.IsClosed = value;
                this.OnPropertyChanged("IsClosed");
            }
        }

        /// <summary>
        /// Head settings for the start and end are separate properties on the mark; editing one end
        /// leaves the other untouched.
        /// </summary>
        [Category("Start Point"), MinMaxValue(0.0, 100.0), DisplayName("Length")]
        public int StartLength
        {
            get { return mark.StartHeadLength; }
            set
            {
                mark.StartHeadLength = value;
                this.OnPropertyChanged();
            }
        }

        [Category("Start Point"), MinMaxValue(0.0, 180.0), DisplayName("Angle")]
        public int StartAngle
        {
            get { return mark.StartHeadAngle; }
            set
            {
                mark.StartHeadAngle = value;
                this.OnPropertyChanged();
            }
        }

        [Category("Start Point"), DisplayName("Type")]
        public ImGearARTLineHeadType StartType
        {
            get { return mark.StartHeadType; }
            set
            {
                mark.StartHeadType = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The end head mirrors the start head's ranges: length 0 to 100 and angle 0 to 180.
        /// </summary>
        [Category("End Point"), MinMaxValue(0.0, 100.0), DisplayName("Length")]
        public int EndLength
        {
            get { return mark.EndHeadLength; }
            set
            {
                mark.EndHeadLength = value;
                this.OnPropertyChanged();
            }
        }

        [Category("End Point"), MinMaxValue(0.0, 180.0), DisplayName("Angle")]
        public int EndAngle
        {
            get { return mark.EndHeadAngle; }
            set
            {
                mark.EndHeadAngle = value;
                this.OnPropertyChanged();
            }
        }

        [Category("End Point"), DisplayName("Type")]
        public ImGearARTLineHeadType EndType
        {
            get { return mark.EndHeadType; }
            set
            {
                mark.EndHeadType = value;
                this.OnPropertyChanged();
            }
        }
    }
}
