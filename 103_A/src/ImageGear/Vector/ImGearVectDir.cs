/*
 * Coordinate plane selector: XY = 0, YZ = 1, XZ = 2; default is XY.
 */
namespace ImageGear.Vector;

public enum ImGearVectDir
{
	XY = 0,
	YZ = 1,
	XZ = 2
}
