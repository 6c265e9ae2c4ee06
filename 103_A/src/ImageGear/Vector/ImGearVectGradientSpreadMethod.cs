/*
 * Gradient spread: Pad = 0, the default, Reflect = 1, Repeat = 2.
 */
namespace ImageGear.Vector;

public enum ImGearVectGradientSpreadMethod
{
	Pad = 0,
	Reflect = 1,
	Repeat = 2
}
