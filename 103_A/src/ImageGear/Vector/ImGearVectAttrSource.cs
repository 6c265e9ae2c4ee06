/*
 * Negative source codes; ACTUAL and NONE share -1, so they compare equal.
 */
namespace ImageGear.Vector;

public enum ImGearVectAttrSource
{
	ACTUAL = -1,
	NONE = -1,
	BLOCK = -2,
	LAYER = -3
}
