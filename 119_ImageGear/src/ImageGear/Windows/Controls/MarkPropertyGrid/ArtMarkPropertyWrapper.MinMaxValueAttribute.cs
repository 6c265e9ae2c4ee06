using System;

namespace ImageGear.Windows.Controls.MarkPropertyGrid {
    internal abstract partial class ArtMarkPropertyWrapper {
        /// <summary>
        /// Gives the range that the slider editors allow for a numeric property.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
        internal class MinMaxValueAttribute : Attribute {
            public MinMaxValueAttribute(double min, double max) {
                Min = min;
                Max = max;
            }

            public double Min { get; private set; }

            public double Max { get; private set; }
        }
    }
}
