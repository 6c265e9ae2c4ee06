/*
 * Fill rule codes 0 to 4; ODD is zero and thus the default.
 */
namespace ImageGear.Vector;

public enum ImGearVectFillMode
{
	ODD = 0,
	NONZERO = 1,
	POSITIVE = 2,
	NEGATIVE = 3,
	ABS_GEQ_TWO = 4
}
