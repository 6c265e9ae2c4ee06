/*
 * Four-float point adding m_w to x, y and z; default is all zeros.
 */
namespace ImageGear.Vector;

public struct ImGearVectorPoint3DEx
{
	public float m_x;

	public float m_y;

	public float m_z;

	public float m_w;
}
