/*
 * Presents a line annotation's stroke colour, head fill colour, style, width, opacity and
 * visibility, and the head settings at each end, to the property grid. Head length, angle and type
 * are grouped into matching "Start Point" and "End Point" categories, with lengths marked 0 to 100
 * and angles 0 to 180 by MinMaxValue. Every setter writes straight to the mark and then raises the
 * all-properties change, so bindings re-read every property, including the base statistics.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal sealed class PropertyWrapperLine : ArtMarkPropertyWrapper
    {
        private readonly ImGearARTLine mark;

        public PropertyWrapperLine(ImGearARTMark mark, ImGearPage page)
        {
            this.page = page;
            this.untypedMark = mark;
            // Throws InvalidCastException if the mark is not an ImGearARTLine; the base field
            // keeps the untyped reference for the statistics.
            this.mark = (ImGearARTLine)mark;
            this.MarkTypeName = "Line";
        }

        /// <summary>
        /// With no DisplayName given, the descriptor's display name falls back to the property
        /// name, Opacity.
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
            // Colours pass through the base helpers, so the line always appears opaque in the grid
            // and any alpha picked there is dropped.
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
        /// Width is marked 0 to 10 here, half the range the polyline wrapper allows.
        /// </summary>
        [Category("General"), MinMaxValue(0.0, 10.0)]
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
        /// Start and end heads are set independently; changing one end leaves the other as it was.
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
