/*
 * Rendering back-end choice; AUTO is zero and therefore the default.
 */
namespace ImageGear.Vector;

public enum ImGearVectGraphics
{
	AUTO = 0,
	OPENGL = 1,
	WINAPI = 2,
	DIRECT3D = 3
}
