/*
 * Builds a fixed lookup from each Measurement value to a NamedRange that pairs two localized
 * strings from StringTable with two integers. The table is filled once, in the constructor, so
 * every new instance holds the same fourteen entries and callers only read from it.
 */
namespace AnnotationConversion
{
    /// <summary>
    /// Reading through the indexer a Measurement value that is not added here throws
    /// KeyNotFoundException, so callers should use TryGetValue or ContainsKey when the value may be
    /// missing.
    /// </summary>
    internal class MeasurementTable : System.Collections.Generic.Dictionary<ImageGear.ART.NotateXpress.Xml.Measurement, NamedRange>
    {
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each Measurement value must appear only once
        /// in this list.
        /// </summary>
        public MeasurementTable()
        {
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Inches, new NamedRange(StringTable.GetString(3917), StringTable.GetString(3930),
                                                                          78740, 2000));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Feet, new NamedRange(StringTable.GetString(3935),
                                                                       StringTable.GetString(3944), 6562, 2000));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Yards, new NamedRange(StringTable.GetString(3949),
                                                                        StringTable.GetString(3960), 2187, 2000));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Miles, new NamedRange(StringTable.GetString(3965),
                                                                        StringTable.GetString(3976), 62, 100000));
            // The metric entries shift powers of ten between the two integers, from Micrometers
            // (1000000, 1) down to Kilometers (1, 1000), with Meters at (1, 1).
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Micrometers,
                new NamedRange(StringTable.GetString(3981), StringTable.GetString(4004), 1000000, 1));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Millimeters,
                new NamedRange(StringTable.GetString(4009), StringTable.GetString(4032), 1000, 1));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Centimeters,
                new NamedRange(StringTable.GetString(4037), StringTable.GetString(4060), 100, 1));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Decimeters,
                new NamedRange(StringTable.GetString(4065), StringTable.GetString(4086), 10, 1));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Meters, new NamedRange(StringTable.GetString(4091),
                                                                         StringTable.GetString(4104), 1, 1));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Dekameters,
                new NamedRange(StringTable.GetString(4107), StringTable.GetString(4128), 1, 10));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Kilometers,
                new NamedRange(StringTable.GetString(4135), StringTable.GetString(4156), 1, 1000));
            // Pixels is the only entry whose two integers are both zero.
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Pixels,
                new NamedRange(StringTable.GetString(4161), StringTable.GetString(4174), 0, 0));
            // Points and Twips share the 2000 second integer used by Inches, Feet and Yards.
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Points,
                new NamedRange(StringTable.GetString(1455), StringTable.GetString(4179), 5669280, 2000));
            Add(ImageGear.ART.NotateXpress.Xml.Measurement.Twips,
                new NamedRange(StringTable.GetString(4184), StringTable.GetString(4195), 113385600, 2000));
        }
    }
}
