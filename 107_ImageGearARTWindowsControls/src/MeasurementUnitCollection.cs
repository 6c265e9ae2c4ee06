/*
 * Maps measurement-unit abbreviations to ImageGear measurement units for lookup by text.
 */
namespace ImageGear.ART.Windows.Controls
{
	using System.Collections.Generic;

	internal class MeasurementUnitCollection : Dictionary<string, ImGearARTMeasurementUnit>
	{
		public MeasurementUnitCollection()
		{
			// Dictionary.Add throws on a duplicate key, so each abbreviation may appear only once.
			// The default comparer is case-sensitive.
			base.Add("in", ImGearARTMeasurementUnit.Inch);
			base.Add("ft", ImGearARTMeasurementUnit.Foot);
			base.Add("yd", ImGearARTMeasurementUnit.Yard);
			base.Add("mi", ImGearARTMeasurementUnit.Mile);
			// Lookups must use this exact character for the micro prefix.
			base.Add("µm", ImGearARTMeasurementUnit.Micrometer);
			base.Add("mm", ImGearARTMeasurementUnit.Millimeter);
			base.Add("cm", ImGearARTMeasurementUnit.Centimeter);
			base.Add("dm", ImGearARTMeasurementUnit.Decimeter);
			base.Add("m", ImGearARTMeasurementUnit.Meter);
			base.Add("dkm", ImGearARTMeasurementUnit.Dekameter);
			base.Add("km", ImGearARTMeasurementUnit.Kilometer);
		}
	}
}
