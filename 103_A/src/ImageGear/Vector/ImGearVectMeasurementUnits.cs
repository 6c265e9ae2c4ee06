/*
 * Drawing unit codes 0 to 6, with UNKNOWN as zero and the default.
 */
namespace ImageGear.Vector;

public enum ImGearVectMeasurementUnits
{
	UNKNOWN = 0,
	MM = 1,
	CM = 2,
	M = 3,
	INCHES = 4,
	PLTS = 5,
	TWIPS = 6
}
