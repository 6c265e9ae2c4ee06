/*
 * Arc closing style: none, sector or segment, numbered 0 to 2.
 */
namespace ImageGear.Vector;

public enum ImGearVectArcCloseType
{
	NONE = 0,
	SECTOR = 1,
	SEGMENT = 2
}
