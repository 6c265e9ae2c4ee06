namespace ImageGear.ART
{
    using System;

    /// <summary>
    /// Represents a measurement unit, providing unit information, abbreviations, and 
    /// a standard numeric identifier to be used as a parameter in calls.
    /// </summary>
    public struct ImGearARTMeasurementUnit
    {
        /// <summary>
        /// The instance fields are readonly, so a value never changes after construction.
        /// </summary>
        private readonly string name;
        private readonly string abbreviation;
        private readonly int aspectNumerator;
        private readonly int aspectDenominator;

        // A static table of the known units and reasonable abbreviations.
        private static readonly ImGearARTMeasurementUnit[] units;

        /// <summary>
        /// The measurement unit for an integer aspect ratio is defined by the given name, aspect ratio, and abbreviation.
        /// </summary>
        /// <param name="name">The name of this measurement type.</param>
        /// <param name="abbreviation">The string representing this measurement type.</param>
        /// <param name="aspectNumerator">The numerator of the aspect ratio of how many units are in one aspect denominator.</param>
        /// <param name="aspectDenominator">The denominator of the aspect ratio of how many units are in one aspect denominator.</param>
        public ImGearARTMeasurementUnit(string name, string abbreviation,
                                        int aspectNumerator, int aspectDenominator)
        {
            this.abbreviation = abbreviation;
            this.name = name;
            this.aspectNumerator = aspectNumerator;
            this.aspectDenominator = aspectDenominator;
        }

        static ImGearARTMeasurementUnit()
        {
            // The order of entries must match UnitIndex, because the static getters index this
            // array by that enum. Each aspect pair is the number of units per aspect denominator.
            // Example: 6562/2000 is about 3.281 per one, and 1/1000 is 0.001.
            units = new ImGearARTMeasurementUnit[] {
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5832), AnnotationConversion.StringTable.GetString(4174), 0, 0),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5500), AnnotationConversion.StringTable.GetString(3944), 6562, 2000),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5486), AnnotationConversion.StringTable.GetString(3930), 78740, 2000),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5843), AnnotationConversion.StringTable.GetString(3960), 2187, 2000),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5852), AnnotationConversion.StringTable.GetString(3976), 62, 100000),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5861), AnnotationConversion.StringTable.GetString(5882), 1000000, 1),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5887), AnnotationConversion.StringTable.GetString(4032), 1000, 1),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5908), AnnotationConversion.StringTable.GetString(4060), 100, 1),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5929), AnnotationConversion.StringTable.GetString(4086), 10, 1),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5948), AnnotationConversion.StringTable.GetString(4104), 1, 1),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5959), AnnotationConversion.StringTable.GetString(4128), 1, 10),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5978), AnnotationConversion.StringTable.GetString(4156), 1, 1000),
                new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(5997), AnnotationConversion.StringTable.GetString(6006), 566928, 10)
            };
        }

        /// <summary>
        /// Gets a measurement unit object that represents a pixel measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when
        /// measurements are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Pixel
        {
            get
            {
                return units[(int) UnitIndex.Pixel2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a foot measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Foot
        {
            get
            {
                return units[(int) UnitIndex.Foot2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents an inch measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Inch
        {
            get
            {
                return units[(int) UnitIndex.Inch2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a yard measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Yard
        {
            get
            {
                return units[(int) UnitIndex.Yard2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a mile measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Mile
        {
            get
            {
                return units[(int) UnitIndex.Mile2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a micrometer measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Micrometer
        {
            get
            {
                return units[(int) UnitIndex.Micrometer2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a millimeter measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Millimeter
        {
            get
            {
                return units[(int) UnitIndex.Millimeter2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a centimeter measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Centimeter
        {
            get
            {
                return units[(int) UnitIndex.Centimeter2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a decimeter measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Decimeter
        {
            get
            {
                return units[(int) UnitIndex.Decimeter2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a meter measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Meter
        {
            get
            {
                return units[(int) UnitIndex.Meter2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a dekameter measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Dekameter
        {
            get
            {
                return units[(int) UnitIndex.Dekameter2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a kilometer measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Kilometer
        {
            get
            {
                return units[(int) UnitIndex.Kilometer2];
            }
        }

        /// <summary>
        /// Gets a measurement unit object that represents a twip measurement.
        /// </summary>
        /// <seealso cref="ImGearARTMarkMeasurementUnit">An enumerated type that is set when measurements
        /// are made for individual marks.</seealso>
        public static ImGearARTMeasurementUnit Twip
        {
            get
            {
                return units[(int) UnitIndex.Twip2];
            }
        }

        /// <summary>
        /// Gets the numerator of the aspect ratio of how many units are in one aspect
        /// denominator; a read-only property.
        /// </summary>
        public int AspectNumerator
        {
            get { return aspectNumerator; }
        }

        /// <summary>
        /// Gets the denominator of the aspect ratio of how many units are in one aspect
        /// denominator; a read-only property.
        /// </summary>
        public int AspectDenominator
        {
            get { return aspectDenominator; }
        }

        /// <summary>
        /// Gets the abbreviation for this measurement type.
        /// </summary>
        public string Abbreviation
        {
            get { return abbreviation; }
        }

        /// <summary>
        /// Gets the name of this measurement type.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Determines if two measurement unit objects are equal, if their name, abbreviation,
        /// aspect numerator, and aspect denominator properties are the sames.
        /// </summary>
        /// <param name="a">First measurement unit being compared.</param>
        /// <param name="b">Second measurement unit being compared.</param>
        /// <returns>True if the objects are equal.</returns>
        public static bool operator==(ImGearARTMeasurementUnit a,
                                      ImGearARTMeasurementUnit b)
        {
            // A is a struct, so ReferenceEquals boxes each value separately and never returns
            // true; the null checks below likewise never succeed.
            if (object.ReferenceEquals(a,b))
            {
                return true;
            }
            if ((object)a == null)
            {
                return false;
            }
            if ((object)b == null) 
            {
                return false;
            }

            // Equality includes the localized name and abbreviation, so two units with the same
            // ratio but different names are not equal.
            return a.name == b.name &&
                   a.abbreviation == b.Abbreviation &&
                   a.aspectNumerator == b.aspectNumerator &&
                   a.aspectDenominator == b.aspectDenominator;
        }

        /// <summary>
        /// Determines if two measurement unit objects are not equal, if their name, abbreviation,
        /// aspect numerator, and aspect denominator properties are not the same.
        /// </summary>
        /// <param name="a">First measurement unit being compared.</param>
        /// <param name="b">Second measurement unit being compared.</param>
        /// <returns>True if the objects are not equal.</returns>
        public static bool operator!=(ImGearARTMeasurementUnit a,
                                      ImGearARTMeasurementUnit b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Searches through the list of known measurement unit and returns the one that matches
        /// the integer aspect ratio passed; if none is found, an unknown measurement unit is
        /// returned that can be used with the ART classes.
        /// </summary>
        /// <param name="aspectNumerator">The numerator of the conversion ratio.</param>
        /// <param name="aspectDenominator">The denominator of the conversion ratio.</param>
        /// <returns>Measurement unit identified or unknown unit.</returns>
        public static ImGearARTMeasurementUnit Find(int aspectNumerator,
                                                    int aspectDenominator)
        {
            // Rounding to 12 places lets pairs with equal ratios match, such as 2000/2 and 1000/1.
            // A zero denominator gives Infinity or NaN here.
            double ratio = Math.Round((double)aspectNumerator / (double)aspectDenominator, 12);

            foreach (ImGearARTMeasurementUnit u in units)
            {
                // The table is searched in order and the first exact pair or equal ratio wins.
                if (u.AspectNumerator == aspectNumerator && u.AspectDenominator == aspectDenominator)
                {
                    return u;
                }

                double uRatio = Math.Round((double)u.AspectNumerator / (double)u.AspectDenominator, 12);

                // NaN never equals NaN, so 0/0 only matches the first entry through the exact pair
                // test above.
                if (ratio == uRatio)
                {
                    return u;
                }
            }
           
            // A unit that is not found is made on the fly with an empty abbreviation and the given
            // pair, so it equals no entry in the table.
            return new ImGearARTMeasurementUnit(AnnotationConversion.StringTable.GetString(1044), string.Empty, aspectNumerator, aspectDenominator);
        }

        /// <summary>
        /// Gets a hashcode for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses only the aspect pair, which is consistent with Equals because equal
            // units have equal pairs. Example: 6562*2000 = 13124000. The product can overflow for
            // large values.
            return aspectNumerator * aspectDenominator;
        }

        /// <summary>
        /// Gets the name for this instance.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Determines if the passed in object instance is equal to this instance.
        /// </summary>
        /// <param name="other">The other object instance.</param>
        /// <returns>True if the passed in object instance is equal to this instance, false otherwise.</returns>
        public override bool Equals(object other)
        {
            bool result = false;

            if (other is ImGearARTMeasurementUnit)
            {
                ImGearARTMeasurementUnit o = (ImGearARTMeasurementUnit) other;

                // This must stay in step with operator==.
                result = this.name == o.name &&
                         this.abbreviation == o.Abbreviation &&
                         this.aspectNumerator == o.aspectNumerator &&
                         this.aspectDenominator == o.aspectDenominator;
            }

            return result;
        }

        // Positions of the known units in the static table.
        private enum UnitIndex : int
        {
            /// <summary>
            /// These values are positions in the units array and must follow its order.
            /// </summary>
            Pixel2 = 0,
            Foot2 = 1,
            Inch2 = 2,
            Yard2 = 3,
            Mile2 = 4,
            Micrometer2 = 5,
            Millimeter2 = 6,
            Centimeter2 = 7,
            Decimeter2 = 8,
            Meter2 = 9,
            Dekameter2 = 10,
            Kilometer2 = 11,
            Twip2 = 12,
        }
    }
}
