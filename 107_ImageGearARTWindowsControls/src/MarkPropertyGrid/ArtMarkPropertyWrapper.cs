/*
 * Exposes an annotation mark's settings to a property grid through attributed properties, with
 * Category and DisplayName grouping and labelling each one. Each subclass constructor stores the
 * mark in untypedMark and the page in page, and sets MarkTypeName. The measurement properties here
 * have no setters and read untypedMark.Statistics on every get, so they show current values rather
 * than cached ones. Setters notify listeners through OnPropertyChanged, and its parameterless form
 * passes an empty name, which WPF bindings treat as a change to every property.
 */
using System.ComponentModel;
using System.Windows.Media;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid
{
    internal abstract class ArtMarkPropertyWrapper : INotifyPropertyChanged
    {
        [Category("Statistics"), DisplayName("Measurement Units")]
        public ImGearARTMeasurementUnit StatisticsMeasurementUnits
        {
            get { return untypedMark.Statistics.Unit; }
            set
            {
                // The page's current image resolution is copied onto the statistics before the
                // unit is switched, so that resolution is in place when the new unit applies.
                untypedMark.Statistics.Resolution = page.DIB.ImageResolution;
                untypedMark.Statistics.Unit = value;
                // Every property is raised as changed, since the statistics are recomputed in the new unit.
                this.OnPropertyChanged();
            }
        }

        [Category("Statistics"), DisplayName("Area")]
        public double Area { get { return untypedMark.Statistics.Area; } }

        [Category("Statistics"), DisplayName("Length")]
        public double Length { get { return untypedMark.Statistics.Length; } }

        [Category("Statistics"), DisplayName("Perimeter")]
        public double Perimeter { get { return untypedMark.Statistics.Perimeter; } }

        [Category("Statistics"), DisplayName("Bounds Area")]
        public double BoundsArea { get { return untypedMark.Statistics.BoundsArea; } }

        [Category("Statistics"), DisplayName("Bounds Perimeter")]
        public double BoundsPerimeter { get { return untypedMark.Statistics.BoundsPerimeter; } }


        public string GetName()
        {
            return MarkTypeName;
        }

        [Browsable(false)]
        protected string MarkTypeName { get; set; }

        /// <summary>
        /// Alpha is always 255 here, and ToImGearColor drops it, so a colour with A=128, R=10,
        /// G=20, B=30 goes out as (10,20,30) and comes back fully opaque.
        /// </summary>
        protected static Color ToWPFColor(IImGearRGBQuad quad)
        {
            return Color.FromArgb(255, (byte)quad.Red, (byte)quad.Green, (byte)quad.Blue);
        }

        protected static ImGearRGBQuad ToImGearColor(Color color)
        {
            return new ImGearRGBQuad(color.R, color.G, color.B);
        }

        protected ImGearARTMark untypedMark;
        protected ImGearPage page;
        /// <summary>
        /// Holds the border under edit for marks that have one; subclasses keep this copy even
        /// while the mark shows no border, so it can be put back later.
        /// </summary>
        protected ImGearARTBorder border;

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged()
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(""));
            }
        }
        protected void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        internal enum ReadableImGearARTPinAlignment
        {
            LEFT_TOP, 

            LEFT_BOTTOM, 

            RIGHT_TOP, 

            RIGHT_BOTTOM 
        };
    }
}
