/*
 * Entity kinds numbered 0 to 21 with UNKNOWN as zero, so default(ImGearVectEntities) is UNKNOWN;
 * these are plain codes, not flags.
 */
namespace ImageGear.Vector;

public enum ImGearVectEntities
{
	UNKNOWN = 0,
	BLOCK = 1,
	EASYLINE = 2,
	POLYLINE = 3,
	POLYLINEEX = 4,
	ELLIPSE = 5,
	ARC = 6,
	TEXT = 7,
	BEZIER_CURVE = 8,
	NURBS_CURVE = 9,
	EASY_SURFACE = 10,
	NURBS_SURFACE = 11,
	FIGURE = 12,
	CONNECTION = 13,
	RASTER = 14,
	VIEWPORT = 15,
	BEZIER_SURFACE = 16,
	SHELL = 17,
	SHELLEX = 18,
	SOLID = 19,
	INSERTION = 20,
	GEOMETRY = 21
}
