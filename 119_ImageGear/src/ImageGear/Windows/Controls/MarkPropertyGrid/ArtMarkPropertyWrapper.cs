using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Media;
using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Windows.Controls.MarkPropertyGrid.Converters;
using A;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    /// <summary>
    /// Base class for adding metadata to ART and its property getters and setters.
    /// </summary>
    internal abstract partial class ArtMarkPropertyWrapper : INotifyPropertyChanged {
        /// <summary>
        /// ART mark
        /// </summary>
        protected ImGearARTMark untypedMark;

        /// <summary>
        /// Mark resolution
        /// </summary>
        protected IImGearResolution resolution;

        /// <summary>
        /// ART border
        /// </summary>
        protected ImGearARTBorder border;

        #region Attributes

        /// <summary>
        /// Measurement units
        /// </summary>
        [DisplayName("Measurement Units")]
        [Category("Statistics")]
        public ImGearARTMeasurementUnit StatisticsMeasurementUnits {
            // Statistics are read live from the mark, so values follow its current geometry and
            // unit.
            get {
                return untypedMark.Statistics.Unit;
            } set {
                // The resolution is set before the unit so that unit conversion uses the page's
                // resolution.
                untypedMark.Statistics.Resolution = resolution;
                untypedMark.Statistics.Unit = value;
                OnPropertyChanged("StatisticsMeasurementUnits");
            }
        }

        /// <summary>
        /// Area
        /// </summary>
        [Category("Statistics")]
        [DisplayName("Area")]
        public double Area {
            get {
                return untypedMark.Statistics.Area;
            }
        }

        /// <summary>
        /// Length
        /// </summary>
        [DisplayName("Length")]
        [Category("Statistics")]
        public double Length {
            get {
                return untypedMark.Statistics.Length;
            }
        }

        /// <summary>
        /// Perimeter
        /// </summary>
        [DisplayName("Perimeter")]
        [Category("Statistics")]
        public double Perimeter {
            get {
                return untypedMark.Statistics.Perimeter;
            }
        }

        /// <summary>
        /// Bounds area
        /// </summary>
        [DisplayName("Bounds Area")]
        [Category("Statistics")]
        public double BoundsArea {
            get {
                return untypedMark.Statistics.BoundsArea;
            }
        }

        /// <summary>
        /// Bounds perimeter
        /// </summary>
        [Category("Statistics")]
        [DisplayName("Bounds Perimeter")]
        public double BoundsPerimeter {
            get {
                return untypedMark.Statistics.BoundsPerimeter;
            }
        }

        #endregion

        public string GetName() {
            return MarkTypeName;
        }

        [PropertyBrowsable(false)]
        protected string MarkTypeName { get; set; }

        /// <summary>
        /// Alpha is always 255; transparency is handled through Opacity, not the color.
        /// </summary>
        protected static System.Windows.Media.Color ToWPFColor(IImGearRGBQuad quad) {
            return System.Windows.Media.Color.FromArgb(255, (byte)quad.Red, (byte)quad.Green, (byte)quad.Blue);
        }

        /// <summary>
        /// The alpha of the WPF color is dropped.
        /// </summary>
        protected static ImGearRGBQuad ToImGearColor(System.Windows.Media.Color color) {
            return new ImGearRGBQuad(color.R, color.G, color.B);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// <see cref="INotifyPropertyChanged.PropertyChanged"/>
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected void OnPropertyChanged() {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                // An empty property name tells WPF bindings that all properties have changed,
                // which refreshes the statistics that depend on geometry.
                handler(this, new PropertyChangedEventArgs(""));
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="name">The name of the property that changed.</param>
        protected void OnPropertyChanged(string name) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        internal enum ReadableImGearARTPinAlignment {
            LEFT_TOP,
            LEFT_BOTTOM,
            RIGHT_TOP,
            RIGHT_BOTTOM
        };

        /// <summary>
        /// Redefine this method because base UnitClass ( IImGearARTMeasurementUnitClass) method work only with standard unit names ("Inch").
        /// </summary>
        /// <param name="unitName"></param>
        /// <returns></returns>
        protected static ImGearARTMeasurementUnit GetMeasurementUnitByAbbr(string unitName, IDictionary<string, ImGearARTMeasurementUnit> measurementUnits) {

            // Lookup order: exact key, then a unit whose name appears inside the given text, then
            // a single special case. The search is case-insensitive and returns the first match in
            // dictionary order.
            if (measurementUnits.ContainsKey(unitName)) {
                return measurementUnits[unitName];
            }

            //For unit names that contain the unit name ( "Inches (inch)")
            foreach (ImGearARTMeasurementUnit unit in measurementUnits.Values) {
                if (unitName.IndexOf(unit.Name, StringComparison.OrdinalIgnoreCase) >= 0) {
                    return unit;
                }
            }

            //For SharePoint(“Inch (in)")
            if (String.Compare(unitName, "Inch (in)", StringComparison.OrdinalIgnoreCase) == 0) {
                return ImGearARTMeasurementUnit.Inch;
            }


            // When nothing matches this throws KeyNotFoundException; a null name throws earlier.
            return measurementUnits[unitName];
        }
    }
}
