/*
 * Maps thirteen strings, read through JGF.B, to ImGearARTMeasurementUnit values so that a unit can
 * be looked up by name. Keys use the default case-sensitive string comparer. Add throws
 * ArgumentException if any two of the strings are equal, which would make construction fail.
 */
using ImageGear.ART;
using System.Collections.Generic;

namespace A {
	internal class MeasurementUnitNames : Dictionary<string, ImGearARTMeasurementUnit> {
		public MeasurementUnitNames() {
			this.Add(JGF.B(1427), ImGearARTMeasurementUnit.Pixel);
			this.Add(JGF.B(1432), ImGearARTMeasurementUnit.Inch);
			this.Add(JGF.B(1437), ImGearARTMeasurementUnit.Foot);
			this.Add(JGF.B(1442), ImGearARTMeasurementUnit.Yard);
			this.Add(JGF.B(1447), ImGearARTMeasurementUnit.Mile);
			this.Add(JGF.B(1452), ImGearARTMeasurementUnit.Micrometer);
			this.Add(JGF.B(1457), ImGearARTMeasurementUnit.Millimeter);
			this.Add(JGF.B(1462), ImGearARTMeasurementUnit.Centimeter);
			this.Add(JGF.B(1467), ImGearARTMeasurementUnit.Decimeter);
			this.Add(JGF.B(1472), ImGearARTMeasurementUnit.Meter);
			this.Add(JGF.B(1475), ImGearARTMeasurementUnit.Dekameter);
			this.Add(JGF.B(1482), ImGearARTMeasurementUnit.Kilometer);
			this.Add(JGF.B(1487), ImGearARTMeasurementUnit.Twip);
		}
	}
}
