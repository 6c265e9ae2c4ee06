/*
 * Three-float point; the default value is the origin (0, 0, 0).
 */
namespace ImageGear.Vector;

public struct ImGearVectorPoint3D
{
	public float m_x;

	public float m_y;

	public float m_z;
}
