/*
 * Object kind codes 0 to 15; these are plain values, with UNKNOWN as zero and thus the default.
 */
namespace ImageGear.Vector;

public enum ImGearVectObjType
{
	UNKNOWN = 0,
	ENTITY = 1,
	DRWNG = 2,
	VIEW = 3,
	FONT = 4,
	VERTEXCONT = 5,
	DBLCONT = 6,
	ROTATION = 7,
	LINETYPE = 8,
	FILLTYPE = 9,
	LAYER = 10,
	LAYERCONT = 11,
	ENTITYCONT = 12,
	TEXTOBJ = 13,
	VECTORHATCH = 14,
	HATCHLINE = 15
}
