/*
 * Primitive assembly modes 0 to 9, from POINTS to POLYGON; default is POINTS.
 */
namespace ImageGear.Vector;

public enum ImGearVectGeometryType
{
	POINTS = 0,
	LINES = 1,
	LINE_LOOP = 2,
	LINE_STRIP = 3,
	TRIANGLES = 4,
	TRIANGLE_STRIP = 5,
	TRIANGLE_FAN = 6,
	QUADS = 7,
	QUAD_STRIP = 8,
	POLYGON = 9
}
