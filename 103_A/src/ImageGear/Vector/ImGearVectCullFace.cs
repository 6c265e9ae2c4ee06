/*
 * Face culling choice: none, back or front, numbered 0 to 2.
 */
namespace ImageGear.Vector;

public enum ImGearVectCullFace
{
	NONE = 0,
	BACK = 1,
	FRONT = 2
}
