/*
 * Gradient shape: Linear = 0, the default, or Radial = 1.
 */
namespace ImageGear.Vector;

public enum ImGearVectGradientType
{
	Linear = 0,
	Radial = 1
}
